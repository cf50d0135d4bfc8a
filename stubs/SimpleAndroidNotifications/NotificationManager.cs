// Stand-in for the Simple Android Notifications plugin's Assets.SimpleAndroidNotifications.NotificationManager (headless; prints what it schedules and cancels).
using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications.Enums;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        static int lastId;

        /// <summary>
        /// Schedules a local notification after delay; returns its id.
        /// </summary>
        public static int Send(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon, bool silent)
        {
            int id = ++lastId;
            Debug.Log("[Notification] scheduled #" + id + " in " + delay + ": " + title + " - " + message);
            return id;
        }

        /// <summary>
        /// Cancels every scheduled notification.
        /// </summary>
        public static void CancelAll()
        {
            Debug.Log("[Notification] cancelled all");
        }
    }
}
