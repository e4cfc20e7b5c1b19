using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

public class Job18HeroesTests
{
    // Mira (hero 2): unlock 8000 coins (or 120 gems); level 1: 30 hero spells or 1500 coins; skin 2: 4000 coins.
    static CharacterInfor Mira { get { return DataManager.instance.GetCharacter(2); } }

    static string Notice { get { return NotificationText.Instance.Text.text; } }

    // The hero bag open, its next arrow tapped: Mira is centred.
    static CharacterBagPanel OpenBagOnMira()
    {
        Levels.ToHome();
        Levels.Tap("HeroBagButton");
        Play.Seconds(1);
        var bag = Object.FindObjectOfType<CharacterBagPanel>();
        ((ButtonBase)SceneBuild.Get(bag.InventoryCharacterInfo, "btnnextInventory")).onClick.Invoke();
        Play.Seconds(1);
        return bag;
    }

    static void Upgrade(CharacterBagPanel bag)
    {
        ((ButtonBase)SceneBuild.Get(bag.CharacterExtendContent.StatsContent, "btnUpgrade")).onClick.Invoke();
    }

    [Fact]
    public void Job18_Heroes()
    {
        // Her stats tab's button unlocks her for 8000 coins (her first price), with her default skin;
        // again, it pays her next level in hero spells.
        var bag = OpenBagOnMira();
        PrefData.UpdateCoin(8000 - PrefData.CurrentCoin);
        Upgrade(bag);
        Assert.Equal(0, PrefData.CurrentCoin);
        Assert.Equal(0, Mira.currentLevel);
        Assert.True(Mira.ListSkin[0].IsOwn);
        PrefData.UpdateSpellsHero(30);
        Upgrade(bag);
        Assert.Equal(1, Mira.currentLevel);
        Assert.Equal(0, PrefData.CurrentSpellsHero);

        // Her skins tab buys skin 2 with coins (which equips it); picking the default card equips it again.
        var skins = bag.CharacterExtendContent.SkinsContent;
        bag.CharacterExtendContent.BtnTabs[1].onClick.Invoke();
        var cards = (List<ButtonBase>)SceneBuild.Get(skins, "listBtnSkinItem");
        cards[1].onClick.Invoke();
        PrefData.UpdateCoin(4000 - PrefData.CurrentCoin);
        ((ButtonBase)SceneBuild.Get(skins, "btnUnlockCoin")).onClick.Invoke();
        Assert.Equal(0, PrefData.CurrentCoin);
        Assert.True(Mira.ListSkin[1].IsOwn);
        Assert.Equal(2, Mira.CurrentSkinId);
        cards[0].onClick.Invoke();
        Assert.Equal(1, Mira.CurrentSkinId);

        // A new launch with the same save reads Mira back as she was.
        var save = PrefData.OwnedCharacterData;
        Play.Boot();
        PrefData.OwnedCharacterData = save;
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady());
        Assert.Equal(1, Mira.currentLevel);
        Assert.Equal(1, Mira.CurrentSkinId);
        Assert.True(Mira.ListSkin[1].IsOwn);
    }

    [Fact]
    public void Job18_Heroes_NotEnoughCoinsOrSpells()
    {
        var bag = OpenBagOnMira();
        PrefData.UpdateCoin(7999 - PrefData.CurrentCoin);
        Upgrade(bag);
        Assert.Equal("YOU HAVEN'T GOT ENOUGH COINS!", Notice);
        Assert.Equal(-1, Mira.currentLevel);
        Assert.False(Mira.ListSkin[0].IsOwn);
        Assert.Equal(7999, PrefData.CurrentCoin);

        // Unlocked; the next level wants 30 hero spells (29 owned).
        PrefData.UpdateCoin(1);
        Upgrade(bag);
        PrefData.UpdateSpellsHero(29);
        Upgrade(bag);
        Assert.Equal("YOU HAVEN'T GOT ENOUGH HERO SPELLS!", Notice);
        Assert.Equal(0, Mira.currentLevel);
        Assert.Equal(29, PrefData.CurrentSpellsHero);
    }
}
