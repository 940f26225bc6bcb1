/*
 * Implements ISocial by forwarding each call to Unity's static Social API, which works through
 * whichever ISocialPlatform is set as Active. The Load and Report methods are asynchronous:
 * results arrive later through the supplied callback, not as return values.
 */
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine;

public class DiSocial : ISocial
{
	public void LoadUsers (string[] userIDs, Action<IUserProfile[]> callback)
	{
	Social.LoadUsers(userIDs, callback);
	}
	public void ReportProgress (string achievementID, double progress, Action<bool> callback)
	{
	Social.ReportProgress(achievementID, progress, callback);
	}
	public void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback)
	{
	Social.LoadAchievementDescriptions(callback);
	}
	public void LoadAchievements (Action<IAchievement[]> callback)
	{
	Social.LoadAchievements(callback);
	}
	public void ReportScore (long score, string board, Action<bool> callback)
	{
	Social.ReportScore(score, board, callback);
	}
	public void LoadScores (string leaderboardID, Action<IScore[]> callback)
	{
	Social.LoadScores(leaderboardID, callback);
	}
	public UnityEngine.SocialPlatforms.ILeaderboard CreateLeaderboard ()
	{
	return Social.CreateLeaderboard();
	}
	public IAchievement CreateAchievement ()
	{
	return Social.CreateAchievement();
	}
	public void ShowAchievementsUI ()
	{
	Social.ShowAchievementsUI();
	}
	public void ShowLeaderboardUI ()
	{
	Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// Setting this replaces the backend for every later Social call, including calls made through
	/// other instances.
	/// </summary>
	public ISocialPlatform Active {get {return Social.Active;} set {Social.Active = value;}}

	public ILocalUser localUser {get {return Social.localUser;}}
}
