using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

public class Job18HeroesTests
{
    // Mira (hero 2): unlock 8000 coins or 120 gems; level 1: 30 hero spells or 1500 coins; skin 2: 4000 coins.
    static CharacterInfor Mira { get { return DataManager.instance.GetCharacter(2); } }

    static string Notice { get { return NotificationText.Instance.Text.text; } }

    static CharacterBagPanel OpenBag()
    {
        Assert.True(Play.ToHome());
        Menu.Instance.ShowCharacterBagPanel();
        Play.Seconds(1);
        return Object.FindObjectOfType<CharacterBagPanel>();
    }

    [Fact]
    public void Job18_Heroes()
    {
        var bag = OpenBag();
        PrefData.UpdateGem(120 - PrefData.CurrentGem);
        Assert.True(DataManager.instance.UnLockCharacter(Mira, SMCurreny.Diamond));
        Assert.Equal(0, PrefData.CurrentGem);
        Assert.Equal(0, Mira.currentLevel);
        Assert.True(Mira.ListSkin[0].IsOwn);

        // The bag's next arrow brings Mira to the centre; her stats tab's upgrade button pays her
        // next level in hero spells, and her skins tab buys skin 2 with coins.
        ((ButtonBase)SceneBuild.Get(bag.InventoryCharacterInfo, "btnnextInventory")).onClick.Invoke();
        Play.Seconds(1);
        PrefData.UpdateSpellsHero(30);
        ((ButtonBase)SceneBuild.Get(bag.CharacterExtendContent.StatsContent, "btnUpgrade")).onClick.Invoke();
        Assert.Equal(1, Mira.currentLevel);
        Assert.Equal(0, PrefData.CurrentSpellsHero);

        var skins = bag.CharacterExtendContent.SkinsContent;
        bag.CharacterExtendContent.BtnTabs[1].onClick.Invoke();
        var cards = (List<ButtonBase>)SceneBuild.Get(skins, "listBtnSkinItem");
        cards[1].onClick.Invoke();
        PrefData.UpdateCoin(4000 - PrefData.CurrentCoin);
        ((ButtonBase)SceneBuild.Get(skins, "btnUnlockCoin")).onClick.Invoke();
        Assert.Equal(0, PrefData.CurrentCoin);
        Assert.True(Mira.ListSkin[1].IsOwn);
        Assert.Equal(2, Mira.CurrentSkinId);
        Assert.Contains("\"CurrentSkinId\":2", PrefData.OwnedCharacterData);

        // A new launch with the same save reads Mira back as she was.
        var save = PrefData.OwnedCharacterData;
        Play.Boot();
        PrefData.OwnedCharacterData = save;
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady());
        Assert.Equal(1, Mira.currentLevel);
        Assert.Equal(2, Mira.CurrentSkinId);
        Assert.True(Mira.ListSkin[1].IsOwn);
    }

    [Fact]
    public void Job18_Heroes_NotEnoughCoinsGemsOrSpells()
    {
        var bag = OpenBag();
        PrefData.UpdateCoin(7999 - PrefData.CurrentCoin);
        PrefData.UpdateGem(119 - PrefData.CurrentGem);
        Assert.False(DataManager.instance.UnLockCharacter(Mira, SMCurreny.Coin));
        Assert.Equal("YOU HAVEN'T GOT ENOUGH COINS!", Notice);
        Assert.False(DataManager.instance.UnLockCharacter(Mira, SMCurreny.Diamond));
        Assert.Equal("YOU HAVEN'T GOT ENOUGH GEMS!", Notice);
        Assert.Equal(-1, Mira.currentLevel);
        Assert.Equal(7999, PrefData.CurrentCoin);
        Assert.Equal(119, PrefData.CurrentGem);

        // Unlocked with coins; the next level wants 30 hero spells (29 owned, her stats tab's
        // upgrade button) or 1500 coins.
        PrefData.UpdateCoin(1);
        Assert.True(DataManager.instance.UnLockCharacter(Mira, SMCurreny.Coin));
        ((ButtonBase)SceneBuild.Get(bag.InventoryCharacterInfo, "btnnextInventory")).onClick.Invoke();
        Play.Seconds(1);
        PrefData.UpdateSpellsHero(29);
        ((ButtonBase)SceneBuild.Get(bag.CharacterExtendContent.StatsContent, "btnUpgrade")).onClick.Invoke();
        Assert.Equal("YOU HAVEN'T GOT ENOUGH HERO SPELLS!", Notice);
        Assert.False(DataManager.instance.UpgradeCharacter(Mira, SMCurreny.Coin));
        Assert.Equal(0, Mira.currentLevel);
        Assert.Equal(29, PrefData.CurrentSpellsHero);
    }
}
