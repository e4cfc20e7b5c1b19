/*
 * Schedules local Android reminders whenever the app is paused or quits. Each time, it first
 * cancels every pending notification and then queues one per message, so only the latest set
 * remains. Message i fires after PERIORD[i] hours.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;

public class PushLocalNotification : MonoBehaviour
{
    /// <summary>
    /// Parallel to NOTIES: index 2, for example, fires 32 hours later. The loop is bounded by
    /// NOTIES.Length, so both arrays need the same length.
    /// </summary>
    private static readonly int[] PERIORD = new int[4] { 8, 16, 32, 48 };

    private static readonly string[] NOTIES = new string[4]
    {
        " The enemies have slept for 8h straight. Let's  beat them!!! ",
        " Emergency! Emergency! The enemies are everywhere... ",
        " Your daily reward is ready. Get it now ",
        " Don't miss the daily reward. Get closer to the Epic Chest now! "
    };

    private void PushNoti(int index)
    {
        NotificationParams notificationParams = new NotificationParams();
        // Random.Range with int bounds excludes the maximum, so the id falls in 0 to int.MaxValue
        // - 1.
        notificationParams.Id = Random.Range(0, int.MaxValue);
        notificationParams.Delay = System.TimeSpan.FromHours(PERIORD[index]);
        notificationParams.Title = "Swordman Reforged";
        notificationParams.Message = NOTIES[index];
        notificationParams.Ticker = "Ticker";
        notificationParams.Sound = true;
        notificationParams.Vibrate = true;
        notificationParams.Light = true;
        notificationParams.SmallIcon = NotificationIcon.Message;
        notificationParams.SmallIconColor = new Color(0f, 0.5f, 0f);
        notificationParams.LargeIcon = "app_icon";
        NotificationParams notification = notificationParams;
        NotificationManager.SendCustom(notification);
    }

    private void PushNotiWhenQuitGame()
    {
        CancelAll();
        for (int i = 0; i < NOTIES.Length; i++)
        {
            PushNoti(i);
        }
    }

    private void CancelAll()
    {
        NotificationManager.CancelAll();
    }

    private void OnApplicationQuit()
    {
        PushNotiWhenQuitGame();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only the pause event schedules; resuming does nothing here.
        if (pauseStatus)
        {
            PushNotiWhenQuitGame();
        }
    }
}
