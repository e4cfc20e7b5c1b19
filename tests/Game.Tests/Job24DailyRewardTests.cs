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

    // A launch with the daily reward's saved check-in: the day claimed and its date.
    static void Launch(int claimed, DateTime date)
    {
        Play.Boot();
        PrefData.DailyRewardChecked = claimed;
        PrefData.DailyRewardCheckinDate = date;
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
    }

    // A relaunch on the same device, its saves kept, with the check-in date as given.
    static void Relaunch(DateTime checkin)
    {
        Play.Boot(true);
        PrefData.DailyRewardCheckinDate = checkin;
        Assert.True(Play.ToSplashReady() && Play.TapToPlay());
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

        // Later the same day, a relaunch: the panel does not open by itself, and day 2 can't be
        // claimed yet.
        var date = PrefData.DailyRewardCheckinDate;
        Relaunch(date);
        panel = Menu.Instance.DailyRewardPanel;
        Assert.False(panel.gameObject.activeSelf);
        UnityEngine.GameObject.Find("DailyRewardButton").GetComponent<ButtonBase>().onClick.Invoke();
        Assert.False(Claim(CurrentDay()).interactable);

        // The next day (a relaunch with the check-in a day back): the panel opens and day 2 pays.
        Relaunch(date.AddDays(-1));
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
        Launch(7, DateTime.Now.AddDays(-1));
        var day1 = CurrentDay();
        Claim(day1).onClick.Invoke();
        Assert.Equal(500, PrefData.CurrentCoin);
        Assert.Equal(1, PrefData.DailyRewardChecked);
    }
}
