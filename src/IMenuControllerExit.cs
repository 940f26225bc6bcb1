using UniRx;

/// <summary>
/// Lets a controller play its exit; the menu stack removes the menu once this completes.
/// </summary>
public interface IMenuControllerExit
{
	IObservable<Unit> Exit();
}
