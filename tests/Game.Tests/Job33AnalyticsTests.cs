using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

public class Job33AnalyticsTests
{
    [Fact]
    public void Job33_AnalyticsLogging_SessionPlayTime()
    {
        Levels.ToHome();
        Play.Seconds(30f);
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Engine.Pause(true);
        }
        finally
        {
            Console.SetOut(console);
        }
        // The whole run so far counts as play time, and a session is logged with it.
        Assert.Equal(Time.time, PrefData.TrackingPlayTotalTime, 3);
        Assert.Contains("[Tracking] session: play_time=", log.ToString());
    }

    [Fact]
    public void Job33_NextSession_AddsOnlyTimeSinceLast()
    {
        Levels.ToHome();
        Engine.Pause(true);
        Assert.True(PrefData.TrackingPlayTotalTime > 0f);
        Play.Seconds(20f);
        // Back on the home screen asks to quit; Yes logs the session and quits.
        Popup.Instance.ShowQuitGamePopup();
        var popup = (ConfirmPopup)Popup.Instance.CurrentFrame;
        Play.Frames(1); // the popup's Start wires its buttons
        ((ButtonBase)SceneBuild.Get(popup, "yesBtn")).onClick.Invoke();
        Assert.True(Engine.quitRequested);
        // The time before the first session is not counted twice.
        Assert.Equal(Time.time, PrefData.TrackingPlayTotalTime, 3);
    }
}
