/*
 * Turns update callbacks into Rx streams: one ticks every update, and one emits once when a
 * condition holds and calls CancelWhen on disposal.
 */
using UniRx;

public static class IUpdateManagerExtensions
{
	public static UniRx.IObservable<UniRx.Unit> UpdateAsObservable(this IUpdateManager @this)
	{
		return UniRx.Observable.FromEvent(@this.Subscribe, @this.Unsubscribe);
	}

	public static UniRx.IObservable<UniRx.Unit> WhenAsObservable(this IUpdateManager @this, System.Func<bool> condition)
	{
		return UniRx.Observable.FromEvent(e => @this.When(condition, e), @this.CancelWhen).Take(1);
	}
}
