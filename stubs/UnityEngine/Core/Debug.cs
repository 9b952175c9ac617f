// Stand-in for UnityEngine.Debug (Unity engine): prints to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message : message == null ? "Null" : message.ToString();
            string trace = message is Exception ex ? ex.StackTrace ?? "" : "";
            string prefix = type == LogType.Log ? "" : type + ": ";
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(prefix + text + (trace.Length > 0 ? "\n" + trace : ""));
            Application.RaiseLog(text, trace, type);
        }
    }
}
