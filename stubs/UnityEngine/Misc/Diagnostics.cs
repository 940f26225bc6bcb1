// Stand-in for Unity's UnityEngine.StackTraceUtility, UnityEventQueueSystem and Caching (Unity is not on these machines):
// stack traces come from .NET, there is no native event queue and the asset-bundle cache holds nothing.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public class StackTraceUtility
    {
        public static string ExtractStackTrace() { return new StackTrace(1, true).ToString(); }

        public static string ExtractStringFromException(object exception)
        {
            var e = exception as Exception;
            return e == null ? "" : e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
        }
    }

    public sealed class UnityEventQueueSystem
    {
        public static string GenerateEventIdForPayload(string eventPayloadName)
        {
            var id = Guid.NewGuid().ToString("N");
            return string.Format("REGISTER_EVENT_ID(0x{0}ULL,0x{1}ULL,{2})", id.Substring(0, 16), id.Substring(16), eventPayloadName);
        }

        public static IntPtr GetGlobalEventQueue() { return IntPtr.Zero; }
    }

    public sealed class Caching
    {
        public static bool compressionEnabled { get; set; } = true;
        public static bool ready { get { return true; } }
        public static bool ClearCache() { return true; }
        public static bool IsVersionCached(string url, Hash128 hash) { return false; }
        public static bool MarkAsUsed(string url, Hash128 hash) { return false; }
    }
}
