// Stand-in for Prime31 Etcetera (Android local notifications): a scheduled notification gets an id and is never shown.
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

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            return ++_lastId;
        }

        public static void cancelNotification(int notificationId)
        {
        }
    }
}
