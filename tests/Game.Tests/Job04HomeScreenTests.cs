using Host;
using Sydelio.Common;
using UnityEngine;
using Xunit;

public class Job04HomeScreenTests
{
    static T Top<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static string Text(CurrencyInfo info)
    {
        return ((TMPro.TMP_Text)SceneBuild.Get(info, "txtValue")).text;
    }

    static bool TabShown(ShopPanel.Tab tab)
    {
        return ((GameObject[])SceneBuild.Get(Menu.Instance.ShopPanel, "tabContents"))[(int)tab].activeSelf;
    }

    [Fact]
    public void Job04_HomeScreen_CountersAndTaps()
    {
        Levels.ToHome();
        // No level's controls over the home screen at launch.
        Assert.False(GameManager.Instance.ButtonController.gameObject.activeInHierarchy);
        var coin = Top<CoinInfo>("CoinInfo");
        var gem = Top<GemInfo>("GemInfo");

        // The counters follow the saved balances.
        PrefData.UpdateCoin(250);
        PrefData.UpdateGem(7);
        Assert.Equal("250", Text(coin));
        Assert.Equal("7", Text(gem));

        // Coin tap opens the shop on the coin tab; gem tap switches the open shop to gems.
        coin.GetComponent<ButtonBase>().onClick.Invoke();
        Assert.True(Menu.Instance.ShopPanel.gameObject.activeSelf);
        Assert.True(TabShown(ShopPanel.Tab.Coin));
        gem.GetComponent<ButtonBase>().onClick.Invoke();
        Assert.True(TabShown(ShopPanel.Tab.Gem));
        Assert.False(TabShown(ShopPanel.Tab.Coin));
        Menu.Instance.ShopPanel.Hide();

        // A spell counter's tap opens the material bag; with the bag open, it switches to that spell's tab.
        Top<SpellInfo>("SpellInfoHero").GetComponent<ButtonBase>().onClick.Invoke();
        Play.Frames(1);
        Assert.True(Menu.Instance.MaterialBagPanel.gameObject.activeSelf);
        var left = SceneBuild.Get(Menu.Instance.MaterialBagPanel.showUpPanel, "leftExtractPanel");
        Top<SpellInfo>("SpellInfoPet").GetComponent<ButtonBase>().onClick.Invoke();
        Assert.Equal(InventoryPageType.Pet, SceneBuild.Get(left, "spellsType"));
    }

    // Each home button of the top bar opens a panel of its own.
    [Fact]
    public void Job04_HomeScreen_Buttons()
    {
        Levels.ToHome();
        var seen = new System.Collections.Generic.HashSet<MonoFrame>();
        foreach (var button in GameObject.Find("TopGroup1").GetComponentsInChildren<ButtonBase>())
        {
            if (button.GetComponent<CurrencyInfo>() != null) continue;
            button.onClick.Invoke();
            Play.Frames(1);
            var panel = Menu.Instance.CurrentFrame;
            Assert.True(panel.gameObject.activeSelf, button.name);
            Assert.True(seen.Add(panel), button.name);
            panel.Hide();
        }
        Assert.Equal(8, seen.Count);
    }

    [Fact]
    public void Job04_HomeScreen_CatNpcAndBackKey()
    {
        Levels.ToHome();
        // The cat says a line of its dialog; once the reveal ends, a tap on the cat reveals a new one.
        var npc = Object.FindObjectOfType<NPCDialog>();
        var line = (TMPro.TMP_Text)SceneBuild.Get(npc, "_txtContent");
        var lines = ((DialogData)SceneBuild.Get(npc, "_dataSource")).ListDialog;
        Assert.Contains(line.text, lines);
        Play.Seconds(3);
        Assert.Equal(line.textInfo.characterCount, line.maxVisibleCharacters);
        ((UnityEngine.UI.Button)SceneBuild.Get(npc, "_btnCatNPC")).onClick.Invoke();
        Play.Frames(1);
        Assert.Contains(line.text, lines);
        Assert.True(line.maxVisibleCharacters < line.textInfo.characterCount);

        // Back closes the open panels one by one; with none open, it asks whether to quit.
        Levels.Tap("ShopButton");
        Play.Frames(1);
        Input.Press(KeyCode.Escape);
        Play.Frames(1);
        Assert.False(Menu.Instance.ShopPanel.gameObject.activeSelf);
        for (int i = 0; i < 3 && Menu.Instance.CurrentFrame != null; i++)
        {
            Input.Press(KeyCode.Escape);
            Play.Frames(1);
        }
        Assert.Null(Menu.Instance.CurrentFrame);
        Assert.Null(Popup.Instance.CurrentFrame);
        Input.Press(KeyCode.Escape);
        Play.Frames(1);
        var confirm = (ConfirmPopup)SceneBuild.Get(Popup.Instance, "ConfirmPopup");
        Assert.Same(confirm, Popup.Instance.CurrentFrame);
        Assert.Equal("Are you sure?", ((TMPro.TMP_Text)SceneBuild.Get(confirm, "contentText")).text);
    }
}
