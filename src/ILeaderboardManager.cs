/*
 * Queries leaderboards as streams: a player's rank, a whole board, a rank range, or the entries
 * near the player.
 */
using System;
using UniRx;

public interface ILeaderboardManager {
    IObservable<Unit> WhenReady();
    IObservable<int> ObserveGetPlayerRank(string leaderboardId, string playerId);
    IObservable<LeaderboardData> ObserveGetLeaderboard(string leaderboardId, string scoreId);
    IObservable<LeaderboardData> ObserveGetLeaderboardRange(string leaderboardId, string scoreId, int rankMin, int rankMax);
    IObservable<LeaderboardData> ObserveGetLeaderboardNearPlayer(
        string leaderboardId,
        string scoreId,
        int rankDiffMax = 30);
}
