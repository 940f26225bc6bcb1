/*
 * Drives a battle match search and reports its progress. FindMatch returns a cold observable that
 * emits Searching on subscription. For single-player it then goes straight to a found match;
 * otherwise it asks the match finder and routes each finder status to a report, completion or
 * match-found handler. A found match is passed to the match networking layer, and the search
 * completes once that call succeeds. Each emitted status is also mapped to a BattleMatchStatus
 * event, and OnInject wires match-leave and team-assembly sync signals to events exposed by the
 * Observe methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GameSparks.Api.Messages;
using UniRx;
using UnityEngine;
using Zenject;

public class BattleMatchCoordinator : IBattleMatchCoordinator, IDisposable
{
	/// <summary>
	/// Maps search statuses to the coarser stages broadcast by HandleBattleFindStatus; Started,
	/// Banned and MatchPlayed have no entry, so they raise no status event.
	/// </summary>
	private static Dictionary<BattleFindStatus, BattleMatchStatus.StatusStage> kFindToMatchStatus = new Dictionary<BattleFindStatus, BattleMatchStatus.StatusStage>
	{
		{
			BattleFindStatus.Searching,
			BattleMatchStatus.StatusStage.FindingMatch
		},
		{
			BattleFindStatus.Canceled,
			BattleMatchStatus.StatusStage.FindCanceled
		},
		{
			BattleFindStatus.Found,
			BattleMatchStatus.StatusStage.FoundMatch
		},
		{
			BattleFindStatus.NotFound,
			BattleMatchStatus.StatusStage.MatchNotFound
		}
	};

	/// <summary>
	/// Console cheat variable created in OnInject; its value is ORed into the shared single-player
	/// flag at the start of each search.
	/// </summary>
	private SmartConsole.Variable<bool> _forceSinglePlayer;
	/// <summary>
	/// Wraps the observer of the running search; it is replaced on each subscription and reset to
	/// null when that search terminates.
	/// </summary>
	private SafeObserver<BattleFindStatus> _findObserver;
	/// <summary>
	/// Holds the long-lived subscriptions made in OnInject, released by Dispose.
	/// </summary>
	private CompositeDisposable _disposables = new CompositeDisposable();

	private event Action<MatchFoundMessage> _onMatchFound;

	private event Action _onMatchEnded;

	private event Action _onAssembleTeamCompleted;

	private event Action _onAssembleTeamStart;

	private event Action<BattleMatchStatus> _onBattleMatchStatus;

	[Inject]
	private CurrentMatchParameters CurrentMatchParameters;
	[Inject]
	private IBattleMatchFinder BattleMatchFinder;
	[Inject]
	private IBattleMatchNetworking BattleMatchNetworking;
	[Inject]
	private INetworking Networking;

	public void UpdateCurrentMatchParameter(BattleMatchParameters battleMatchParameters)
	{
		CurrentMatchParameters.Update(battleMatchParameters);
	}

	public IObservable<BattleFindStatus> FindMatch(BattleMatchParameters battleMatchParameters)
	{
		// A second search is rejected while one is active, unless the new request is
		// single-player. Null parameters count as not single-player.
		if (_findObserver.IsAlive() && (battleMatchParameters == null || !battleMatchParameters.SinglePlayer))
		{
			return Observable.Throw<BattleFindStatus>(new Exception("Cannot find a match while a find is in progress."));
		}

		return Observable.Create<BattleFindStatus>(delegate(IObserver<BattleFindStatus> observer)
	{
		// This runs on subscription and changes the shared parameters, not battleMatchParameters;
		// the single-player branch below reads the shared value.
		CurrentMatchParameters.SinglePlayer |= _forceSinglePlayer;

		_findObserver = new SafeObserver<BattleFindStatus>(observer);
		// Disposing the returned group ends the observer wrapper and the finder and networking
		// subscriptions added below.
		CompositeDisposable disposables = new CompositeDisposable(new IDisposable[]
		{
			_findObserver.Disposable
		});

		Action<Exception> onFindError = Functional.Lambda<Exception>(delegate(Exception exception)
		{
			_findObserver.OnError(exception);
		});

		Action<BattleFindData> onFindReport = Functional.Lambda<BattleFindData>(delegate(BattleFindData findData)
		{
			_findObserver.OnNext(findData.Status);
		});

		// Reports the final status before completing, so subscribers get it as the last value.
		Action<BattleFindData> onFindComplete = Functional.Lambda<BattleFindData>(delegate(BattleFindData findData)
		{
			onFindReport(findData);
			_findObserver?.OnCompleted();
		});

		// A found match is first reported as Found and then passed to the networking layer; the
		// search completes only when that call emits, and an error from it fails the search.
		Action<BattleFindData> onMatchFound = Functional.Lambda<BattleFindData>(delegate(BattleFindData findData)
		{
			onFindReport(findData);

			BattleMatchNetworking.MatchFound(findData.MatchFoundMessage)
				.DoOnError(onFindError)
				.DoOnSubscribe(delegate()
			{
				// Raised when the networking call is subscribed, before any of its results arrive.
				Functional.SafeEvaluate(_onMatchFound, findData.MatchFoundMessage);
			})
				.Subscribe(delegate (Unit unit) 
			{
				// Example: a league player ends with Started, and anyone else, including a caller
				// with null parameters, ends with MatchPlayed; neither status has a stage mapping,
				// so no status event follows.
				onFindComplete(new BattleFindData
				{
					Status = (battleMatchParameters != null && battleMatchParameters.IsPlayerInLeague) ? BattleFindStatus.Started : BattleFindStatus.MatchPlayed
				});
			}).AddTo(disposables);
		});

		onFindReport(new BattleFindData { Status = BattleFindStatus.Searching });

		// Single-player skips the finder and takes the found path with no MatchFoundMessage set.
		if (CurrentMatchParameters.SinglePlayer)
		{
			onMatchFound(new BattleFindData { Status = BattleFindStatus.Found });
			return disposables;
		}

		BattleMatchFinder.InitBattleType((battleMatchParameters != null && battleMatchParameters.IsPlayerInLeague) ? BattleType.League : BattleType.Regular);

		BattleMatchFinder.FindMatch().DoOnError(onFindError).Subscribe(delegate(BattleFindData battleFindData)
			{
				// A status missing from this table makes the indexer throw KeyNotFoundException
				// inside the finder subscriber.
				new Dictionary<BattleFindStatus, Action<BattleFindData>>
					{
						{ BattleFindStatus.Searching, onFindReport },
						{ BattleFindStatus.Canceled, onFindComplete },
						{ BattleFindStatus.Found, onMatchFound },
						{ BattleFindStatus.NotFound, onFindComplete },
						{ BattleFindStatus.Started, onFindComplete },
						{ BattleFindStatus.Banned, onFindComplete },
						{ BattleFindStatus.MatchPlayed, onFindComplete }
					}[battleFindData.Status](battleFindData);
			}).AddTo(disposables);

		return disposables;
	})
			.Do(HandleBattleFindStatus)
			.DoOnTerminate(delegate { _findObserver = null; });
	}

	public void CancelFindMatch()
	{
		BattleMatchFinder.CancelMatch();
	}

	public void TerminateFindObserver()
	{
		_findObserver.OnCompleted();
	}

	public IObservable<BattleMatchStatus> ObserveBattleMatchStatus()
	{
		return Observable.FromEvent<BattleMatchStatus>(delegate(Action<BattleMatchStatus> e)
			{
				_onBattleMatchStatus += e;
			}, delegate(Action<BattleMatchStatus> e)
			{
				_onBattleMatchStatus -= e;
			});
	}

	public IObservable<MatchFoundMessage> ObserveMatchFound()
	{
		return Observable.FromEvent<MatchFoundMessage>(delegate(Action<MatchFoundMessage> e)
			{
				_onMatchFound += e;
			}, delegate(Action<MatchFoundMessage> e)
			{
				_onMatchFound -= e;
			});
	}

	public IObservable<Unit> ObserveMatchEnded()
	{
		return Observable.FromEvent(delegate(Action e)
			{
				_onMatchEnded += e;
			}, delegate(Action e)
			{
				_onMatchEnded -= e;
			});
	}

	public IObservable<Unit> ObserveAssembleTeamCompleted()
	{
		return Observable.FromEvent(delegate(Action e)
			{
				_onAssembleTeamCompleted += e;
			}, delegate(Action e)
			{
				_onAssembleTeamCompleted -= e;
			});
	}

	public IObservable<Unit> ObserveAssembleTeamStart()
	{
		return Observable.FromEvent(delegate(Action e)
			{
				_onAssembleTeamStart += e;
			}, delegate(Action e)
			{
				_onAssembleTeamStart -= e;
			});
	}

	public void AssembleTeamStartFire()
	{
		Functional.SafeEvaluate(_onAssembleTeamStart);
	}

	public void SendAssembleTeamReadySignal()
	{
		DebugLog("Sending signal: AssembleTeamReady");
		BattleMatchNetworking.MatchSync("AssembleTeamReady");
	}

	public void Dispose()
	{
		_disposables.Clear();
	}

	private void HandleBattleFindStatus(BattleFindStatus findStatus)
	{
		BattleMatchStatus.StatusStage stage;
		// Statuses without a stage mapping are dropped silently.
		if (!kFindToMatchStatus.TryGetValue(findStatus, out stage))
		{
			return;
		}

		Functional.SafeEvaluate(_onBattleMatchStatus, new BattleMatchStatus
		{
			Stage = stage,
			IsHost = Networking.IsHost
		});
	}

	private void HandleAssembleTeamCompletedSignal()
	{
		UnityEngine.Debug.Log("Recieved signal: AssembleTeamCompleted");
		Functional.SafeEvaluate(_onAssembleTeamCompleted);
	}

	[Inject]
	private void OnInject(SmartConsole SmartConsole)
	{
		// The variable starts false, so single-player is forced only once it is set from the
		// console.
		_forceSinglePlayer = SmartConsole.CreateVariable("cheat.singlePlayer", "force single player", false);

		// Leaving a match raises the match-ended event first, then a MatchEnded status event.
		Networking.ObserveMatchLeave().Subscribe(delegate()
			{
				Functional.SafeEvaluate(_onMatchEnded);
				Functional.SafeEvaluate(_onBattleMatchStatus, new BattleMatchStatus
					{
						Stage = BattleMatchStatus.StatusStage.MatchEnded,
						IsHost = Networking.IsHost
					});
			}).AddTo(_disposables);

		// Team readiness goes out under one sync name and completion comes back under another,
		// which is re-raised as the assemble-team-completed event.
		BattleMatchNetworking.ObserveMatchSync("AssembleTeamCompleted").Subscribe(Functional.Lambda(HandleAssembleTeamCompletedSignal)).AddTo(_disposables);
	}

	/// <summary>
	/// Calls to DebugLog, including evaluation of their argument, are removed unless the DEBUG_LOG
	/// symbol is defined.
	/// </summary>
	[Conditional("DEBUG_LOG")]
	private void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}
}
