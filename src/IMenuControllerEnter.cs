using UniRx;

/// <summary>
/// Lets a controller play its entrance; the menu stack waits for the first value.
/// </summary>
public interface IMenuControllerEnter
{
	IObservable<Unit> Enter();
}
