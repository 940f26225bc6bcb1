/*
 * Implements IGameCenterPlatform so callers can hold one object for achievement-reset,
 * completion-banner and leaderboard-UI requests. The reset request takes a callback that accepts a
 * bool, and timeScope names the leaderboard period.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using UnityEngine.Scripting;
using UnityEngine.Scripting.APIUpdating;

public class DiGameCenterPlatform : IGameCenterPlatform
{
    public DiGameCenterPlatform()
    {
    }
    public void ResetAllAchievements(Action<bool> callback)
    {
    }
    public void ShowDefaultAchievementCompletionBanner(bool value)
    {
    }
    public void ShowLeaderboardUI(string leaderboardID, UnityEngine.SocialPlatforms.TimeScope timeScope)
    {
    }
}
