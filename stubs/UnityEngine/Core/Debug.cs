// Stand-in for Unity's UnityEngine.Debug, ILogger and LogType (Unity is not on these machines): logs go to the console
// (when StandIn.Player.LogToConsole) and to Application.logMessageReceived/logMessageReceivedThreaded; drawing does nothing.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>
    /// ILogger has no members here, unlike Unity's, which declares Log, logEnabled and
    /// filterLogType.
    /// </summary>
    public interface ILogger { }

    public static class Debug
    {
        class Logger : ILogger { }

        public static ILogger unityLogger { get; } = new Logger();
        /// <summary>
        /// Always true in this stub; Unity gives true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        public static void Log(object message) { Emit(LogType.Log, message); }
        /// <summary>
        /// The context object is dropped here; the Unity Editor selects it when the console entry
        /// is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Emit(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Emit(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
        public static void LogWarning(object message) { Emit(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Emit(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Emit(LogType.Warning, string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarningFormat(format, args); }
        public static void LogError(object message) { Emit(LogType.Error, message); }
        public static void LogError(object message, Object context) { Emit(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Emit(LogType.Error, string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { LogErrorFormat(format, args); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }

        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool condition) { if (!condition) Emit(LogType.Assert, "Assertion failed"); }
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool condition, string message) { if (!condition) Emit(LogType.Assert, message); }
        [Conditional("UNITY_ASSERTIONS")]
        public static void LogAssertion(object message) { Emit(LogType.Assert, message); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        /// <summary>
        /// Does nothing here; in the Unity Editor it pauses play mode.
        /// </summary>
        public static void Break() { }
        public static void DebugBreak() { }
        public static void ClearDeveloperConsole() { }

        static void Emit(LogType type, object message)
        {
            Write(type, message == null ? "Null" : message.ToString(), new StackTrace(2, false).ToString());
        }

        static void Write(LogType type, string condition, string stackTrace)
        {
            if (StandIn.Player.LogToConsole)
                Console.WriteLine(type == LogType.Log ? condition : type == LogType.Exception ? condition + "\n" + stackTrace : type + ": " + condition);
            Application.Raise(condition, stackTrace, type);
        }
    }
}
