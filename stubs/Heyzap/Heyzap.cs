// Stand-in for the Heyzap ads SDK: ads are always available and a shown ad plays through at once, telling the display listener "show", (for rewarded ads) "incentivized_result_complete", then "hide".
namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>
        /// The publisher id and options are ignored here, while the SDK starts up with them before
        /// any ad can load.
        /// </summary>
        public static void Start(string publisherId, int options)
        {
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private const string DefaultTag = "default";
        private static AdDisplayListener _listener;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            _listener = listener;
        }

        public static bool IsAvailable()
        {
            return true;
        }

        public static void Fetch()
        {
            Tell("available");
        }

        public static void Show()
        {
            Tell("show");
            Tell("incentivized_result_complete");
            Tell("hide");
        }

        private static void Tell(string state)
        {
            if (_listener != null)
            {
                _listener(state, DefaultTag);
            }
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private const string DefaultTag = "default";
        private static AdDisplayListener _listener;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            _listener = listener;
        }

        public static bool IsAvailable()
        {
            return true;
        }

        /// <summary>
        /// An ad is reported as fetched at once here; the SDK loads one over the network and can
        /// fail.
        /// </summary>
        public static void Fetch()
        {
            Tell("available");
        }

        public static void Show()
        {
            Tell("show");
            Tell("hide");
        }

        private static void Tell(string state)
        {
            if (_listener != null)
            {
                _listener(state, DefaultTag);
            }
        }
    }
}
