using System.Collections.Generic;
using UniRx;

/// <summary>
/// Asks the server whether players are online, offline or in a battle.
/// </summary>
public interface IOnlineStatusManager
{
	IObservable<List<OnlineStatusData>> GetPlayersOnlineStatus(List<string> playerIds);
}
