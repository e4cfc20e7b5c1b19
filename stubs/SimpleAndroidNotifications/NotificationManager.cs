// Stand-in for Simple Android Notifications: nothing is shown; sent notifications are kept in a list
// (NotificationManager.Scheduled) and CancelAll empties it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Message }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }

    public static class NotificationManager
    {
        // Stand-in only: the notifications sent and not cancelled.
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        public static void SendCustom(NotificationParams notificationParams)
        {
            Scheduled.Add(notificationParams);
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }
}
