// Stand-in for Prime31 Etcetera (Android local notifications): a scheduled notification gets an id and is kept as pending (never shown) until cancelled.
namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string smallIcon;
        public string largeIcon;
        public int color;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }

    public static class EtceteraAndroid
    {
        private static int _lastId;

        /// <summary>The notifications scheduled and not cancelled, by id (what the device would still show).</summary>
        public static readonly System.Collections.Generic.Dictionary<int, AndroidNotificationConfiguration> pending = new System.Collections.Generic.Dictionary<int, AndroidNotificationConfiguration>();

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            pending[++_lastId] = config;
            return _lastId;
        }

        public static void cancelNotification(int notificationId)
        {
            pending.Remove(notificationId);
        }
    }
}
