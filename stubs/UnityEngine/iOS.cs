// Stand-in for the Unity engine: UnityEngine.iOS, the iOS local notification services (scheduled notifications are kept,
// never shown, until cancelled) and the store review prompt (a request is counted, nothing is shown).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.iOS
{
    public sealed class LocalNotification
    {
        public DateTime fireDate { get; set; }
        public string alertTitle { get; set; }
        public string alertBody { get; set; }
        public IDictionary userInfo { get; set; }
    }

    public sealed class NotificationServices
    {
        private static readonly List<LocalNotification> s_scheduled = new List<LocalNotification>();

        /// <summary>The notifications scheduled and not cancelled (what the device would still show).</summary>
        public static LocalNotification[] scheduledLocalNotifications
        {
            get { return s_scheduled.ToArray(); }
        }

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            s_scheduled.Add(notification);
        }

        public static void CancelLocalNotification(LocalNotification notification)
        {
            s_scheduled.Remove(notification);
        }

        public static void CancelAllLocalNotifications()
        {
            s_scheduled.Clear();
        }
    }

    public sealed class Device
    {
        /// <summary>How many times the store review prompt was asked for.</summary>
        public static int storeReviewRequests;

        /// <summary>The prompt is available (iOS 10.3 and later); the system decides whether it shows.</summary>
        public static bool RequestStoreReview()
        {
            storeReviewRequests++;
            return true;
        }
    }
}
