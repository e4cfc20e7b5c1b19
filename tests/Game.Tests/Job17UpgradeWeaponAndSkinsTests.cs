using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

public class Job17UpgradeWeaponAndSkinsTests
{
    // Wooden Sword (owned at level 0): skins 1 (default), 2 (2000 coins), 3 (60 gems); level 1 costs 20 sword spells and m1-1 x5.
    static WeaponInfor Sword { get { return DataManager.instance.GetWeapon(1); } }

    static string Notice { get { return NotificationText.Instance.Text.text; } }

    static int SavedSkin { get { return DataManager.instance.OwnedWeapons.Weapons.Find(w => w.n_Id == 1).currentSkin; } }

    // The weapon bag open on the sword (its list's first card, centred), on its skins tab; the skin cards.
    static (WeaponSkinsContent, List<ButtonBase>) OpenSkins()
    {
        Levels.ToHome();
        Levels.Tap("weaponBagIcon");
        Play.Seconds(0.5f);
        var extend = (WeaponExtendContent)SceneBuild.Get(Object.FindObjectOfType<WeaponCraftContent>(), "_weaponExtendContent");
        extend.BtnTabs[1].onClick.Invoke();
        Play.Frames(1);
        return (extend.SkinsContent, (List<ButtonBase>)SceneBuild.Get(extend.SkinsContent, "listBtnSkinItem"));
    }

    static void Click(WeaponSkinsContent skins, string button)
    {
        ((ButtonBase)SceneBuild.Get(skins, button)).onClick.Invoke();
    }

    [Fact]
    public void Job17_UpgradeWeaponAndSkins()
    {
        var (skins, cards) = OpenSkins();
        PrefData.UpdateCoin(2000 - PrefData.CurrentCoin);
        cards[1].onClick.Invoke();
        Click(skins, "btnUnlockCoin");
        Assert.Equal(0, PrefData.CurrentCoin);
        Assert.True(Sword.ListWeaponSkin.Find(s => s.Id == 2).IsOwn);
        Assert.Equal(2, SavedSkin);

        // Picking an owned skin saves it as the sword's skin.
        cards[0].onClick.Invoke();
        Assert.Equal(1, SavedSkin);

        // Upgrade from the stats tab: spells and materials spent, one level up, and the craft view
        // now shows what the next level adds.
        Random.InitState(1);
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 5);
        PrefData.UpdateSpellsSword(20);
        var craft = Object.FindObjectOfType<WeaponCraftContent>();
        var extend = (WeaponExtendContent)SceneBuild.Get(craft, "_weaponExtendContent");
        extend.BtnTabs[0].onClick.Invoke();
        ((ButtonBase)SceneBuild.Get(extend.StatsContent, "btnUpgrade")).onClick.Invoke();
        Assert.Equal(1, Sword.currentLevel);
        Assert.Equal("+" + Sword.LevelInfors[2].DmgMin + " DMG", ((TMPro.TextMeshProUGUI[])SceneBuild.Get(craft, "weaponInfo"))[0].text);
        var stars = (List<GameObject>)SceneBuild.Get(Menu.Instance.WeaponBagPanel.InventoryLeftPanelInfo, "listStar");
        Assert.Equal(2, stars.FindAll(s => !s.transform.GetChild(0).gameObject.activeSelf).Count);
        Assert.Equal(0, PrefData.CurrentSpellsSword);
        Assert.Equal(0, DataManager.instance.GetOwnedMaterialCount("m1-1"));
        Assert.Equal(1, DataManager.instance.OwnedWeapons.Weapons.Find(w => w.n_Id == 1).currentLevel);
    }

    [Fact]
    public void Job17_UpgradeWeaponAndSkins_NotEnoughCoinsGemsOrSpells()
    {
        var (skins, cards) = OpenSkins();
        PrefData.UpdateCoin(1999 - PrefData.CurrentCoin);
        PrefData.UpdateGem(59 - PrefData.CurrentGem);
        cards[1].onClick.Invoke();
        Click(skins, "btnUnlockCoin");
        Assert.Equal("YOU HAVEN'T GOT ENOUGH COINS!", Notice);
        Assert.Equal(1999, PrefData.CurrentCoin);
        cards[2].onClick.Invoke();
        Click(skins, "btnUnlockGem");
        Assert.Equal("YOU HAVEN'T GOT ENOUGH GEMS!", Notice);
        Assert.Equal(59, PrefData.CurrentGem);
        Assert.DoesNotContain(Sword.ListWeaponSkin, s => s.Id != 1 && s.IsOwn);
        Assert.Equal(1, SavedSkin);

        // Gems enough: bought and picked.
        PrefData.UpdateGem(1);
        Click(skins, "btnUnlockGem");
        Assert.Equal(0, PrefData.CurrentGem);
        Assert.Equal(3, SavedSkin);

        // Upgrade from the stats tab with a spell short, then a material short: nothing spent.
        var extend = (WeaponExtendContent)SceneBuild.Get(Object.FindObjectOfType<WeaponCraftContent>(), "_weaponExtendContent");
        extend.BtnTabs[0].onClick.Invoke();
        var upgrade = (ButtonBase)SceneBuild.Get(extend.StatsContent, "btnUpgrade");
        DataManager.instance.OwnedMaterials.AddItem("m1-1", 5);
        PrefData.UpdateSpellsSword(19);
        upgrade.onClick.Invoke();
        Assert.Equal(0, Sword.currentLevel);
        PrefData.UpdateSpellsSword(1);
        DataManager.instance.OwnedMaterials.DecreaseAmount("m1-1", 1);
        upgrade.onClick.Invoke();
        Assert.Equal("Not enough material", Notice);
        Assert.Equal(0, Sword.currentLevel);
        Assert.Equal(20, PrefData.CurrentSpellsSword);
        Assert.Equal(4, DataManager.instance.GetOwnedMaterialCount("m1-1"));
    }
}
