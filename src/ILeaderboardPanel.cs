/*
 * Looks up leaderboard data by user id, and fetches online status with a callback to signal when
 * done.
 */
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

public interface ILeaderboardPanel
{
    LeaderboardData GetItemDataByUserId(string userId);
    void GetOnlineStatus(System.Action callback);
}
