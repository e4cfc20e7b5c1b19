/*
 * Checks what the launch does with the game server's answer. A reachable server shows its notice,
 * gives the first day's special tickets, stores its time as the last open time, and leaves remote
 * config on the defaults. A newer offered version brings an update prompt instead, with skip
 * hidden when forced. An unreachable server shows nothing and gives no tickets. The helpers read
 * the top confirm popup and its private text fields, and WaitServer waits on frames until the
 * server answer is handled.
 */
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
        // Returns null for an inactive popup, so a hidden frame is not taken as shown.
        return p != null && p.gameObject.activeInHierarchy ? p : null;
    }

    static string Text(ConfirmPopup p, string field)
    {
        return ((TMPro.TMP_Text)SceneBuild.Get(p, field)).text;
    }

    // Steps frames until the game server's answer is handled.
    static bool WaitServer(Func<bool> cond)
    {
        // The wait is bounded at 60 because the answer comes from a real request rather than a
        // frame-driven step.
        return Play.Until(cond, 60f);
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
        // The stored last open time is the server's time string, which later daily checks compare
        // against.
        Assert.Equal(DataManager.instance.ServerSetting.Time, PrefData.LastOpenTime);
        // Remote config answers the game's defaults.
        Assert.Equal(40, RemoteData.Instance.AdsFinishStoryPercent);
        Assert.Contains("lv1.3", RemoteData.Instance.TriggerKey);
    }

    [Fact]
    public void Job02_NewVersion_PromptsUpdateOrForcesIt()
    {
        foreach (bool forced in new[] { false, true })
        {
            Play.Boot();
            // The server is made to offer version "9.0", which leads the launch to show the New
            // Version prompt.
            GameServerStandIn.OfferedVersion = "9.0";
            GameServerStandIn.ForceUpdate = forced;
            Play.SetReturningPlayer();
            Assert.True(Play.ToSplashReady());
            Assert.True(WaitServer(() => Shown() != null));
            var popup = Shown();
            Assert.Equal("New Version", Text(popup, "titleText"));
            // Skip is offered only when the update is not forced.
            var skip = (ButtonBase)SceneBuild.Get(popup, "noBtn");
            // The no button is active exactly when the update is not forced: forced false gives
            // active true.
            Assert.Equal(!forced, skip.gameObject.activeSelf);
            Play.Frames(1); // the popup's Start wires its buttons
            ((ButtonBase)SceneBuild.Get(popup, "yesBtn")).onClick.Invoke();
            // Pressing yes opens the game's store details page, whether or not the update is
            // forced.
            Assert.Contains(Application.openedUrls, u => u.StartsWith("market://details?id=", StringComparison.Ordinal));
        }
    }

    [Fact]
    public void Job02_ServerUnreachable_StartsWithoutMessageOrReset()
    {
        Play.Boot();
        // Port 1 on loopback accepts no connection, so every server request fails.
        StaticParam.ServerAPI = "http://127.0.0.1:1/";
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady());
        // Three seconds gives the failed request time to be handled before checking that no popup
        // came.
        Play.Seconds(3f);
        Assert.Null(Shown());
        // No tickets are given, since the daily grant runs on the server's answer.
        Assert.Equal(0, PrefData.GetTotalSpecialTicket(ZoneName.Forest));
        Assert.True(Play.TapToPlay());
    }
}
