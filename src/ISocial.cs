/*
 * The load and report calls hand their result to a callback. Load methods pass arrays of users,
 * achievement descriptions, achievements or scores, and Report methods pass a bool for success.
 * Active selects the social platform that the calls go to.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

//Proxy class for UnityEngine.Social to make it easy to subsitute during unit testing.
public interface ISocial
{
	void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
	
	void ReportProgress(string achievementID, double progress, Action<bool> callback);
	
	void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
	
	void LoadAchievements(Action<IAchievement[]> callback);
	
	void ReportScore(long score, string board, Action<bool> callback);
	
	void LoadScores(string leaderboardID, Action<IScore[]> callback);
	
	ILeaderboard CreateLeaderboard();
	
	IAchievement CreateAchievement();
	
	void ShowAchievementsUI();

	void ShowLeaderboardUI();
	
	ISocialPlatform Active { get; set; }
	
	ILocalUser localUser { get; }
}
