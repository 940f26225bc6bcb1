/*
 * A panel that holds one read-write leaderboard data value.
 */
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

public interface ILeaderboardEntryPanel
{
    LeaderboardData LeaderboardData { get; set; }
}
