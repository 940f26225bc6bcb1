/*
 * Runs online matchmaking through GameSparks and reports the outcome as one BattleFindData value.
 * FindMatch checks the ban status first. It then registers the static match-found and not-found
 * listeners and sends a matchmaking request whose short code and group come from the battle type
 * and the assembly version. Once that request is accepted, it also searches pending matches itself
 * and keeps retrying until a join succeeds. _cancelMatchAction marks a search in progress and
 * _disposablesMatch holds the pending-match work, so InitBattleType should be called before
 * FindMatch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;
using Zenject;

public class BattleMatchFinder : IBattleMatchFinder
{
	[Inject]
	private IAccountStatusManager AccountStatusManager;

	[Inject]
	private IDataFileManager DataFileManager;

	[Inject]
	private IMedalsManager MedalsManager;

	[Inject]
	private IPlayerLevelManager PlayerLevelManager;

	[Inject]
	private IUpdateManager UpdateManager;

	[Inject]
	private ITimerManager TimerManager;

	[Inject]
	private IExceptionHandler ExceptionHandler;

	[Inject]
	private IGameSparksManager GameSparksManager;

	[Inject]
	private ILocalizationManager LocalizationManager;

	[Inject(Id = "PopupStack")]
	private IMenuStack PopupStack;

	[Inject]
	private GameSparksRTUnity RTSession;

	[Inject]
	private SmartConsole SmartConsole;

	[Inject]
	private IPendingMatchManager PendingMatchManager;

	[Inject]
	private CurrentMatchParameters CurrentMatchParameters;

	private BattleType BattleType;

	/// <summary>
	/// Set while a search is active. FindMatch refuses to start another search while it is set,
	/// CancelMatch invokes it, and CancelMatch_Internal and NullMatchAction clear it.
	/// </summary>
	private Action _cancelMatchAction;

	private Action _cancelMatchActionTimeout;

	/// <summary>
	/// Holds the pending-match subscriptions and the cancel timeout.
	/// ManuallyConectionToPendingMatch replaces it at each search, because a disposed
	/// CompositeDisposable immediately disposes anything added to it afterwards.
	/// </summary>
	private CompositeDisposable _disposablesMatch = new CompositeDisposable();

	[Inject]
	private void OnInject()
	{
		// The console command sets the medal count, which is the skill value sent with matchmaking
		// requests.
		this.SmartConsole.ObserveCommand("medals").Subscribe(delegate(string msg)
		{
			this.CheatMedalsForTestingFindingBySkill(msg);
		});
	}

	public IObservable<Unit> WhenReady()
	{
		return this.MedalsManager.WhenReady();
	}

	public IObservable<Unit> WhenReadyToFindMatch()
	{
		// A search starts with the ban check, so it also waits for the account status.
		return Observable.WhenAll(WhenReady(), this.AccountStatusManager.WhenReady());
	}

	public IObservable<BattleFindData> FindMatch()
	{
		// Only one search may run at a time; a second call fails through the observable's error
		// channel rather than by throwing here.
		if (this._cancelMatchAction.IsAlive())
		{
			return Observable.Throw<BattleFindData>(new Exception("Cannot find a match while a find is in progress."));
		}
		return Observable.Create((IObserver<BattleFindData> observer) => {
			SafeObserver<BattleFindData> observer2 = new SafeObserver<BattleFindData>(observer);
			CompositeDisposable disposables = new CompositeDisposable(new IDisposable[]
			{
				observer2.Disposable
			});
			// A banned player gets a Banned result, and no matchmaking request is sent.
			this.AccountStatusManager.CheckBanned().Subscribe(delegate(bool banned)
			{
				if (banned)
				{
					this.OnMatchBanned(observer2);
				}
				else
				{
					this._cancelMatchAction = Functional.Lambda(delegate
					{
						this.CancelMatch_Internal(observer2);
					});
					Disposable.Create(delegate
					{
					}).AddTo(disposables);
					// These listeners are static, so only one search receives messages at a time.
					// Disposing the subscription clears both, so a late message cannot reach a
					// finished observer.
					MatchNotFoundMessage.Listener = Functional.Lambda(delegate(MatchNotFoundMessage msg)
					{
						this.OnMatchNotFound(observer2, msg);
					});
					MatchFoundMessage.Listener = Functional.Lambda(delegate(MatchFoundMessage msg)
					{
						this.OnMatchFound(observer2, msg);
					});
					Disposable.Create(delegate
					{
						MatchNotFoundMessage.Listener = null;
						MatchFoundMessage.Listener = null;
					}).AddTo(disposables);
					// After the server accepts the request, the client also looks for pending
					// matches to join directly, besides waiting for the server's match messages.
					this.CreateMatchmakingRequest().Send(delegate(MatchmakingResponse response)
					{
						if (response.HasErrors)
						{
							observer.OnError(new Exception(response.Errors.JSON));
						}
						else
						{
							this.ManuallyConectionToPendingMatch();
						}
					});
				}
			}).AddTo(disposables);
			return disposables;
		});
	}

	public void CancelMatch()
	{
		this._cancelMatchAction.SafeEvaluate();
	}

	public void StopRTSession()
	{
		this.RTSession.Disconnect();
		this.FindMatch();
		this.CreateCancelRequest().Send(delegate(MatchmakingResponse response)
		{
		});
	}

	public void InitBattleType(BattleType battleType)
	{
		this.BattleType = battleType;
	}

	private void CancelMatch_Internal(SafeObserver<BattleFindData> observer)
	{
		// The cancel popup appears only when no other popup is open. Either way, a 30-second timer
		// restarts the client unless a found, not-found or banned result first disposes
		// _disposablesMatch.
		if (this.PopupStack.Count == 0)
		{
			InfoController.InfoParams parameters = new InfoController.InfoParams
			{
				TitleKey = "CancelMatch",
				Title = this.LocalizationManager.Localize("cancel_match_title"),
				Message = this.LocalizationManager.Localize("cancel_match_message"),
				CloseByTap = false
			};
			this.PopupStack.PushMenu("Popups/InfoPopup", parameters, true);
		}
		this.TimerManager.ObserveAfter(30f).Subscribe(delegate(Unit _)
		{
			this.ExceptionHandler.RestartClient("BattleMatchFinder.cs - Disconnected from server", true);
		}).AddTo(this._disposablesMatch);
		// Clearing the action lets FindMatch start a new search.
		this._cancelMatchAction = null;
	}

	private void OnMatchBanned(SafeObserver<BattleFindData> observer)
	{
		if (observer.IsAlive())
		{
			// This stops any pending-match search and the cancel timeout before the final result
			// is emitted.
			this.CancelFindingPendingMatch();
			observer.OnNextAndCompleted(new BattleFindData
			{
				Status = BattleFindStatus.Banned
			});
		}
	}

	private void OnMatchNotFound(SafeObserver<BattleFindData> observer, MatchNotFoundMessage msg)
	{
		if (observer.IsAlive())
		{
			this.CancelFindingPendingMatch();
			observer.OnNextAndCompleted(new BattleFindData
			{
				Status = BattleFindStatus.NotFound,
				MatchNotFoundMessage = msg
			});
		}
	}

	private void OnMatchFound(SafeObserver<BattleFindData> observer, MatchFoundMessage msg)
	{
		// Outside spectator mode, a match with more than two participants is rejected. For
		// example, with 3 participants matchmaking is cancelled and requested again and the
		// pending-match search restarts, while the observer stays open; with 2 participants the
		// observer gets Found.
		if (!this.CurrentMatchParameters.SpectatorMode && msg.Participants.Count<MatchFoundMessage._Participant>() > 2)
		{
			this.CreateCancelRequest().Send(delegate(MatchmakingResponse res)
			{
				this.CreateMatchmakingRequest().Send(delegate(MatchmakingResponse response)
				{
					if (response.HasErrors)
					{
						throw new Exception("CreateMatchmakingRequest in OnMatchFound: " + response.Errors.JSON);
					}
					this.PendingMatchManager.ClearFoundedPendingMatch();
					this.CreatePendingMatch().Subscribe(new Action<bool>(this.OnPendingMatchFound)).AddTo(this._disposablesMatch);
				});
			});
		}
		else if (observer.IsAlive())
		{
			this.CancelFindingPendingMatch();
			observer.OnNextAndCompleted(new BattleFindData
			{
				Status = BattleFindStatus.Found,
				MatchFoundMessage = msg
			});
		}
	}

	private MatchmakingRequest CreateMatchmakingRequest()
	{
		Dictionary<string, object> value = new Dictionary<string, object>
		{
			{
				"clientVersion",
				this.ClientVersion.ToString()
			}
		};
		UnityEngine.Debug.Log("SKILL :: " + this.Skill);
		return new MatchmakingRequest().SetMatchShortCode(this.MatchShortCode).SetMatchGroup(this.MatchGroup).SetSkill(this.Skill).SetScriptData(new GSRequestData(value));
	}

	private MatchmakingRequest CreateCancelRequest()
	{
		return new MatchmakingRequest().SetMatchShortCode(this.MatchShortCode).SetMatchGroup(this.MatchGroup).SetAction("cancel");
	}

	private JoinPendingMatchRequest JoinPendingMatchmakingRequest(string matchId)
	{
		return new JoinPendingMatchRequest().SetMatchShortCode(this.MatchShortCode).SetMatchGroup(this.MatchGroup).SetPendingMatchId(matchId);
	}

	private FindPendingMatchesRequest CreatePendingMatchmakingRequest()
	{
		// Asks the server for at most 100 pending matches.
		return new FindPendingMatchesRequest().SetMatchShortCode(this.MatchShortCode).SetMatchGroup(this.MatchGroup).SetMaxMatchesToFind(100L);
	}

	private IObservable<JoinPendingMatchResponse> JoinToPendingMatch(string pendingMatchId)
	{
		return Observable.Create((IObserver<JoinPendingMatchResponse> observer) => {
			SafeObserver<JoinPendingMatchResponse> safeObserver = new SafeObserver<JoinPendingMatchResponse>(observer);
			this.JoinPendingMatchmakingRequest(pendingMatchId).Send(delegate(JoinPendingMatchResponse res)
			{
				if (!res.HasErrors)
				{
					// The joined match id is recorded with the pending-match manager only when the
					// join succeeds, but the response is emitted in either case.
					this.PendingMatchManager.InitializeFoundedPendingMatch(res.PendingMatch.Id);
				}
				safeObserver.OnNext(res);
			});
			return safeObserver.Disposable;
		});
	}

	private IObservable<bool> CreatePendingMatch()
	{
		return Observable.Create((IObserver<bool> observer) => {
			SafeObserver<bool> safeObserver = new SafeObserver<bool>(observer);
			this.CreatePendingMatchmakingRequest().Send(delegate(FindPendingMatchesResponse response)
			{
				if (response.PendingMatches.Count<FindPendingMatchesResponse._PendingMatch>() > 0)
				{
					bool flag = false;
					using (IEnumerator<FindPendingMatchesResponse._PendingMatch> enumerator = response.PendingMatches.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							FindPendingMatchesResponse._PendingMatch pendingMatch = enumerator.Current;
							// A pending match qualifies only when it has exactly one matched
							// player and its match data has no "matchStarted" key. The first match
							// that qualifies is joined, and the loop stops there.
							bool checkStart = pendingMatch.MatchData.ContainsKey("matchStarted");
							if (pendingMatch.MatchedPlayers.Count<FindPendingMatchesResponse._PendingMatch._MatchedPlayer>() == 1 && !checkStart)
							{
								flag = true;
								this.JoinToPendingMatch(pendingMatch.Id).Subscribe(delegate(JoinPendingMatchResponse res)
								{
									if (!res.HasErrors)
									{
										safeObserver.OnNext(true);
									}
									else
									{
										safeObserver.OnNext(false);
									}
								}).AddTo(this._disposablesMatch);
								break;
							}
						}
					}
					// Emits false when the list is empty or nothing qualifies, which makes
					// OnPendingMatchFound search again.
					if (!flag)
					{
						safeObserver.OnNext(false);
					}
				}
				else
				{
					safeObserver.OnNext(false);
				}
			});
			return safeObserver.Disposable;
		});
	}

	private void CancelFindingPendingMatch()
	{
		if (this._disposablesMatch != null)
		{
			this._disposablesMatch.Dispose();
		}
	}

	private void OnPendingMatchFound(bool joined)
	{
		// Each failed join starts a new search. Because every search is added to
		// _disposablesMatch, a result or a cancel ends this loop by disposing it.
		if (!joined)
		{
			this.CreatePendingMatch().Subscribe(new Action<bool>(this.OnPendingMatchFound)).AddTo(this._disposablesMatch);
		}
	}

	private void ManuallyConectionToPendingMatch()
	{
		this._disposablesMatch = new CompositeDisposable();
		this.PendingMatchManager.ClearFoundedPendingMatch();
		if (this.CurrentMatchParameters.SpectatorMode)
		{
			// Spectators join the match id already held by PendingMatchManager instead of
			// searching for one.
			string matchId = this.PendingMatchManager.CurrentPendingMatch.Value.MatchId;
			this.JoinToPendingMatch(matchId).Subscribe().AddTo(this._disposablesMatch);
		}
		else
		{
			this.CreatePendingMatch().Subscribe(new Action<bool>(this.OnPendingMatchFound)).AddTo(this._disposablesMatch);
		}
	}

	private void CheatMedalsForTestingFindingBySkill(string msg)
	{
		string[] array = msg.Split(new char[]
		{
			' '
		});
		// The second space-separated token becomes the medal count, so a two-token message ending
		// in 250 sets 250. int.Parse throws if that token is not an integer.
		if (array.Length != 2)
		{
			UnityEngine.Debug.LogWarning("count medals wrong");
			return;
		}
		this.MedalsManager.MedalsCount = int.Parse(array[1]);
	}

	private string MatchShortCode
	{
		get
		{
			string result = string.Empty;
			// Only Exhibition and League have short codes. Any other battle type logs an error and
			// yields an empty string.
			if (this.BattleType == BattleType.Exhibition)
			{
				result = "spectator_test_joining";
			}
			else if (this.BattleType == BattleType.League)
			{
				result = "spectator_league_battle";
			}
			else
			{
				UnityEngine.Debug.LogError("matchShortCode for MatchmakingRequest is wrong!!!");
			}
			return result;
		}
	}

	private long Skill
	{
		get
		{
			return this.MedalsManager.MedalsCount;
		}
	}

	private Version ClientVersion
	{
		get
		{
			return base.GetType().Assembly.GetName().Version;
		}
	}

	private string MatchGroup
	{
		get
		{
			return string.Format("{0}_{1}_{2}", this.ClientVersion.Major, this.ClientVersion.Minor, this.ClientVersion.Build);
		}
	}

	public void NullMatchAction()
	{
		this._cancelMatchAction = null;
	}

	/// <summary>
	/// Calls to this method are compiled out unless the DEBUG_LOG symbol is defined.
	/// </summary>
	[Conditional("DEBUG_LOG")]
	private void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}
}
