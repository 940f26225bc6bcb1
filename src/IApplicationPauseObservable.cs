/*
 * Exposes changes in application pause state as an observable stream of booleans.
 */
using UniRx;

public interface IApplicationPauseObservable {
IObservable<bool> ObserveApplicationPause();
}
