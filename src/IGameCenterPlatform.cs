/*
 * Puts three Game Center calls behind an interface instead of the static platform class.
 */
using System;
using UnityEngine.SocialPlatforms;

public interface IGameCenterPlatform {
    /// <summary>
    /// The callback receives whether the reset succeeded.
    /// </summary>
    void ResetAllAchievements(Action<bool> callback);

    void ShowDefaultAchievementCompletionBanner(bool value);

    void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope);
}
