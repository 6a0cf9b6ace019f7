// Stand-in for the Unity engine: Debug writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        /// <summary>Set false to keep Log/LogWarning off the console (errors still print); the event is raised either way.</summary>
        public static bool writeToConsole = true;

        /// <summary>
        /// Always true in this stub, unlike Unity, where it is false in release players that are
        /// not development builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, exception?.StackTrace);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the ray in the Scene view for the
        /// given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        private static void Write(LogType type, object message, string stackTrace = "")
        {
            string text = message == null ? "Null" : message.ToString();
            switch (type)
            {
                case LogType.Log:
                    if (writeToConsole) Console.WriteLine(text);
                    break;
                case LogType.Warning:
                    if (writeToConsole) Console.WriteLine("[Warning] " + text);
                    break;
                case LogType.Exception:
                    Console.WriteLine("[Exception] " + text);
                    break;
                default:
                    Console.WriteLine("[Error] " + text);
                    break;
            }
            Application.RaiseLogMessage(text, stackTrace ?? "", type);
        }
    }
}
