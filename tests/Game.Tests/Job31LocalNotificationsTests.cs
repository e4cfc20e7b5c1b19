/*
 * Checks the reminders scheduled when the app pauses: four notifications at 8, 16, 32 and 48
 * hours, each with a non-blank message. Repeated pause, resume and quit must leave one set of four
 * and not add more. Hours turns NotificationManager.Scheduled into delays in hours. Each test
 * clears the schedule with CancelAll before pausing.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Host;
using UnityEngine;
using Xunit;

public class Job31LocalNotificationsTests
{
    static double[] Hours()
    {
        return NotificationManager.Scheduled.Select(n => n.Delay.TotalHours).ToArray();
    }

    [Fact]
    public void Job31_LocalNotifications_FourRemindersOnPause()
    {
        Levels.ToHome();
        NotificationManager.CancelAll();
        Engine.Pause(true);
        Assert.Equal(new double[] { 8, 16, 32, 48 }, Hours());
        Assert.All(NotificationManager.Scheduled, n => Assert.False(string.IsNullOrWhiteSpace(n.Message)));
    }

    [Fact]
    public void Job31_RepeatedPauseResumeAndQuit_KeepOneSetOfFour()
    {
        Levels.ToHome();
        NotificationManager.CancelAll();
        Engine.Pause(true);
        Engine.Pause(false);
        // Resuming leaves the reminders; pausing again or quitting replaces them, never stacks.
        Assert.Equal(4, NotificationManager.Scheduled.Count);
        Engine.Pause(true);
        Assert.Equal(4, NotificationManager.Scheduled.Count);
        Engine.Quit();
        Assert.Equal(new double[] { 8, 16, 32, 48 }, Hours());
    }
}
