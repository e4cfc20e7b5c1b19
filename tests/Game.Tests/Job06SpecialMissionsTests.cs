/*
 * Tests zone 1's special mission, which opens once level 3 is reached. ToHomeAtLevel3 boots the
 * game and sets the unlocked level. It then runs an optional hook before the launch, so that the
 * hook's prefs and server time are what the launch checks read. Finally it waits for the server
 * setting, which the daily reset depends on. The tests cover three things: a start spends the
 * daily ticket, gem purchases cost 10 then 20 and stop at two a day, and the reset only happens
 * when the server's day differs from the last open day.
 */
using System;
using Host;
using Xunit;

public class Job06SpecialMissionsTests
{
    /// <summary>
    /// Zone 1, the same zone whose special item is first in specialMapItems.
    /// </summary>
    const ZoneName Zone = (ZoneName)1;

    static StoryMapSpecialItem Special => ((StoryMapSpecialItem[])SceneBuild.Get(Menu.Instance.MapSelection, "specialMapItems"))[0];

    static string Tickets => ((TMPro.TMP_Text)SceneBuild.Get(Special, "txtPlayCount")).text;

    static string Notice => NotificationText.Instance.Text.text;

    // A returning player who has reached level 3 of zone 1 (which opens its special mission).
    static void ToHomeAtLevel3(Action beforeLaunch = null)
    {
        Play.Boot();
        PrefData.UnlockedLevel = 3;
        // The hook runs after Boot but before SetReturningPlayer and the launch, so the values it
        // seeds are the ones the launch reads.
        if (beforeLaunch != null) beforeLaunch();
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady());
        Assert.True(Play.TapToPlay());
        // The server time has come (the daily reset runs on it): a real request, bounded.
        Assert.True(Play.Until(() => DataManager.instance.ServerSetting != null, 60));
        // Two frames let the daily reset's results reach the ticket label.
        Play.Frames(2);
    }

    static void BuyTicket()
    {
        ((ButtonBase)SceneBuild.Get(Special, "btnBuyPlayCount")).onClick.Invoke();
        Play.Frames(1);
        // If no confirm popup showed, because of too few gems or the daily limit, the purchase
        // ends with only its notice.
        if (!((ConfirmPopup)SceneBuild.Get(Popup.Instance, "ConfirmPopup")).gameObject.activeInHierarchy) return;
        ((ButtonBase)SceneBuild.Get(((ConfirmPopup)SceneBuild.Get(Popup.Instance, "ConfirmPopup")), "yesBtn")).onClick.Invoke();
        Play.Frames(1);
    }

    [Fact]
    public void Job06_SpecialMissions_PlayOnDailyTicket()
    {
        ToHomeAtLevel3();
        Assert.True(Special.Unlocked);
        Assert.Equal(GameConfig.SpecialGiveTicket, PrefData.GetTotalSpecialTicket(Zone));
        // The label reads the ticket count over a cap of 3.
        Assert.Equal(GameConfig.SpecialGiveTicket + "/3", Tickets);

        ((UnityEngine.UI.Button)SceneBuild.Get(Special, "mainButton")).onClick.Invoke();
        Play.Frames(1);
        var panel = (EquipmentPanel)SceneBuild.Get(Menu.Instance, "EquipmentPanel");
        Assert.True(panel.gameObject.activeInHierarchy);
        Assert.Equal(GameMode.SpecialMode, Global.Instance.GameMode);
        ((ButtonBase)SceneBuild.Get(panel, "btnStartBattle")).onClick.Invoke();
        Play.Frames(1);
        Assert.Equal("level_story_1", GameManager.Instance.GetCurrentLevelName());
        // Starting the battle spent the day's ticket, bringing the count to zero.
        Assert.Equal(0, PrefData.GetTotalSpecialTicket(Zone));
        // The special map loads and play starts.
        Assert.True(Play.Until(() => !GameManager.Instance.IsUIBusy, 5));
        Assert.Equal(GameState.Playing, Global.Instance.GameState);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MapManager>());
    }

    [Fact]
    public void Job06_BuyTickets_NotEnoughGems_TwoADayAtRisingCost()
    {
        ToHomeAtLevel3();
        // With no tickets, the main button shows the buy notice instead of the equipment panel.
        PrefData.SetSpecialGiveTicket(Zone, 0);
        ((UnityEngine.UI.Button)SceneBuild.Get(Special, "mainButton")).onClick.Invoke();
        Assert.Equal("Click below button to buy ticket", Notice);
        Assert.False(((EquipmentPanel)SceneBuild.Get(Menu.Instance, "EquipmentPanel")).gameObject.activeInHierarchy);

        BuyTicket();
        Assert.Equal("YOU HAVEN'T GOT ENOUGH GEMS!", Notice);
        Assert.Equal(0, PrefData.GetTotalSpecialTicket(Zone));
        // A refused purchase does not count toward the day's purchases.
        Assert.Equal(0, PrefData.GetSpecialPurchasedTimesToday(Zone));

        PrefData.UpdateGem(100);
        BuyTicket();
        BuyTicket();
        // The first ticket costs 10 gems and the second 20, so 100 − 10 − 20 leaves 70.
        Assert.Equal(100 - 10 - 20, PrefData.CurrentGem);
        Assert.Equal(2, PrefData.GetTotalSpecialTicket(Zone));
        Assert.Equal("2/3", Tickets);

        BuyTicket();
        // A third purchase is refused, and the gems stay at 70.
        Assert.Equal("You bought exceed ticket today, comeback tomorrow!", Notice);
        Assert.Equal(70, PrefData.CurrentGem);
        Assert.Equal(2, PrefData.GetTotalSpecialTicket(Zone));
    }

    [Fact]
    public void Job06_DailyReset_OnNewServerDayOnly()
    {
        // The day before (across a month's end) and two hours before.
        var today = new DateTime(2024, 3, 1, 10, 0, 0);
        foreach (var last in new[] { today.AddDays(-1), today.AddHours(-2) })
        {
            ToHomeAtLevel3(() =>
            {
                GameServer.GameServerStandIn.Time = today;
                // LastOpenTime is stored in the same "yyyy-MM-dd HH:mm:ss" form the launch
                // compares with the server time.
                PrefData.LastOpenTime = last.ToString("yyyy-MM-dd HH:mm:ss");
                PrefData.SetSpecialGiveTicket(Zone, 0);
                PrefData.SetSpecialPurchasedTimesToday(Zone, 2);
            });
            // Only the day of the month is compared. The day before gives a new day, so tickets
            // are reset to the daily grant and purchases to 0. Two hours earlier falls on the same
            // day, so the seeded 0 tickets and 2 purchases stay as they are.
            bool newDay = last.Day != today.Day;
            Assert.Equal(newDay ? GameConfig.SpecialGiveTicket : 0, PrefData.GetTotalSpecialTicket(Zone));
            Assert.Equal(newDay ? 0 : 2, PrefData.GetSpecialPurchasedTimesToday(Zone));
        }
    }
}
