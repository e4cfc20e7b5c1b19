using System;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

public class Job02LaunchChecksTests
{
    // The confirm popup on top, if shown.
    static ConfirmPopup Shown()
    {
        var p = Popup.Instance != null ? Popup.Instance.CurrentFrame as ConfirmPopup : null;
        return p != null && p.gameObject.activeInHierarchy ? p : null;
    }

    static string Text(ConfirmPopup p, string field)
    {
        return ((TMPro.TMP_Text)SceneBuild.Get(p, field)).text;
    }

    // Steps frames (a little wall-clock time each) until the game server's answer is handled.
    static bool WaitServer(Func<bool> cond)
    {
        return Play.Until(() => { System.Threading.Thread.Sleep(2); return cond(); }, 60f);
    }

    // A returning player, last in on lastOpen with no special tickets left, launches at the
    // server time now; steps until the server's answer is handled.
    static void Launch(string lastOpen, DateTime now, string expectedLastOpen)
    {
        Play.Boot();
        GameServerStandIn.Time = now;
        Play.SetReturningPlayer();
        PrefData.LastOpenTime = lastOpen;
        PrefData.SetSpecialGiveTicket(ZoneName.Forest, 0);
        Assert.True(Play.ToSplashReady());
        Assert.True(WaitServer(() => Shown() != null && PrefData.LastOpenTime == expectedLastOpen));
    }

    [Fact]
    public void Job02_LaunchChecks_ServerSettingMessageTicketsRemoteConfig()
    {
        Play.Boot();
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady());
        Assert.True(WaitServer(() => Shown() != null));
        Assert.Equal("Notice", Text(Shown(), "titleText"));
        Assert.Equal(GameServerStandIn.Message, Text(Shown(), "contentText"));
        // First launch ever: today's free special tickets are given.
        Assert.Equal(GameConfig.SpecialGiveTicket, PrefData.GetTotalSpecialTicket(ZoneName.Forest));
        Assert.Equal(DataManager.instance.ServerSetting.Time, PrefData.LastOpenTime);
        // Remote config answers the game's defaults.
        Assert.Equal(40, RemoteData.Instance.AdsFinishStoryPercent);
        Assert.Contains("lv1.3", RemoteData.Instance.TriggerKey);
    }

    [Fact]
    public void Job02_DailyTickets_ResetOnNewServerDayOnly()
    {
        // Same server day: no new tickets.
        var now = new DateTime(2024, 3, 1, 10, 0, 0);
        Launch("2024-03-01 08:00:00", now, "2024-03-01 08:00:00");
        Assert.Equal(0, PrefData.GetTotalSpecialTicket(ZoneName.Forest));

        // The next server day, across a month's end: today's tickets are given.
        Launch("2024-02-29 22:00:00", now, "2024-03-01 10:00:00");
        Assert.Equal(GameConfig.SpecialGiveTicket, PrefData.GetTotalSpecialTicket(ZoneName.Forest));
    }

    [Fact]
    public void Job02_NewVersion_PromptsUpdateOrForcesIt()
    {
        foreach (bool forced in new[] { false, true })
        {
            Play.Boot();
            GameServerStandIn.OfferedVersion = "9.0";
            GameServerStandIn.ForceUpdate = forced;
            Play.SetReturningPlayer();
            Assert.True(Play.ToSplashReady());
            Assert.True(WaitServer(() => Shown() != null));
            var popup = Shown();
            Assert.Equal("New Version", Text(popup, "titleText"));
            // Skip is offered only when the update is not forced.
            var skip = (ButtonBase)SceneBuild.Get(popup, "noBtn");
            Assert.Equal(!forced, skip.gameObject.activeSelf);
            Play.Frames(1); // the popup's Start wires its buttons
            ((ButtonBase)SceneBuild.Get(popup, "yesBtn")).onClick.Invoke();
            Assert.Contains(Application.openedUrls, u => u.StartsWith("market://details?id=", StringComparison.Ordinal));
        }
    }

    [Fact]
    public void Job02_ServerUnreachable_StartsWithoutMessageOrReset()
    {
        Play.Boot();
        StaticParam.ServerAPI = "http://127.0.0.1:1/";
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady());
        Play.Until(() => { System.Threading.Thread.Sleep(2); return false; }, 3f);
        Assert.Null(Shown());
        Assert.Equal(0, PrefData.GetTotalSpecialTicket(ZoneName.Forest));
        Assert.True(Play.TapToPlay());
    }
}
