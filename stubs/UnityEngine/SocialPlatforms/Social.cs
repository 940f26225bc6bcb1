// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (Unity is not on these machines): the active
// platform never signs the local user in (Authenticate calls back false), reports are refused (false) and loads give empty
// lists. Another platform can be set as Social.Active.
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }

    public interface IUserProfile { }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }

    public interface IAchievementDescription { }
    public interface IScore { }
    public interface ILeaderboard { }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    sealed class Local : ISocialPlatform, ILocalUser
    {
        sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }

        sealed class Leaderboard : ILeaderboard { }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return false; } }
        /// <summary>
        /// Unity's local platform signs the local user in and calls back true; this stub always
        /// calls back false.
        /// </summary>
        public void Authenticate(Action<bool> callback) { callback(false); }
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { callback(new IUserProfile[0]); }
        /// <summary>
        /// Unity's local platform stores the progress for a signed-in user; this stub keeps nothing
        /// and calls back false.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { callback(new IAchievementDescription[0]); }
        public void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
        public IAchievement CreateAchievement() { return new Achievement(); }
        public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback(new IScore[0]); }
        public ILeaderboard CreateLeaderboard() { return new Leaderboard(); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Only named: the game's Game Center wrapper calls nothing on it.
    public class GameCenterPlatform { }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform _active;

        public static ISocialPlatform Active { get { return _active ?? (_active = new Local()); } set { _active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions(callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
        public static IAchievement CreateAchievement() { return Active.CreateAchievement(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
