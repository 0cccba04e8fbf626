// Stands in for UnityEngine.Debug (the game's own global Debug class forwards to it): writes the
// messages to UnityHost.LogWriter.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes each message as one line to UnityHost.LogWriter, with the type in brackets unless it
    /// is a plain log; the context argument is ignored.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            System.IO.TextWriter w = UnityHost.LogWriter;
            if (w == null) return;
            string text = message == null ? "Null" : message.ToString();
            lock (w) w.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }
}
