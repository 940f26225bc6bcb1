using UniRx;

/// <summary>
/// The match a player is in, as the server keeps it, so others can find and watch it.
/// </summary>
public interface IPendingMatchManager
{
	IReactiveProperty<PendingMatchData> CurrentPendingMatch { get; }
	IObservable<Unit> WhenReady();
	IObservable<PendingMatchData> GetPendingMatch(string userId, string spectatorLocalIdOverride = null);
	IObservable<Unit> SavePendingMatch(string opponentId, BattleType battleType);
	void InitializeFoundedPendingMatch(string pendingMatchId);
	void ClearFoundedPendingMatch();
}
