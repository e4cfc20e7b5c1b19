using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

public class Job16CraftAWeaponTests
{
    const int Axe = 2; // Great Axe: 600 s craft, m1-1 x12 + m1-2 x4, 30 sword spells

    // The materials and spells the axe takes, the weapon bag open on the axe.
    internal static WeaponCraftContent OpenAxe(int spells = 30)
    {
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 12);
        DataManager.instance.OwnedMaterials.AddItem("m1-2", 4);
        PrefData.UpdateSpellsSword(spells);
        Levels.Tap("weaponBagIcon");
        Play.Frames(2);
        // The axe's card in the bag's weapon list is tapped: it moves to the centre and is shown.
        var cards = (List<RectTransform>)SceneBuild.Get(Menu.Instance.WeaponBagPanel.ScrollListInventory, "listBtnInventory");
        cards.Find(c => c.GetComponent<InventoryWeaponItem>().Data.n_Id == Axe).GetComponent<ButtonBase>().onClick.Invoke();
        Play.Seconds(0.5f);
        return Object.FindObjectOfType<WeaponCraftContent>();
    }

    static void Click(WeaponCraftContent craft, string button)
    {
        ((ButtonBase)SceneBuild.Get(craft, button)).onClick.Invoke();
        Play.Frames(1);
    }

    static string Notice { get { return NotificationText.Instance.Text.text; } }

    static void StartedSecondsAgo(int seconds)
    {
        PrefData.SetWeaponCrafting(Axe, Utilities.GetCurrentUnixTime() - seconds);
    }

    [Fact]
    public void Job16_CraftAWeapon()
    {
        Levels.ToHome();
        // The pre-battle sword list was opened once (level 1's node, the first sword): its listener is on.
        Levels.Node(1);
        ((ButtonBase)SceneBuild.Get(SceneBuild.Get(Menu.Instance, "EquipmentPanel"), "btnEquiptSword1")).onClick.Invoke();
        Play.Frames(2);
        var equip = Object.FindObjectOfType<EquipWeaponPanel>();
        var listed = ((Transform)SceneBuild.Get(equip, "itemContainer")).childCount;
        Levels.Close("EquipWeaponPanel");
        Levels.Close("EquipmentPanel");

        var craft = OpenAxe();
        Click(craft, "btnCraft");
        Assert.True(PrefData.HasWeaponCrafting(Axe));
        Assert.Equal(0, PrefData.CurrentSpellsSword);
        Assert.Equal(0, DataManager.instance.GetOwnedMaterialCount("m1-1"));
        StartedSecondsAgo(30);
        Play.Frames(2);
        // Not yet finished: the countdown runs, the weapon is not owned.
        Assert.False(DataManager.instance.IsOwnedWeapon(Axe));
        Assert.StartsWith("9min", ((TMPro.TextMeshProUGUI)SceneBuild.Get(craft, "txtTimeCrafCountdown")).text);

        StartedSecondsAgo(601);
        Play.Frames(2);
        Assert.True(DataManager.instance.IsOwnedWeapon(Axe));
        Assert.False(PrefData.HasWeaponCrafting(Axe));
        Assert.Equal(0, DataManager.instance.GetWeapon(Axe).currentLevel);
        Assert.Equal(listed + 1, ((Transform)SceneBuild.Get(equip, "itemContainer")).childCount);
    }

    [Fact]
    public void Job16_CraftAWeapon_NotEnoughMaterialsOrSpells()
    {
        Levels.ToHome();
        var craft = OpenAxe(spells: 29);
        Click(craft, "btnCraft");
        Assert.Equal("YOU HAVEN'T GOT ENOUGH SWORD SPELLS!", Notice);
        Assert.False(PrefData.HasWeaponCrafting(Axe));
        Assert.Equal(29, PrefData.CurrentSpellsSword);

        PrefData.UpdateSpellsSword(1);
        DataManager.instance.OwnedMaterials.DecreaseAmount("m1-2", 1);
        Click(craft, "btnCraft");
        Assert.Equal("Not enough material", Notice);
        Assert.False(PrefData.HasWeaponCrafting(Axe));
        Assert.Equal(30, PrefData.CurrentSpellsSword);
        Assert.Equal(12, DataManager.instance.GetOwnedMaterialCount("m1-1"));
    }

    [Fact]
    public void Job16_CraftAWeapon_OpenNowWithGems()
    {
        Levels.ToHome();
        var craft = OpenAxe();
        Click(craft, "btnCraft");
        StartedSecondsAgo(100); // 500 s left: 9 gems
        PrefData.UpdateGem(8 - PrefData.CurrentGem);
        Click(craft, "btnOpenNow");
        Assert.Equal("YOU HAVEN'T GOT ENOUGH GEMS!", Notice);
        Assert.Equal(8, PrefData.CurrentGem);
        Assert.False(DataManager.instance.IsOwnedWeapon(Axe));

        PrefData.UpdateGem(2);
        Click(craft, "btnOpenNow");
        Assert.Equal(1, PrefData.CurrentGem);
        Assert.True(DataManager.instance.IsOwnedWeapon(Axe));
    }

    [Fact]
    public void Job16_CraftAWeapon_SkipByAd()
    {
        Levels.ToHome();
        var craft = OpenAxe();
        Click(craft, "btnCraft");
        int start = PrefData.GetWeaponCraftingTime(Axe);
        Click(craft, "btnSkip");
        Play.Frames(2);
        // The ad played to its end: the craft moved forward, once counted, not yet finished.
        Assert.True(PrefData.GetWeaponCraftingTime(Axe) < start);
        Assert.Equal(1, PrefData.GetWeaponCraftingReduceTimes(Axe));
        Assert.False(DataManager.instance.IsOwnedWeapon(Axe));

        // A skip that covers the time left finishes the craft.
        StartedSecondsAgo(599);
        Click(craft, "btnSkip");
        Play.Frames(2);
        Assert.True(DataManager.instance.IsOwnedWeapon(Axe));
    }
}
