/*
 * Relays four parameterless battle notifications from reporters to subscribers: any match ended,
 * any match won, and the same two for multiplayer matches only. Each Report method raises its
 * private event through Functional.SafeEvaluate. Each Observe method wraps the same event with
 * Observable.FromEvent, so subscribers see only reports made while they are subscribed.
 */
using System;
using UniRx;

public class BattleEventsManager : IBattleEventsManager
{
	public IObservable<Unit> ObserveAnyMatchEnded()
	{
		// The handler is attached on subscribe and detached when the subscription is disposed, so
		// a disposed subscriber stops getting reports.
		return Observable.FromEvent(delegate(Action e)
			{
				_onAnyMatchEnded += e;
			}, delegate(Action e)
			{
				_onAnyMatchEnded -= e;
			});
	}

	public IObservable<Unit> ObserveAnyMatchWon()
	{
		return Observable.FromEvent(delegate(Action e)
			{
				_onAnyMatchWon += e;
			}, delegate(Action e)
			{
				_onAnyMatchWon -= e;
			});
	}

	public IObservable<Unit> ObserveAnyMultiplayerMatchEnded()
	{
		return Observable.FromEvent(delegate(Action e)
			{
				_onAnyMultiplayerMatchEnded += e;
			}, delegate(Action e)
			{
				_onAnyMultiplayerMatchEnded -= e;
			});
	}

	public IObservable<Unit> ObserveAnyMultiplayerMatchWon()
	{
		return Observable.FromEvent(delegate(Action e)
			{
				_onAnyMultiplayerMatchWon += e;
			}, delegate(Action e)
			{
				_onAnyMultiplayerMatchWon -= e;
			});
	}

	public void ReportAnyMatchEnded()
	{
		Functional.SafeEvaluate(_onAnyMatchEnded);
	}

	public void ReportAnyMatchWon()
	{
		Functional.SafeEvaluate(_onAnyMatchWon);
	}

	public void ReportAnyMultiplayerMatchEnded()
	{
		Functional.SafeEvaluate(_onAnyMultiplayerMatchEnded);
	}

	public void ReportAnyMultiplayerMatchWon()
	{
		Functional.SafeEvaluate(_onAnyMultiplayerMatchWon);
	}

	private event Action _onAnyMatchEnded;
	private event Action _onAnyMatchWon;
	private event Action _onAnyMultiplayerMatchEnded;
	private event Action _onAnyMultiplayerMatchWon;
}
