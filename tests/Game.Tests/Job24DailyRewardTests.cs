using System;
using System.Linq;
using Host;
using Xunit;

public class Job24DailyRewardTests
{
    static DailyRewardItem CurrentDay()
    {
        return Menu.Instance.DailyRewardPanel.GetComponentsInChildren<DailyRewardItem>().Single(i => i.IsCurrentDay);
    }

    static ButtonBase Claim(DailyRewardItem item)
    {
        return (ButtonBase)SceneBuild.Get(item, "btnClaim");
    }

    [Fact]
    public void Job24_DailyReward_OncePerDay()
    {
        Assert.True(Play.ToHome());
        // The first home visit of the day opens the panel on day 1.
        var panel = Menu.Instance.DailyRewardPanel;
        Assert.True(panel.gameObject.activeSelf);
        var day1 = CurrentDay();
        Assert.True(Claim(day1).interactable);
        Claim(day1).onClick.Invoke();
        Assert.Equal(500, PrefData.CurrentCoin);
        Assert.Equal(1, PrefData.DailyRewardChecked);
        Assert.False(Claim(day1).interactable);

        // Later the same day, a relaunch (the saves kept): the panel does not open by itself, and day 2 can't be
        // claimed yet.
        var date = PrefData.DailyRewardCheckinDate;
        Play.Boot(true);
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
        panel = Menu.Instance.DailyRewardPanel;
        Assert.False(panel.gameObject.activeSelf);
        Levels.Tap("DailyRewardButton");
        Assert.False(Claim(CurrentDay()).interactable);

        // The next day (a relaunch with the check-in a day back): the panel opens and day 2 pays.
        Play.Boot(true);
        PrefData.DailyRewardCheckinDate = date.AddDays(-1);
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
        Assert.True(Menu.Instance.DailyRewardPanel.gameObject.activeSelf);
        var day2 = CurrentDay();
        Assert.True(Claim(day2).interactable);
        Claim(day2).onClick.Invoke();
        Assert.Equal(1500, PrefData.CurrentCoin);
        Assert.Equal(2, PrefData.DailyRewardChecked);
    }

    // Day 7 was claimed yesterday: today's launch starts a new week at day 1.
    [Fact]
    public void Job24_DailyReward_NewWeekAfterDay7()
    {
        Play.Boot();
        PrefData.DailyRewardChecked = 7;
        PrefData.DailyRewardCheckinDate = DateTime.Now.AddDays(-1);
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
        var day1 = CurrentDay();
        Claim(day1).onClick.Invoke();
        Assert.Equal(500, PrefData.CurrentCoin);
        Assert.Equal(1, PrefData.DailyRewardChecked);
    }
}
