// Stand-in for the DeltaDNA SDK: events are accepted and not sent (their names are kept in a plain list), engagements answer with empty parameters, push notifications never arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    public class DDNA
    {
        private const string UserIdKey = "DDSDK_USER_ID";

        private static DDNA _instance;

        public static DDNA Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DDNA();
                }
                return _instance;
            }
        }

        public string ClientVersion { get; set; }
        public string Platform { get; set; }
        public AndroidNotifications AndroidNotifications { get; private set; }
        public IosNotifications IosNotifications { get; private set; }

        private DDNA()
        {
            AndroidNotifications = new AndroidNotifications();
            IosNotifications = new IosNotifications();
        }

        /// <summary>Made once on this device and kept in PlayerPrefs, as the SDK keeps it.</summary>
        public string UserID
        {
            get
            {
                string id = PlayerPrefs.GetString(UserIdKey);
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    PlayerPrefs.SetString(UserIdKey, id);
                }
                return id;
            }
        }

        public void SetLoggingLevel(Logger.Level level)
        {
        }

        public void StartSDK(Configuration configuration)
        {
        }

        /// <summary>The names of the events recorded, in order (nothing is sent).</summary>
        public readonly List<string> recordedEvents = new List<string>();

        public void RecordEvent(GameEvent gameEvent)
        {
            recordedEvents.Add(gameEvent.Name);
        }

        /// <summary>No campaign is running: the answer carries an empty "parameters" object, as Engage sends then.</summary>
        public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
        {
            callback(new Dictionary<string, object> { { "parameters", new Dictionary<string, object>() } });
        }
    }

    public class Configuration
    {
        public string environmentKeyDev;
        public string environmentKeyLive;
        public int environmentKey;
        public string collectUrl;
        public string engageUrl;
        public string clientVersion;
        public bool useApplicationVersion;
    }

    public class Engagement
    {
        public string DecisionPoint { get; private set; }

        public Engagement(string decisionPoint)
        {
            DecisionPoint = decisionPoint;
        }
    }

    public static class Logger
    {
        public enum Level
        {
            DEBUG,
            INFO,
            WARN,
            ERROR,
            NONE
        }
    }

    public static class Settings
    {
        public const string EVENT_TIMESTAMP_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";
    }

    /// <summary>Push registration never completes: there is no push service.</summary>
    public class AndroidNotifications
    {
        public event Action<string> OnDidRegisterForPushNotifications;
        public event Action<string> OnDidFailToRegisterForPushNotifications;
        public event Action<string> OnDidReceivePushNotification;
        public event Action<string> OnDidLaunchWithPushNotification;

        public void RegisterForPushNotifications(bool secondary = false)
        {
        }
    }

    public class IosNotifications
    {
        public event Action<string> OnDidRegisterForPushNotifications;
        public event Action<string> OnDidReceivePushNotification;
        public event Action<string> OnDidLaunchWithPushNotification;

        public void RegisterForPushNotifications()
        {
        }
    }
}
