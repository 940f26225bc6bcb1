// Stand-in for Unity's UnityEngine.Application and its enums (Unity is not on these machines): a standalone player whose
// paths, reachability and language come from the host (StandIn.Player); log events are raised by Debug.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        static readonly List<Action> _pendingMainThreadLogs = new List<Action>();

        public static string persistentDataPath { get { return Player.PersistentDataPath; } }
        public static string dataPath { get { return Path.GetDirectoryName(Player.ResourcesRoot); } }
        /// <summary>
        /// This value is fixed in the stub. In Unity it is the application identifier set in the
        /// player settings.
        /// </summary>
        public static string identifier { get { return "com.Company.ProductName"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get { return Player.InternetReachability; } }
        public static SystemLanguage systemLanguage { get { return Player.SystemLanguage; } }

        public static void Quit() { Player.Quit(); }
        public static void Unload() { }
        /// <summary>
        /// The URL is ignored, whereas Unity opens it in the system's default handler.
        /// </summary>
        public static void OpenURL(string url) { }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManager.IndexOf(levelName) >= 0; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < SceneManager.sceneCountInBuildSettings; }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            var threaded = logMessageReceivedThreaded;
            if (threaded != null) Guard(() => threaded(condition, stackTrace, type));
            if (Player.IsMainThread) { var main = logMessageReceived; if (main != null) Guard(() => main(condition, stackTrace, type)); }
            else lock (_pendingMainThreadLogs) _pendingMainThreadLogs.Add(() => Raise2(condition, stackTrace, type));
        }

        static void Raise2(string condition, string stackTrace, LogType type) { var main = logMessageReceived; if (main != null) Guard(() => main(condition, stackTrace, type)); }

        internal static void FlushMainThreadLogs()
        {
            Action[] pending;
            lock (_pendingMainThreadLogs) { pending = _pendingMainThreadLogs.ToArray(); _pendingMainThreadLogs.Clear(); }
            foreach (var a in pending) a();
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Console.WriteLine("Exception in a log handler: " + e); }
        }
    }
}
