// Stand-in for the Unity engine: Application, Screen and SystemInfo settings with plain defaults.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>Raised by every Debug.Log*; tests may read the log through it.</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Game";
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = 60;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        private static string s_PersistentDataPath;

        /// <summary>The folder for saves; the host or a test chooses it (default a folder under the temp dir).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", productName);
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set => s_PersistentDataPath = value;
        }

        /// <summary>Set by Quit(); the engine loop stops running frames when it is true.</summary>
        public static bool isQuitRequested { get; set; }

        /// <summary>The last URL given to OpenURL (nothing is opened).</summary>
        public static string lastOpenedURL { get; set; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            isQuitRequested = true;
            // Within a frame the player quits at its end; called from outside one, at once.
            if (!EngineLoop.s_inFrame) EngineLoop.Quit();
        }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>There is no advertising id here: answers at once with an empty id and tracking off.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            delegateMethod?.Invoke("", false, "no advertising identifier on this platform");
            return false;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        private static Rect? s_SafeArea;

        /// <summary>The whole screen unless a test sets another area.</summary>
        public static Rect safeArea
        {
            get => s_SafeArea ?? new Rect(0f, 0f, width, height);
            set => s_SafeArea = value;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "StandIn Device";
        public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();

        private static string s_DeviceUniqueIdentifier;

        /// <summary>Stable per save folder: a hash of Application.persistentDataPath unless a test sets one.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceUniqueIdentifier != null) return s_DeviceUniqueIdentifier;
                using (SHA1 sha = SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath));
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in hash) sb.Append(b.ToString("x2"));
                    return sb.ToString();
                }
            }
            set => s_DeviceUniqueIdentifier = value;
        }
    }
}
