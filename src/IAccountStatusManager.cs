using UniRx;

/// <summary>
/// Asks the server whether the player's account is banned.
/// </summary>
public interface IAccountStatusManager
{
	IObservable<Unit> WhenReady();
	IObservable<bool> CheckBanned();
}
