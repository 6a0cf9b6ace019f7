// Stand-in for the Unity engine: Android bridge (answers nothing), RemoteSettings (answers defaults unless a test set a key), engine exceptions, namespaces only named in `using`.
using System;

namespace UnityEngine
{
    /// <summary>
    /// There is no Java VM here. Calls answer default values; a call whose result is a Java object
    /// answers an empty stand-in object, so chained calls do nothing instead of failing.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public string className { get; }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
        public void Dispose() { }

        private T Answer<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    /// <summary>
    /// No remote configuration is fetched: every key answers the default asked for, unless a test set it. Updated is
    /// raised once on the first frame (EngineLoop), as when a session's settings have been fetched.
    /// </summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        private static readonly System.Collections.Generic.Dictionary<string, string> _set = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>Test hook: the key answers this value (null: its default again); ForceUpdate tells the listeners.</summary>
        public static void Set(string key, string value)
        {
            if (value == null) _set.Remove(key); else _set[key] = value;
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => _set.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool GetBool(string key) => GetBool(key, false);
        public static bool GetBool(string key, bool defaultValue) => _set.TryGetValue(key, out string v) ? bool.Parse(v) : defaultValue;

        /// <summary>Nothing to fetch: tells the listeners the (unchanged) settings are ready.</summary>
        public static void ForceUpdate()
        {
            Updated?.Invoke();
        }
    }
}

namespace UnityEngine.Networking
{
    internal class NamespaceMarker { }
}

namespace UnityEngine.U2D
{
    internal class NamespaceMarker { }
}

namespace UnityEngine.Assertions
{
    internal class NamespaceMarker { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal class NamespaceMarker { }
}
