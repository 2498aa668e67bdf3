// Stand-in for Unity's engine (UnityEngine): Debug logging, written through EngineHost.Log.
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        /// <summary>
        /// unityLogger.logEnabled is never read, so every call reaches EngineHost.Log; in Unity,
        /// false silences Debug.Log.
        /// </summary>
        public static void Log(object message) => EngineHost.Log(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Log("[Warning] " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Log("[Error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Log("[Exception] " + exception);
        public static void ClearDeveloperConsole() { }
    }
}
