using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class Job25AchievementsTests
{
    const int Axe = 2; // m1-1 x12 + m1-2 x4, 30 sword spells

    static AchievementItem[] Rows()
    {
        Levels.Tap("AchievementButton");
        return Menu.Instance.AchievementPanel.GetComponentsInChildren<AchievementItem>();
    }

    static string Progress(AchievementItem row) { return ((TMPro.TMP_Text)SceneBuild.Get(row, "txtProgress")).text; }

    static ButtonBase Claim(AchievementItem row) { return (ButtonBase)SceneBuild.Get(row, "btnClaim"); }

    [Fact]
    public void Job25_Achievements_DoneClaimedOnceAndKept()
    {
        Levels.ToHome();
        var badge = (GameObject)SceneBuild.Get(HomeScene.Instance, "achievementNoti");
        Assert.False(badge.activeSelf);

        // 16 materials collected, then the axe crafted from them (the third sword): the badge lights
        // as soon as a count moves, with the bag still open.
        var craft = Job16CraftAWeaponTests.OpenAxe();
        ((ButtonBase)SceneBuild.Get(craft, "btnCraft")).onClick.Invoke();
        PrefData.SetWeaponCrafting(Axe, Utilities.GetCurrentUnixTime() - 601);
        Play.Frames(2);
        Assert.True(DataManager.instance.IsOwnedWeapon(Axe));
        Assert.True(badge.activeSelf);
        Levels.Close("WeaponBagPanel");

        // Collector (10 materials: 500 coins) and Blacksmith (3 swords: 10 gems) are done; Sharp Blade is not.
        var rows = Rows();
        Assert.Equal(4, rows.Length);
        Assert.Equal(new[] { "10/10", "3/3", "0/2", "0/2" }, rows.Select(Progress));
        Assert.Equal(new[] { true, true, false, false }, rows.Select(r => Claim(r).gameObject.activeSelf));
        int coin = PrefData.CurrentCoin, gem = PrefData.CurrentGem;
        Claim(rows[1]).onClick.Invoke();
        Claim(rows[1]).onClick.Invoke();
        Claim(rows[2]).onClick.Invoke();
        Assert.Equal(gem + 10, PrefData.CurrentGem);
        Assert.Equal(coin, PrefData.CurrentCoin);
        Assert.Equal("3/4", Progress(rows[1]));
        Assert.False(Claim(rows[1]).gameObject.activeSelf);
        Levels.Close("AchievementPanel");
        Assert.True(badge.activeSelf);
        Claim(Rows()[0]).onClick.Invoke();
        Assert.Equal(coin + 500, PrefData.CurrentCoin);
        Levels.Close("AchievementPanel");
        Assert.False(badge.activeSelf);

        // A new device restores the cloud save: the progress and the claims come back.
        string progress = PrefData.Achievements, passed = PrefData.PassedAchievements;
        Play.Boot();
        PrefData.Achievements = progress;
        PrefData.PassedAchievements = passed;
        Play.SetReturningPlayer();
        PrefData.Achievements = PrefData.PassedAchievements = "";
        PrefData.DataVersion = 0;
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
        rows = Rows();
        Assert.Equal(new[] { "16/50", "3/4", "0/2", "0/2" }, rows.Select(Progress));
        Assert.DoesNotContain(rows, r => Claim(r).gameObject.activeSelf);
    }

    // No tier asks for more swords than a player can get (none coming soon), or a higher 0-based level
    // than the weapons' and heroes' data holds; materials have no cap.
    [Fact]
    public void Job25_EveryTierCanBeMet()
    {
        Levels.ToHome();
        var data = DataManager.instance;
        var weapons = data.UserWeaponData.Datas.Where(w => w.UnlockType != WeaponUnlockType.ComingSoon).ToList();
        int[] most = { int.MaxValue, weapons.Count, weapons.Max(w => w.LevelInfors.Count) - 1, data.OwnedCharacterData.Datas.Max(c => c.LevelInfors.Count) - 1 };
        foreach (var a in data.AchievementData.lsAchievementInfor) Assert.All(a.lsState, t => Assert.InRange(t.target, 1, most[(int)a.type]));
    }
}
