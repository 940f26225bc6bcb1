/*
 * Starts the device activity indicator when this menu enters and stops it on exit, doing nothing
 * when no IHandheld is bound.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class SpinnerPopupController : MonoBehaviour, IMenuControllerEnter, IMenuControllerExit
{
    [InjectOptional]
    IHandheld Handheld;

    public IObservable<Unit> Enter()
    {
        if (Handheld != null)
        {
            Handheld.StartActivityIndicator();
        }
        // The returned observable emits a single value at once.
        return Observable.ReturnUnit();
    }

    public IObservable<Unit> Exit()
    {
        if (Handheld != null)
        {
            Handheld.StopActivityIndicator();
        }
        return Observable.ReturnUnit();
    }
}
