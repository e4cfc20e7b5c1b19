using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class Job21OpenChestsTests
{
    static ButtonBase Btn(object o, string field) { return (ButtonBase)SceneBuild.Get(o, field); }

    static ChestItem Tile(int id)
    {
        if (!Menu.Instance.ShopPanel.IsActive) Levels.Tap("ShopButton");
        Play.Frames(1);
        var container = (Transform)SceneBuild.Get(Menu.Instance.ShopPanel, "chestContainer");
        return container.GetComponentsInChildren<ChestItem>().First(c => c.chestInfo.Id == id);
    }

    // The tile's button, then the detail popup's button (its listeners are added in its Start).
    static void Open(ChestItem tile, string button)
    {
        Btn(tile, button).onClick.Invoke();
        Play.Frames(1);
        var detail = Object.FindObjectOfType<ChestDetailPopup>();
        Btn(detail, button).onClick.Invoke();
    }

    // Taps through the opened chest until it closes, then closes the chest's detail popup.
    static void CloseChest()
    {
        var gray = (UnityEngine.UI.Button)SceneBuild.Get(Object.FindObjectOfType<OpenChestPopup>(), "btnGray");
        Assert.True(Play.Until(() => { gray.onClick.Invoke(); return Object.FindObjectOfType<OpenChestPopup>() == null; }, 30));
        Btn(Object.FindObjectOfType<ChestDetailPopup>(), "closeButton").onClick.Invoke();
        Play.Frames(1);
    }

    static int Count(MaterialType type)
    {
        return DataManager.instance.OwnedMaterials.items.Where(m => m.MatType == type).Sum(m => m.Count);
    }

    [Fact]
    public void Job21_OpenChests()
    {
        Levels.ToHome();
        Random.InitState(21);
        PrefData.UpdateCoin(2500);
        int b = Count(MaterialType.B), a = Count(MaterialType.A), s = Count(MaterialType.S);

        // The wooden chest (2000 coins): 3 B turns (5+3+2), 2 A turns (2+1), 1 S turn (1).
        Open(Tile(2), "btnBuy");
        Assert.Equal(500, PrefData.CurrentCoin);
        Play.Seconds(2.5f);
        Assert.NotNull(Object.FindObjectOfType<OpenChestPopup>());
        Assert.Equal(b + 10, Count(MaterialType.B));
        Assert.Equal(a + 3, Count(MaterialType.A));
        Assert.Equal(s + 1, Count(MaterialType.S));

        // A second chest in the same launch, the special chest 3 (120 gems): B 40, A 30, S 5
        // through DropSpecialMaterialChest.
        CloseChest();
        PrefData.UpdateGem(150);
        Open(Tile(3), "btnBuy");
        Play.Seconds(2.5f);
        Assert.Equal(30, PrefData.CurrentGem);
        Assert.Equal(b + 10 + 40, Count(MaterialType.B));
        Assert.Equal(a + 3 + 30, Count(MaterialType.A));
        Assert.Equal(s + 1 + 5, Count(MaterialType.S));
    }

    // Not enough gems: the prompt, nothing spent or opened; its Yes opens the shop's gem tab.
    [Fact]
    public void Job21_NotEnoughGems_ShopGemTab()
    {
        Levels.ToHome();
        PrefData.UpdateGem(100);
        int before = DataManager.instance.OwnedMaterials.items.Sum(m => m.Count);
        var tile = Tile(4);
        Btn(tile, "btnBuy").onClick.Invoke();
        Play.Frames(1);
        var confirm = (ConfirmPopup)SceneBuild.Get(Popup.Instance, "ConfirmPopup");
        Assert.True(confirm.gameObject.activeInHierarchy);
        Assert.StartsWith("You don't have enough", ((TMPro.TMP_Text)SceneBuild.Get(confirm, "contentText")).text);
        Assert.Null(Object.FindObjectOfType<ChestDetailPopup>());
        Btn(confirm, "yesBtn").onClick.Invoke();
        Play.Frames(1);
        Assert.Equal(100, PrefData.CurrentGem);
        Assert.Equal(before, DataManager.instance.OwnedMaterials.items.Sum(m => m.Count));
        var tabs = (GameObject[])SceneBuild.Get(Menu.Instance.ShopPanel, "tabContents");
        Assert.True(tabs[(int)ShopPanel.Tab.Gem].activeSelf);
        Assert.False(tabs[(int)ShopPanel.Tab.Chest].activeSelf);
    }

    // The hourly free chest: opened by the ad, then locked with a countdown until an hour has passed.
    [Fact]
    public void Job21_FreeChestHourlyTimer()
    {
        Levels.ToHome();
        Random.InitState(1);
        var tile = Tile(1);
        Assert.True(Btn(tile, "btnFree").interactable);
        Open(tile, "btnFree");
        Play.Seconds(2.5f);
        Assert.NotNull(Object.FindObjectOfType<OpenChestPopup>());
        Assert.True(PrefData.HasFreeChestTimer);
        Assert.False(Btn(tile, "btnFree").interactable);
        Assert.Matches("^(1 : |59 : 5)", ((TMPro.TMP_Text)SceneBuild.Get(tile, "txtBtnFreeTimeCountDown")).text);

        PrefData.FreeChestTime -= 3600;
        Play.Frames(1);
        Assert.False(PrefData.HasFreeChestTimer);
        Assert.True(Btn(tile, "btnFree").interactable);
    }
}
