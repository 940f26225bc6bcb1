/*
 * Exposes Tapdaq's static callback events as UniRx observables. Subscribing attaches a handler to
 * the event, and disposing the subscription detaches it. Nothing is hooked until a subscription
 * exists.
 */
using System;
using Tapdaq;
using UniRx;

public static class TDCallbackExtensions
{
	/// <summary>
	/// The config event carries no data, so each firing emits Unit.
	/// </summary>
	public static IObservable<Unit> ObserveTapdaqConfigLoaded()
	{
		return Observable.FromEvent(delegate(Action e)
		{
			TDCallbacks.TapdaqConfigLoaded += e;
		}, delegate(Action e)
		{
			TDCallbacks.TapdaqConfigLoaded -= e;
		});
	}

	/// <summary>
	/// Each firing passes the ad event argument straight through.
	/// </summary>
	public static IObservable<TDAdEvent> ObserveAdAvailable()
	{
		return Observable.FromEvent<TDAdEvent>(delegate(Action<TDAdEvent> e)
		{
			TDCallbacks.AdAvailable += e;
		}, delegate(Action<TDAdEvent> e)
		{
			TDCallbacks.AdAvailable -= e;
		});
	}

	public static IObservable<TDAdEvent> ObserveAdNotAvailable()
	{
		return Observable.FromEvent<TDAdEvent>(delegate(Action<TDAdEvent> e)
		{
			TDCallbacks.AdNotAvailable += e;
		}, delegate(Action<TDAdEvent> e)
		{
			TDCallbacks.AdNotAvailable -= e;
		});
	}

	/// <summary>
	/// Each firing passes the reward details on to subscribers.
	/// </summary>
	public static IObservable<TDVideoReward> ObserveRewardVideoValidated()
	{
		return Observable.FromEvent<TDVideoReward>(delegate(Action<TDVideoReward> e)
		{
			TDCallbacks.RewardVideoValidated += e;
		}, delegate(Action<TDVideoReward> e)
		{
			TDCallbacks.RewardVideoValidated -= e;
		});
	}
}
