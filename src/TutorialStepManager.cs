/*
 * Runs a data-driven tutorial: each step in the TutorialStepDataTable lists commands.
 * ExecuteCurrentStep dispatches each command through _commandMethods to a Command_ handler, then
 * waits for the step's trigger condition, a TriggerNext call or a handler that jumps steps.
 * ProceedOneStep and SetCurrentStep move the pointer. SetCurrentStep also stores checkpoints in
 * PlayerPrefs and reports every step to the server. On injection the manager waits for the save,
 * design and fortress data, restores the step from save JSON and PlayerPrefs, and runs it unless
 * the tutorial is done. Subscriptions live in three scopes: _stepDisposable for one step,
 * _battleDisposables for one battle and _disposables for the object's lifetime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Newtonsoft.Json;
using System.Linq;

/// <summary>
/// Registers itself as ITutorialStepManager with the InstanceProvider in OnInject, so other code
/// reaches it through that provider.
/// </summary>
public class TutorialStepManager : MonoBehaviour, ITutorialStepManager, IDisposable
{
	[Inject]
	private IInstanceProvider InstanceProvider
	{
		get;
		set;
	}

	[Inject]
	private IBattleMatchNetworking BattleMatchNetworking
	{
		get;
		set;
	}

	[Inject]
	private IAudioManager AudioManager
	{
		get;
		set;
	}

	[Inject]
	private IDesignDataManager DesignDataManager
	{
		get;
		set;
	}

	[Inject]
	private IExceptionHandler ExceptionHandler
	{
		get;
		set;
	}

	[Inject]
	private IFortressDataCache FortressDataCache
	{
		get;
		set;
	}

	[Inject]
	private IFrontEndMessageManager FrontEndMessageManager
	{
		get;
		set;
	}

	[Inject]
	private IGameSparksManager GameSparksManager
	{
		get;
		set;
	}

	[Inject]
	private ILocalizationManager LocalizationManager
	{
		get;
		set;
	}

	[Inject]
	private IQuestManager QuestManager
	{
		get;
		set;
	}

	[Inject]
	private ISaveDataManager SaveDataManager
	{
		get;
		set;
	}

	[Inject]
	private ITimedLogger TimedLogger
	{
		get;
		set;
	}

	[Inject]
	private ITutorialConditions TutorialConditions
	{
		get;
		set;
	}

	[Inject]
	private IUpdateManager UpdateManager
	{
		get;
		set;
	}

	[Inject]
	private SmartConsole SmartConsole;

	[Inject]
	private IMenuStack MenuStack;

	/// <summary>
	/// A second menu stack bound under the id "PopupStack". It holds tutorial popups apart from
	/// MenuStack, and CreatePreparedBattleMatch and the match-result handlers clear it.
	/// </summary>
	[Inject(Id = "PopupStack")]
	private IMenuStack PopupStack;

	/// <summary>
	/// Progress restored from the save JSON key "TutorialStepManagerData". CurrentStep holds a step
	/// id from the TutorialStepDataTable.
	/// </summary>
	[Serializable]
	public class TutorialStepManagerData
	{
		public string CurrentStep;
		public int CurrentStepValue;
		public int QuestMenuLooked;
		public int SinglePlayerWinCount;
	}

	/// <summary>
	/// Chooses which check DelayShowMessage runs when its delay runs out.
	/// </summary>
	private enum PlayerInputType
	{
		Ability,
		Movement,
		Nudge
	}

	private TutorialStepManagerData _tutorialStepManagerData;
	/// <summary>
	/// Maps each command type to its handler. ExecuteCommand looks handlers up here by the type
	/// stored in step data.
	/// </summary>
	private readonly Dictionary<TutorialCommandType, Action<string>> _commandMethods;
	/// <summary>
	/// One subject per UI group name, created on first request by ObserveEnableUI. The Show/Hide
	/// group commands push true or false into it. Preparing a match clears the map, so UI must
	/// observe its group again afterwards.
	/// </summary>
	private readonly Dictionary<string, Subject<bool>> _uiEnablers = new Dictionary<string, Subject<bool>>();
	private readonly CompositeDisposable _disposables = new CompositeDisposable();
	/// <summary>
	/// The repeating-message timer. It is disposed whenever the step changes, so a repeating
	/// message never outlives its step.
	/// </summary>
	private IDisposable _messageQueueDisposable;
	/// <summary>
	/// Holds the subscriptions of the running step. ExecuteCurrentStep replaces it on every step
	/// change, and comparing references tells whether a command switched steps.
	/// </summary>
	private CompositeDisposable _stepDisposable;
	/// <summary>
	/// Created when the "StartBattle" sync arrives and disposed when that match ends, so the
	/// in-battle watchers stop with the match.
	/// </summary>
	private CompositeDisposable _battleDisposables;
	/// <summary>
	/// Deferred action that pushes the battle intro menu. Non-null means a match is prepared but
	/// not started.
	/// </summary>
	private IObservable<Unit> _preparedBattleMatch;
	/// <summary>
	/// Scene objects found by name on first use and cached afterwards.
	/// </summary>
	private GameObject _tutorialArrow = null;
	private GameObject _staticMessage = null;
	private GameObject _introTipMessage = null;

	/// <summary>
	/// Fetched from the FortressDataCache on every access, not cached here.
	/// </summary>
	private TutorialStepDataTable TutorialStepDataTable
	{
		get {
			return FortressDataCache.GetTable<TutorialStepDataTable>();
		}
	}

	/// <summary>
	/// Once one of these flags is set, a later DelayShowMessage callback of the matching kind does
	/// nothing. Either the player did the action or the hint was already shown.
	/// </summary>
	private bool _needsNudge = true;
	private bool _usedAbility = false;
	private bool _moved = false;
	private bool _tutorialIsDone = false;
    /// <summary>
    /// Counts local hero deaths in the tutorial match. When it reaches _maxHeroDeath (2), the hero
    /// is made deathless.
    /// </summary>
    private int _heroDeathCnt = 0;
	private int _maxHeroDeath = 2;
	/// <summary>
	/// True from PrepareMatch1 until a won, drawn or lost result is handled. Command_ShowIntroTips
	/// passes its negation as progressIntro.
	/// </summary>
	private bool _isInBattle = false;
	/// <summary>
	/// Builds the dispatch table in the constructor, so it exists before Zenject injects anything
	/// or OnInject runs a step.
	/// </summary>
	private TutorialStepManager()
	{
		_commandMethods = new Dictionary<TutorialCommandType, Action<string>>
		{
			{TutorialCommandType.ShowMessage, Command_ShowMessage},
			{TutorialCommandType.ShowRepeatingMessage, Command_ShowRepeatingMessage},
			{TutorialCommandType.ShowUIGroup, Command_ShowUIGroup},
			{TutorialCommandType.HideUIGroup, Command_HideUIGroup},
			{TutorialCommandType.StartMatchWithoutTimer, Command_StartMatchWithoutTimer},
			{TutorialCommandType.PrepareMatch1, Command_PrepareMatch1},
			{TutorialCommandType.Delay, Command_Delay},
			{TutorialCommandType.GotoPage, Command_GotoPage},
			{TutorialCommandType.HighlightGates, Command_HighlightGates},
			{TutorialCommandType.HighlightCore, Command_HighlightCore},
			{TutorialCommandType.StartMatch, Command_StartMatch},
			{TutorialCommandType.OnHeroDeath, Command_OnHeroDeath},
			{TutorialCommandType.OnHeroCrossCenter, Command_OnHeroCrossCenter},
			{TutorialCommandType.HeroMovementCountdown, Command_HeroMovementCountdown},
			{TutorialCommandType.OnHeroCrossGate, Command_OnHeroCrossGate},
			{TutorialCommandType.OnMatchDrewOrLost, Command_OnMatchDrewOrLost},
			{TutorialCommandType.StopHurtingHero, Command_StopHurtingHero},
			{TutorialCommandType.DisablePageChangeUI, Command_DisablePageChangeUI},
			{TutorialCommandType.FreezeTimer, Command_FreezeTimer},
			{TutorialCommandType.ThawTimer, Command_ThawTimer},
			{TutorialCommandType.FillEnergyBar, Command_FillEnergyBar},
			{TutorialCommandType.ShowArrow, Command_ShowArrow},
			{TutorialCommandType.HideArrow, Command_HideArrow},
			{TutorialCommandType.ShowObjective, Command_ShowObjective},
			{TutorialCommandType.ShowIntroTips, Command_ShowIntroTips},
			{TutorialCommandType.FreezeHero, Command_FreezeHero},
			{TutorialCommandType.ThawHero, Command_ThawHero},
			{TutorialCommandType.StopHurtingEnemyCore, Command_StopHurtingEnemyCore},
			{TutorialCommandType.ResumeHurtingEnemyCore, Command_ResumeHurtingEnemyCore},
			{TutorialCommandType.DisableSelectButtons, Command_DisableSelectButtons},
			{TutorialCommandType.DisableCameraButton, Command_DisableCameraButton},
			{TutorialCommandType.EmptyEnergyBar, Command_EmptyEnergyBar},
			{TutorialCommandType.OnMatchWon, Command_OnMatchWon},
			{TutorialCommandType.GotoStep, Command_GotoStep},
			{TutorialCommandType.DirectCameraTo, Command_DirectCameraTo},
			{TutorialCommandType.EnableCameraButton, Command_EnableCameraButton},
			{TutorialCommandType.PushNamePrompt, Command_PushNamePrompt},
			{TutorialCommandType.SuggestCoreTarget, Command_SuggestCoreTarget},
			{TutorialCommandType.MatchEnded, Command_OnMatchEnded}
		};
	}

	/// <summary>
	/// Completes once both the fortress and the design data are ready. The save data is not part of
	/// this check, unlike OnInject.
	/// </summary>
	public IObservable<Unit> WhenReady()
	{
		IObservable<Unit> readyCheck = Observable.WhenAll(new IObservable<Unit>[]
		{
			FortressDataCache.WhenReady(),
			DesignDataManager.WhenReady()
		});
		return readyCheck.DoOnCompleted(delegate
		{
			TimedLogger.Log("TutorialStepManager", "WhenReady", "Completed", null);
		});
	}

	/// <summary>
	/// Returns the same subject for a name on every call, creating it once. Subscribers see only
	/// values pushed after they subscribe.
	/// </summary>
	public IObservable<bool> ObserveEnableUI(string name)
	{
		if (!_uiEnablers.ContainsKey(name))
		{
			_uiEnablers[name] = new Subject<bool>();
		}
		return _uiEnablers[name];
	}

	/// <summary>
	/// Raised by ProceedOneStep with the data of the step being left, before the pointer moves.
	/// </summary>
	private event Action<TutorialStepData> _onStepComplete;

	public IObservable<TutorialStepData> ObserveStepComplete()
	{
		// Each subscription adds its own handler to the event, and disposing the subscription
		// removes it again.
		return Observable.FromEvent<TutorialStepData>(delegate(Action<TutorialStepData> e)
		{
			this._onStepComplete += e;
		}, delegate(Action<TutorialStepData> e)
		{
			this._onStepComplete -= e;
		});
	}

	/// <summary>
	/// Advances exactly as a met trigger condition would, including the step-complete event.
	/// </summary>
	public void TriggerNext()
	{
		ProceedOneStep();
	}

	public bool TryStartMatch()
	{
		// Nothing prepared: returns false without side effects.
		if (_preparedBattleMatch == null)
		{
			return false;
		}
		// Subscribing runs the deferred menu push. The field is cleared once the prepared
		// observable emits, so a repeat call then returns false.
		_preparedBattleMatch.Subscribe(delegate
		{
			_preparedBattleMatch = null;
		});
		return true;
	}

	public void LoadPreTutorial()
	{
	}

	/// <summary>
	/// The same check as TryStartMatch, but it does not consume the prepared match.
	/// </summary>
	public bool CanStartMatch()
	{
		return !(_preparedBattleMatch == null);
	}

	public void DebugRunCommand(TutorialCommandType commandType, string parameter = "")
	{
	}

	/// <summary>
	/// Readable only after OnInject's ready callback has loaded _tutorialStepManagerData.
	/// </summary>
	public string CurrentStep
	{
		get
		{
			return this._tutorialStepManagerData.CurrentStep;
		}
	}

	public bool TutorialDone
	{
		get
		{
			return this._tutorialIsDone;
		}
	}

	public int QuestMenuLooked
	{
		set
		{
			// Acts as a one-way flag: only the value 1 is stored, and only when it differs from
			// the stored one. Setting 0, or setting 1 a second time, returns without a server
			// request.
			if (value != 1 || value == this._tutorialStepManagerData.QuestMenuLooked)
			{
				return;
			}
			// Stores the value locally first and then sends it to the server. The response is
			// ignored, and the subscription is tied to the object's lifetime.
			this._tutorialStepManagerData.QuestMenuLooked = value;
			(from response in GameSparksManager.SendRequest("TutorialStepManager", "SetQuestMenuLooked", new object[]
			{
				"questMenuLooked",
				value
			})
			select response).Subscribe(delegate(string response)
			{
			}).AddTo(this._disposables);
		}
		get
		{
			return this._tutorialStepManagerData.QuestMenuLooked;
		}
	}

	public void ShowMessageOnFrontEnd(string messageLocKey)
	{
		// Appends a fixed position index, so "intro_hello" becomes "intro_hello@4" and splits into
		// key "intro_hello" and position 4. A key that already holds '@' yields more than two
		// parts, and an empty key yields an empty first part; both are rejected with an error.
		string text = messageLocKey + "@4";
		string[] array = text.Split(new char[]
		{
			'@'
		});
		if (array.Length != 2 || string.IsNullOrEmpty(array[0]) || string.IsNullOrEmpty(array[1]))
		{
			UnityEngine.Debug.LogError("Invalid Message Parameter: " + text);
			return;
		}
		string key = array[0];
		int positionIndex = int.Parse(array[1], CultureInfo.InvariantCulture.NumberFormat);
		// TriggerNext is false, so closing this popup does not advance the tutorial.
		var parameters = new TutorialMessagePopupController.Parameters
		{
			Message = LocalizationManager.Localize(key),
			TriggerNext = false,
			PositionIndex = positionIndex
		};
		// The sound path comes from design data, with a built-in default when the key is absent.
		string cachedValue = DesignDataManager.GetCachedValue<string>("TutorialPopupMessage.AudioBlockPath", "Audio/AudioBlocks/ded/damien/damien_laugh");
		AudioManager.PlaySFX(cachedValue, null, 1f);
		PopupStack.PushMenu("Popups/TutorialMessagePopup", parameters, true);
	}

	public void Dispose()
	{
		// Releases the lifetime subscriptions, then the current step's and the repeating message's
		// if they exist.
		this._disposables.Dispose();
		if (this._stepDisposable != null)
		{
			this._stepDisposable.Dispose();
		}
		if (this._messageQueueDisposable != null)
		{
			this._messageQueueDisposable.Dispose();
		}
	}

	/// <summary>
	/// Fires the step-complete event for the current step. If it has a next id, the method stops
	/// the repeating message, records the next step and runs it. On a final step, with an empty
	/// nextStepId, only the event fires and the pointer stays.
	/// </summary>
	private void ProceedOneStep()
	{
		string currentStep = this._tutorialStepManagerData.CurrentStep;
		TutorialStepData value = this.TutorialStepDataTable.GetValue(currentStep);
		string nextStepId = value.nextStepId;
		if (value.IsAlive())
		{
			Functional.SafeEvaluate<TutorialStepData>(this._onStepComplete, value);
		}
		if (!string.IsNullOrEmpty(nextStepId))
		{
			if (this._messageQueueDisposable != null)
			{
				this._messageQueueDisposable.Dispose();
			}
			this.SetCurrentStep(nextStepId);
			this.ExecuteCurrentStep();
		}
	}

	[Inject]
	private void OnInject()
	{
		this.TimedLogger.Log("TutorialStepManager", "OnInject", null, null);
		this.InstanceProvider.Register<ITutorialStepManager>(this).AddTo(this._disposables);
		Observable.WhenAll(new IObservable<Unit>[]
		{
			this.SaveDataManager.WhenReady(),
			this.DesignDataManager.WhenReady(),
			this.FortressDataCache.WhenReady()
		}).Subscribe(delegate
		{
			string jSON = this.SaveDataManager.GetJSON("TutorialStepManagerData");
			// Deserializes the saved progress. The step id is then checked against the table
			// before it is used.
			this._tutorialStepManagerData = JsonConvert.DeserializeObject<TutorialStepManagerData>(jSON);
			string text = null;
			// A saved step missing from the table throws here, and the tutorial falls back to
			// step_newAccount with the local checkpoint reset. The else-if branch below then
			// adopts that checkpoint and reports it.
			try
			{
				text = this.TutorialStepDataTable.GetValue(this._tutorialStepManagerData.CurrentStep).id;
			}
			catch
			{
				text = "step_newAccount";
				PlayerPrefs.SetString("CurrentStep", text);
				PlayerPrefs.SetInt("IntroMatchPlayed", 0);
			}
			// Reached when the table entry has an empty id. With no local checkpoint, the tutorial
			// starts at the design-data first step. Otherwise it takes the checkpoint without
			// reporting it to the server.
			if (string.IsNullOrEmpty(text))
			{
				if (string.IsNullOrEmpty(PlayerPrefs.GetString("CurrentStep")))
				{
					PlayerPrefs.SetString("CurrentStep", "step_newAccount");
					PlayerPrefs.SetInt("IntroMatchPlayed", 0);
					this.SetCurrentStep(this.DesignDataManager.GetCachedValue<string>("Tutorial.FirstStepName", "step_newAccount"));
				}
				else
				{
					this._tutorialStepManagerData.CurrentStep = PlayerPrefs.GetString("CurrentStep");
				}
			}
			else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("CurrentStep")))
			{
				this._tutorialStepManagerData.CurrentStep = PlayerPrefs.GetString("CurrentStep");
				this.SetCurrentStep(this._tutorialStepManagerData.CurrentStep);
			}
			// A finished tutorial runs no step at all. Otherwise the restored step's commands run
			// now.
			this._tutorialIsDone = this.CurrentStepIsLast();
			if (!this._tutorialIsDone)
			{
				this.ExecuteCurrentStep();
			}
		}).AddTo(this._disposables);
		this.BattleMatchNetworking.ObserveMatchSync("StartBattle").Subscribe(delegate
		{
			// A new battle scope for each match. The match-ended subscription disposes that scope,
			// which stops every in-battle watcher added during the match.
			this._battleDisposables = new CompositeDisposable();
			this.InstanceProvider.RunUsing<IBattleGameState>(delegate(IBattleGameState battleGameState)
			{
				(from matchEnded in battleGameState.ObserveMatchEnded()
				select matchEnded).Subscribe(this._battleDisposables.Dispose).AddTo(this._disposables);
			});
		}).AddTo(this._disposables);
		// Console cheat that asks the server to restart the tutorial and restarts the client when
		// the server answers. The local CurrentStep key is overwritten right away, before the
		// answer arrives.
		this.SmartConsole.ObserveCommand("cheat.restartTutorial").Subscribe(delegate
		{
			(from _ in this.GameSparksManager.SendRequest("TutorialStepManager", "CheatRestartTutorial", new object[]
			{
			}).AsUnitObservable<string>()
			select _).Subscribe(delegate
			{
				UnityEngine.Debug.Log("Please wait for server to restart tutorial ...");
				this.ExceptionHandler.RestartClient("TutorialStepManager.cs: Restarting Intro Tutorial", false);
			}).AddTo(this._disposables);
			PlayerPrefs.SetString("CurrentStep", null);
		}).AddTo(this._disposables);
		this.SmartConsole.ObserveCommand("cheat.skipTutorial").Subscribe(delegate
		{
			// Picks the first table entry with no next step, in the table's enumeration order, and
			// makes it current, so CurrentStepIsLast is true after the restart.
			string currentStep = (from kvp in this.TutorialStepDataTable
			where string.IsNullOrEmpty(kvp.Value.nextStepId)
			select kvp).Select((KeyValuePair<string, TutorialStepData> kvp) => kvp.Value.id).FirstOrDefault<string>();
			this.SetCurrentStep(currentStep);
			this.QuestManager.MatchPlayed(true, true);
			PlayerPrefs.SetInt("AiMatchCount", 3);
			UnityEngine.Debug.Log("Tutorial skipped, restarting ...");
			this.ExceptionHandler.RestartClient("TutorialStepManager.cs: Skipping Tutorial", false);
		}).AddTo(this._disposables);
		this.SmartConsole.ObserveCommand("cheat.AiMatch").Subscribe(delegate
		{
			// An AI match needs a valid display name. The console is hidden in both cases.
			if (this.GameSparksManager.IsValidDisplayName)
			{
				this.PlayAiMatch();
			}
			else
			{
				UnityEngine.Debug.LogWarning("Enter valid name first");
			}
			this.SmartConsole.Visible = false;
		}).AddTo(this._disposables);
	}

    /// <summary>
    /// Prepares a non-tutorial single-player match and starts it at once through TryStartMatch.
    /// </summary>
    public void PlayAiMatch()
    {
        Command_PrepareAIMatch();
        Command_StartMatch(null);
    }

	/// <summary>
	/// Records the step but does not run it; callers follow with ExecuteCurrentStep where the
	/// step's commands must run. The id is normalized through the table, and an unknown or null id
	/// becomes step_newAccount with the local checkpoint reset.
	/// </summary>
	public void SetCurrentStep(string currentStep)
	{
		try
		{
			currentStep = this.TutorialStepDataTable.GetValue(currentStep).id;
		}
		catch
		{
			currentStep = "step_newAccount";
			PlayerPrefs.SetString("CurrentStep", currentStep);
			PlayerPrefs.SetInt("IntroMatchPlayed", 0);
		}
		this._tutorialStepManagerData.CurrentStep = currentStep;
		this._tutorialIsDone = this.CurrentStepIsLast();
		TutorialStepData value = this.TutorialStepDataTable.GetValue(currentStep);
		int currentStepValue = value.stepValue;
		string nextStepId = value.nextStepId;
		// Only checkpoint steps are written to PlayerPrefs. A restart therefore resumes at the
		// last checkpoint, which OnInject prefers over the saved step.
		if (value.isCheckPoint)
		{
			PlayerPrefs.SetString("CurrentStep", currentStep);
		}
		// Sends every step change to the server, including non-checkpoint steps. The response is
		// only logged, and only on success.
		this.GameSparksManager.SendRequest("TutorialStepManager", "SetCurrentStep", delegate(bool result, string response)
		{
			if (result)
			{
				UnityEngine.Debug.Log("TutorialStepManager_SetCurrentStep response: " + currentStep + " " + currentStepValue + " " + response);
			}
		}, new object[]
		{
			"currentStep",
			currentStep,
			"currentStepValue",
			currentStepValue
		});
	}

	/// <summary>
	/// Needs the concrete BattleGameState for the emote and camera toggles. Outside a battle it
	/// returns without doing anything.
	/// </summary>
	private void TurnOffToggleModes(bool turnOffEmote, bool turnOffCamera)
	{
		IBattleGameState battleGameState = this.BattleGameState;
		if (battleGameState == null)
        {
			return;
        }
		EmoteToggleUI emoteToggle = (battleGameState as BattleGameState).EmoteToggle;
		CoreCameraLook cameraToggle = (battleGameState as BattleGameState).CameraToggle;
		if (emoteToggle != null && turnOffEmote)
		{
			emoteToggle.Deactivate();
		}
		if (cameraToggle != null && turnOffCamera)
		{
			cameraToggle.Deactivate();
		}
	}

	/// <summary>
	/// Runs the current step's commands in order and then arms its trigger condition.
	/// </summary>
	private void ExecuteCurrentStep()
	{
		string currentStep = this._tutorialStepManagerData.CurrentStep;
		// Tearing down the previous step's subscriptions first keeps its arrow animation and
		// condition watcher from firing into the new step.
		if (this._stepDisposable != null)
		{
			this._stepDisposable.Dispose();
		}
		if (this._messageQueueDisposable != null)
		{
			this._messageQueueDisposable.Dispose();
		}
		this._stepDisposable = new CompositeDisposable();
		CompositeDisposable stepDisposable = this._stepDisposable;
		TutorialStepData value = this.TutorialStepDataTable.GetValue(currentStep);
		foreach (TutorialCommandData current in value.commands)
		{
			this.ExecuteCommand(current.commandType, current.commandParameter);
			UnityEngine.Debug.LogWarning("Command Type: " + current.commandType);
			// A command switched steps, for example GotoStep or PushNamePrompt, and that nested
			// call already ran the new step. Stopping here keeps the rest of the old step's
			// commands from running against the new step.
			if (stepDisposable != this._stepDisposable)
			{
				return;
			}
		}
		// A step without a condition stays until TriggerNext, a Delay command or a handler moves
		// it on. The condition watcher lives in the step scope, so leaving the step cancels it.
		if (value.nextCondition.HasValue)
		{
			TutorialTriggerCondition tutorialTriggerCondition = value.nextCondition.Value;
			this.TutorialConditions.ObserveTrigger(tutorialTriggerCondition).Subscribe(delegate
			{
				this.ProceedOneStep();
			}).AddTo(this._stepDisposable);
		}
	}

	/// <summary>
	/// A step counts as last when it has no next id or its stepValue is at least 2300. A step with
	/// value 2300 that still names a next step therefore still marks the tutorial done.
	/// </summary>
	private bool CurrentStepIsLast()
	{
		string currentStep = this._tutorialStepManagerData.CurrentStep;
		TutorialStepData value = this.TutorialStepDataTable.GetValue(currentStep);
		if (string.IsNullOrEmpty(currentStep))
		{
			return false;
		}
		string nextStepId = value.nextStepId;
		return string.IsNullOrEmpty(nextStepId) || value.stepValue >= 2300;
	}

	/// <summary>
	/// Resolves the local hero through the battle services. Outside a battle it logs an error and
	/// returns null, which the battle commands check for.
	/// </summary>
	private IHero GetLocalHero()
	{
		IBattleState battleState = this.InstanceProvider.Get<IBattleState>();
		IBattleGameState battleGameState = this.BattleGameState;
		if (battleState == null || battleGameState == null)
		{
			UnityEngine.Debug.LogError("BattleGameState and/or BattleState instance not found");
			return null;
		}
		return battleState.HeroForTeam(battleGameState.LocalTeam);
	}

	/// <summary>
	/// The opponent's core, resolved the same way as the local hero.
	/// </summary>
	private IGameUnit GetEnemyCore()
	{
		IBattleState battleState = this.InstanceProvider.Get<IBattleState>();
		IBattleGameState battleGameState = this.BattleGameState;
		if (battleState == null || battleGameState == null)
		{
			UnityEngine.Debug.LogError("BattleGameState and/or BattleState instance not found");
			return null;
		}
		return battleState.CoreForTeam(battleGameState.OpponentTeam);
	}

	/// <summary>
	/// Looks the handler up by command type and passes it the step's parameter string.
	/// </summary>
	private void ExecuteCommand(TutorialCommandType commandType, string commandParameter)
	{
		string currentStep = this._tutorialStepManagerData.CurrentStep;
		TutorialStepData value = this.TutorialStepDataTable.GetValue(currentStep);
		string id = value.id;
		this._commandMethods.GetValue(commandType)(commandParameter);
	}

	private void Command_ShowMessage(string parameter)
	{
		this.ShowMessage(parameter, true);
	}

	private void Command_ShowRepeatingMessage(string parameter)
	{
		// The message is queued immediately and then every 30 s until the handle is disposed on a
		// step change or by Dispose.
		if (this._messageQueueDisposable != null)
		{
			this._messageQueueDisposable.Dispose();
		}
		// A tick with no IMessageQueue registered is skipped, not retried; the next tick 30 s
		// later tries again.
		this._messageQueueDisposable = Observable.Timer(TimeSpan.FromSeconds(0.0), TimeSpan.FromSeconds(30.0)).Subscribe(delegate
		{
			IMessageQueue messageQueue = this.InstanceProvider.Get<IMessageQueue>();
			if (messageQueue == null)
			{
				UnityEngine.Debug.LogWarning("MessageQueue is null");
				return;
			}
			messageQueue.AddMessage(this.LocalizationManager.Localize(parameter), null, null);
		});
	}

	private void Command_ShowObjective(string parameter)
	{
		this.ShowStaticMessage(parameter);
	}

	/// <summary>
	/// Outside a battle the tip is shown with progressIntro set; inside one it is not.
	/// </summary>
	public void Command_ShowIntroTips(string parameter)
	{
		this.ShowIntroTips(parameter, 4f, false, !_isInBattle);
	}


	/// <summary>
	/// Only "decks" (screen 3) and "fight" (screen 2) are handled; any other value does nothing.
	/// </summary>
	private void Command_GotoPage(string parameter)
	{
		IFrontEndGameState frontEndGameState = this.InstanceProvider.Get<IFrontEndGameState>();
		if (frontEndGameState == null)
		{
			UnityEngine.Debug.LogWarning("FrontEndGameState is null");
			return;
		}
		if (parameter == "decks")
		{
			frontEndGameState.ForceGoToScreen(3);
			return;
		}
		if (parameter == "fight")
		{
			frontEndGameState.ForceGoToScreen(2);
		}
	}


	/// <summary>
	/// The group must already have been requested through ObserveEnableUI, or this logs an error.
	/// Groups are also forgotten when a match is prepared.
	/// </summary>
	private void Command_ShowUIGroup(string groupName)
	{
		if (!this._uiEnablers.ContainsKey(groupName))
		{
			UnityEngine.Debug.LogError("Unknown UI Group Name: " + groupName);
			return;
		}
		this._uiEnablers[groupName].OnNext(true);
	}

	private void Command_HideUIGroup(string groupName)
	{
		if (!this._uiEnablers.ContainsKey(groupName))
		{
			UnityEngine.Debug.LogError("Unknown UI Group Name: " + groupName);
			return;
		}
		this._uiEnablers[groupName].OnNext(false);
	}

	/// <summary>
	/// The parameter has the form "x_y_angle". For example, "-430_160_90" puts the arrow at
	/// anchored (-430, 160 - 1020 = -860), rotated 90 degrees about z.
	/// </summary>
	private void Command_ShowArrow(string coordinates)
	{
		string[] array = coordinates.Split(new char[]
		{
			'_'
		});
		if (array.Length != 3 || string.IsNullOrEmpty(array[0]) || string.IsNullOrEmpty(array[1]))
		{
			UnityEngine.Debug.LogError("Arrow coordinates invalid");
			return;
		}
		float x = float.Parse(array[0], CultureInfo.InvariantCulture.NumberFormat);
		float y = float.Parse(array[1], CultureInfo.InvariantCulture.NumberFormat);
		float eulerAngle = float.Parse(array[2], CultureInfo.InvariantCulture.NumberFormat);

		if (this._tutorialArrow.IsNull())
		{
			// Found under HUDCanvas on first use and cached; the lookup needs that hierarchy to be
			// in the scene.
			this._tutorialArrow = GameObject.Find("HUDCanvas").transform.Find("TutorialArrow").gameObject;
		}
		RectTransform rectTransform = this._tutorialArrow.GetRectTransform();
		Vector3 eulerAngles = rectTransform.rotation.eulerAngles;
		eulerAngles.z = eulerAngle;
		rectTransform.rotation = Quaternion.Euler(eulerAngles);
		rectTransform.anchoredPosition = new Vector2(x, y - 1020f);
		this._tutorialArrow.SetActive(true);
		if (rectTransform.IsAlive())
		{
			// Pop-in effect: the scale starts at 0.8 and then follows the BackEaseOut stream. It
			// is tied to the step scope, so a step change stops the animation.
			rectTransform.SetLocalScale(0.8f);
			(from t in Easing.ObservableEase(Easing.Function.BackEaseOut, 0.3f, 0.8f, 1f)
			select t).Subscribe(delegate(float t)
			{
				if (rectTransform.IsAlive())
				{
					rectTransform.SetLocalScale(t);
				}
			}).AddTo(this._stepDisposable);
		}
	}

	/// <summary>
	/// Does nothing if the arrow was never found or has been destroyed.
	/// </summary>
	private void Command_HideArrow(string parameter)
	{
		if (this._tutorialArrow.IsNull() || !this._tutorialArrow.IsAlive())
		{
			return;
		}
		this._tutorialArrow.SetActive(false);
	}

	private void Command_StartMatchWithoutTimer(string parameter)
	{
		UnityEngine.Debug.LogError("TODO");
	}

	/// <summary>
	/// Only prepares the scripted tutorial match. It starts later through a StartMatch command or
	/// TryStartMatch. Resets the AI match counter and drops every UI group subject.
	/// </summary>
	private void Command_PrepareMatch1(string parameter)
	{
		PlayerPrefs.SetInt("AiMatchCount", 0);
		this._isInBattle = true;
		this._uiEnablers.Clear();
		var battleMatchParameters = new BattleMatchParameters
		{
			SinglePlayer = true,
			UseMatchTimer = true,
			SpawnEnemyHero = true,
			SpawnCapturePoint = true,
			ShuffleDecks = true,
			ShowIntroNotifications = false,
			IsTutorial = true
		};
		this._preparedBattleMatch = this.CreatePreparedBattleMatch(battleMatchParameters);
	}

	/// <summary>
	/// The regular AI match: intro notifications on, no tutorial flag and an empty enemy loadout.
	/// It leaves _isInBattle untouched.
	/// </summary>
	private void Command_PrepareAIMatch()
	{
		this._uiEnablers.Clear();
		UnityEngine.Debug.LogWarning("Command_PrepareAIMatch has been called");
		var battleMatchParameters = new BattleMatchParameters
		{
			SinglePlayer = true,
			UseMatchTimer = true,
			SpawnEnemyHero = true,
			SpawnCapturePoint = true,
			ShuffleDecks = true,
			ShowIntroNotifications = true,
			EnemyLoadoutId = string.Empty,
			IsTutorial = false,
		};
		this._preparedBattleMatch = this.CreatePreparedBattleMatch(battleMatchParameters);
	}

	private void Command_StartMatch(string parameter)
	{
		this.TryStartMatch();
	}

	private IObservable<Unit> CreatePreparedBattleMatch(BattleMatchParameters parameters)
	{
		// Both stacks are cleared when the match is prepared, not when it starts.
		this.MenuStack.Clear();
		this.PopupStack.Clear();
		if (parameters.SinglePlayer)
		{
			UnityEngine.Debug.LogWarning("creating singleplayer in PreparedBattleMatch()");
		}
		return Observable.Just(delegate
		{
			this.MenuStack.PushMenu("Menus/BattleIntroMenu", new BattleIntroController.Parameters
			{
				BattleMatchParameters = parameters
			}, true);
		});
	}

	/// <summary>
	/// Advances only if the step has not changed during the wait, so a step change cancels the
	/// pending advance. It runs as a coroutine on this component, so it stops if the component's
	/// object is disabled or destroyed.
	/// </summary>
	private IEnumerator TriggerDelay(float duration, string currentStep)
	{
		yield return new WaitForSeconds(duration);
		if (currentStep == this.CurrentStep)
		{
			this.TriggerNext();
			yield return null;
		}
		yield break;
	}

	private void Command_Delay(string parameter)
	{
		// The delay is in seconds, parsed with the invariant culture, so "2.5" means two and a
		// half seconds.
		float duration = float.Parse(parameter, CultureInfo.InvariantCulture.NumberFormat);
		this.StartCoroutine(this.TriggerDelay(duration, this.CurrentStep));
	}

	private void Command_HighlightGates(string parameter)
	{
		IBattleState battleState = this.InstanceProvider.Get<IBattleState>();
		IBattleGameState battleGameState = this.BattleGameState;
		if (battleState == null || battleGameState == null)
		{
			UnityEngine.Debug.LogError("BattleGameState and/or BattleState instance not found");
			return;
		}
		IEnumerable<MapSide.ServerSide> serverSides = new MapSide.ServerSide[]
		{
			MapSide.ServerSide.Left,
			MapSide.ServerSide.Right
		};
		// Both opponent gates, left and right. HighlightUnits skips any gate that is not alive.
		IEnumerable<IGameUnit> units = from side in serverSides
		select battleState.GateForTeam(battleGameState.OpponentTeam, side);
		this.HighlightUnits(units);
	}

	private void Command_HighlightCore(string parameter)
	{
		// Cleared before the battle checks, so the core nudge is cancelled even when the battle
		// state cannot be found.
		this._needsNudge = false;
		IBattleState battleState = this.InstanceProvider.Get<IBattleState>();
		IBattleGameState battleGameState = this.BattleGameState;
		if (battleState == null || battleGameState == null)
		{
			UnityEngine.Debug.LogError("BattleGameState and/or BattleState instance not found");
			return;
		}
		IGameUnit gameUnit = battleState.CoreForTeam(battleGameState.OpponentTeam);
		IEnumerable<IGameUnit> units = gameUnit.YieldSingle<IGameUnit>();
		this.HighlightUnits(units);
	}

	private void Command_OnHeroDeath(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		// Listens for the first health change that leaves the hero dead, then acts 1 s later. With
		// the maximum at 2: the first death counts 1, shows the tip and re-arms; the second death
		// counts 2 and applies the deathless status.
		IGameUnit gameUnit = ((Component)localHero).GetComponent<IGameUnit>();
		(from changeMessage in gameUnit.GetHealthChangedObservable()
		where changeMessage.GameUnit.IsDead
		select changeMessage).Take(1).Delay(TimeSpan.FromSeconds(1.0)).Subscribe(delegate(GameUnitHealthChangedMessage _)
		{
			_heroDeathCnt++;
			if (_heroDeathCnt >= _maxHeroDeath)
            {
				Command_StopHurtingHero(null);
			}
            else
            {
				// The re-armed handler gets a null parameter. The tip shows only on the first
				// death, which still has the original parameter.
				Command_OnHeroDeath(null);
			}
			if (_heroDeathCnt == 1)
            {
				ShowIntroTips(parameter, 8f, false);
			}
		}).AddTo(this._battleDisposables);
	}

	private void Command_OnHeroCrossCenter(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		(from _ in this.UpdateManager.WhenAsObservable(delegate
		{
			Vector3 position = localHero.GetPosition();
			return position.x > -6.5f && position.x < 6.5f && position.z > -6.5f && position.z < 6.5f;
		})
		select _).Subscribe(delegate
		{
			this.ShowIntroTips(parameter, 6f, true);
			this.ResetCapturePointObserver(parameter);
		}).AddTo(this._battleDisposables);
	}

	private void ResetCapturePointObserver(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		(from _ in this.UpdateManager.WhenAsObservable(delegate
		{
			Vector3 position = localHero.GetPosition();
			return position.x <= -6.5f || position.x >= 6.5f || position.z <= -6.5f || position.z >= 6.5f;
		})
		select _).Subscribe(delegate
		{
			this.Command_OnHeroCrossCenter(parameter);
		}).AddTo(this._battleDisposables);
	}

	private void Command_HeroMovementCountdown(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		IMover mover = localHero.GetMover();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		// After 14 s without movement, DelayShowMessage freezes the match timer and shows the
		// hint. The first move sets _moved first, which cancels that hint.
		double delayDuration = 14.0;
		this.DelayShowMessage(parameter, delayDuration, TutorialStepManager.PlayerInputType.Movement);
		(from _ in mover.ObserveMove()
		select _).Subscribe(delegate
		{
			this._moved = true;
			// Thawing on the move also re-enables deck use for the hero, which Command_ThawTimer
			// does after resuming the timer.
			this.Command_ThawTimer(null);
		}).AddTo(this._battleDisposables);	
	}

	private void Command_OnHeroCrossGate(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		IBattleState battleState = this.InstanceProvider.Get<IBattleState>();
		double playerInputWaitDuration = 20.0;
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		(from _ in this.UpdateManager.WhenAsObservable(delegate
		{
			Vector3 position = localHero.GetPosition();
			return !battleState.IsBehindEnemyGateLine(Team.TeamB, position);
		})
		select _).Subscribe(delegate
		{
			this.DelayShowMessage(parameter, playerInputWaitDuration, TutorialStepManager.PlayerInputType.Ability);
		}).AddTo(this._battleDisposables);
		(from abilityId in localHero.OnUseAbility()
		where this.FortressDataCache.GetTable<AbilityDataTable>().GetValue(abilityId).abilityType != AbilityType.Basic
		select abilityId).Subscribe(delegate
		{
			this._usedAbility = true;
		}).AddTo(this._battleDisposables);
	}

	private void Command_SuggestCoreTarget(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		IBattleState battleState = this.InstanceProvider.Get<IBattleState>();
		// The nudge fires after 90 s unless the hero first gets past the gate line for Team.TeamB,
		// or HighlightCore runs.
		double playerInputWaitDuration = 90;
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		DelayShowMessage(parameter, playerInputWaitDuration, PlayerInputType.Nudge);
		(from _ in this.UpdateManager.WhenAsObservable(delegate
		{
			Vector3 position = localHero.GetPosition();
			return !battleState.IsBehindEnemyGateLine(Team.TeamB, position);
		})
		select _).Subscribe(delegate
		{
			_needsNudge = false;
		}).AddTo(this._battleDisposables);
	}

	private void DelayShowMessage(string parameter, double delayDuration, TutorialStepManager.PlayerInputType playerInputType)
	{
		// A one-shot timer in the battle scope, so an ended match cancels hints still pending.
		Observable.Delay<Unit>(Observable.ReturnUnit(), TimeSpan.FromSeconds(delayDuration)).Subscribe(delegate(Unit _)
		{
			switch (playerInputType)
			{
			case TutorialStepManager.PlayerInputType.Ability:
				if (!this._usedAbility)
				{
					// Set before acting, so this hint shows at most once. The arrow points at a
					// fixed spot and is hidden once a card has been tried.
					this._usedAbility = true;
					this.Command_ShowArrow("-430_160_90");
					this.ShowIntroTips(parameter, 8f, false, false);
					this.TutorialConditions.ObserveTrigger(TutorialTriggerCondition.CardTried).Subscribe(delegate
					{
						this.Command_HideArrow(null);
					}).AddTo(this._battleDisposables);
				}
				break;
			case TutorialStepManager.PlayerInputType.Movement:
				if (!this._moved)
				{
					// Stops the match clock while the movement hint is shown. The first later move
					// thaws it through Command_HeroMovementCountdown's subscription.
					this.Command_FreezeTimer(null);
					this._moved = true;
					this.ShowIntroTips(parameter, 8f, false);
				}
				break;
			case TutorialStepManager.PlayerInputType.Nudge:
				if (_needsNudge)
				{
					this._needsNudge = false;
					// Jumps straight to the camera-redirect step instead of advancing along
					// nextStepId.
					this.SetCurrentStep("step_redirectCameraToCore");
					this.ExecuteCurrentStep();
				}
				break;
			}
		}).AddTo(this._battleDisposables);
	}

	private void Command_OnMatchDrewOrLost(string parameter)
	{
		IBattleGameState battleGameState = this.BattleGameState;
		if (battleGameState == null)
		{
			UnityEngine.Debug.LogError("BattleGameState instance not found");
			return;
		}
		// Kept in the lifetime scope, not the step scope, so the result is still caught after
		// later step changes. The parameter names the step to jump to.
		battleGameState.ObserveMatchDrewOrLost().Subscribe(delegate
		{
			this.Command_HideArrow(null);
			this.PopupStack.Clear();
			this.HideStaticMessage();
			this.SetCurrentStep(parameter);
			this.ExecuteCurrentStep();
			// Shown after the jump and after the popup stack was cleared, so it is not cleared
			// with the earlier popups. TriggerNext is false, so closing it does not advance the
			// new step.
			this.ShowMessage("intro_match_drawnOrLost", false);
			this._isInBattle = false;
		}).AddTo(this._disposables);
	}

	private void Command_OnMatchWon(string parameter)
	{
		IBattleGameState battleGameState = this.BattleGameState;
		if (battleGameState == null)
		{
			UnityEngine.Debug.LogError("BattleGameState instance not found");
			return;
		}
		// Mirrors the drawn-or-lost handler for a win, ending with a win popup.
		battleGameState.ObserveMatchWon().Subscribe(delegate
		{
			this.Command_HideArrow(null);
			this.PopupStack.Clear();
			this.HideStaticMessage();
			this.SetCurrentStep(parameter);
			this.ExecuteCurrentStep();
			this.ShowMessage("intro_match_won", false);
			this._isInBattle = false;
		}).AddTo(this._disposables);
	}

	private void Command_OnMatchEnded(string parameter)
	{
		IBattleGameState battleGameState = this.BattleGameState;
		if (battleGameState == null)
		{
			UnityEngine.Debug.LogError("BattleGameState instance not found");
			return;
		}
		// Jumps to the parameter's step when the match ends, whatever the result.
		battleGameState.ObserveMatchEnded().Subscribe(delegate
		{
			this.SetCurrentStep(parameter);
			this.ExecuteCurrentStep();
		}).AddTo(this._disposables);
	}

	private void Command_GotoStep(string parameter)
	{
		this.SetCurrentStep(parameter);
		this.ExecuteCurrentStep();
	}

	private void Command_StopHurtingHero(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		// The "deathless" status keeps the hero alive; it is applied automatically after the
		// second death.
		var parameters = new StatusConditionParameters("status_tutorial_deathless", Vector3.zero);
		IGameUnit component = ((Component)localHero).GetComponent<IGameUnit>();
		component.ApplyStatusCondition(parameters);
	}

	private void Command_StopHurtingEnemyCore(string parameter)
	{
		IGameUnit enemyCore = this.GetEnemyCore();
		if (enemyCore.IsNull())
		{
			UnityEngine.Debug.LogError("Enemy Core is null");
			return;
		}
		// ResumeHurtingEnemyCore removes this same named status again.
		var parameters = new StatusConditionParameters("status_tutorial_damageless", Vector3.zero);
		enemyCore.ApplyStatusCondition(parameters);
	}

	private void Command_ResumeHurtingEnemyCore(string parameter)
	{
		IGameUnit enemyCore = this.GetEnemyCore();
		if (enemyCore.IsNull())
		{
			UnityEngine.Debug.LogError("Enemy Core is null");
			return;
		}
		var parameters = new StatusConditionParameters("status_tutorial_damageless", Vector3.zero);
		enemyCore.RemoveStatusCondition(parameters);
	}

	/// <summary>
	/// Has the same effect as Command_DisableSelectButtons. EnableSelectButtons undoes both.
	/// </summary>
	private void Command_DisablePageChangeUI(string parameter)
	{
		IFrontEndGameState frontEndGameState = this.InstanceProvider.Get<IFrontEndGameState>();
		frontEndGameState.DisableHorizontalSnapButtons();
	}

	private void Command_FreezeTimer(string parameter)
	{
		IMatchTimer matchTimer = this.InstanceProvider.Get<IMatchTimer>();
		matchTimer.FreezeTimer();
		IHero localHero = this.GetLocalHero();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
    }

	/// <summary>
	/// Besides resuming the clock, this re-enables deck use for the local hero when one exists.
	/// </summary>
	private void Command_ThawTimer(string parameter)
	{
		IMatchTimer matchTimer = this.InstanceProvider.Get<IMatchTimer>();
		matchTimer.ThawTimer();
		IHero localHero = this.GetLocalHero();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		localHero.AllowUseDeck = true;
	}

	private void Command_EmptyEnergyBar(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		IEnergyTracker energyTracker = localHero.GetEnergyTracker();
		// Regeneration is frozen before the bar is emptied, so the bar stays empty until
		// FillEnergyBar.
		energyTracker.FreezeEnergy();
		energyTracker.EmptyEnergy();
	}

	private void Command_FillEnergyBar(string parameter)
	{
		IHero localHero = this.GetLocalHero();
		if (localHero.IsNull())
		{
			UnityEngine.Debug.LogError("Hero is null");
			return;
		}
		IEnergyTracker energyTracker = localHero.GetEnergyTracker();
		// A SecondsPerPoint above 1000 is taken as a frozen tracker and thawed first. The
		// parameter is the fill speed, parsed with the invariant culture.
		if (energyTracker.SecondsPerPoint > 1000f)
		{
			energyTracker.ThawEnergy();
		}
		energyTracker.FillEnergyWithCustomSpeed(float.Parse(parameter, CultureInfo.InvariantCulture.NumberFormat));
	}

	/// <summary>
	/// Blocks both input and movement. ThawHero undoes both.
	/// </summary>
	private void Command_FreezeHero(string parameter)
	{
		GetLocalHero().InputFreeze = true;
		GetLocalHero().GetMover().AllowMovement = false;
    }

	private void Command_ThawHero(string parameter)
	{
		GetLocalHero().InputFreeze = false;
		GetLocalHero().GetMover().AllowMovement = true;
	}

	private void Command_DisableSelectButtons(string parameter)
	{
		IFrontEndGameState frontEndGameState = this.InstanceProvider.Get<IFrontEndGameState>();
		frontEndGameState.DisableHorizontalSnapButtons();
	}

	public void EnableSelectButtons()
    {
		IFrontEndGameState frontEndGameState = this.InstanceProvider.Get<IFrontEndGameState>();
		frontEndGameState.EnableHorizontalSnapButtons();
	}

	private void Command_DisableCameraButton(string parameter)
	{
		// Requires the concrete BattleGameState for its camera toggle.
		IBattleGameState battleGameState = this.BattleGameState;
		(battleGameState as BattleGameState).CameraToggle.Enabled = false;
	}

	private void Command_EnableCameraButton(string parameter)
	{
		IBattleGameState battleGameState = this.BattleGameState;
		(battleGameState as BattleGameState).CameraToggle.Enabled = true;
	}

	private void Command_PushNamePrompt(string parameter)
	{
		// Without a valid display name, the name menu is pushed and the step waits. With one, the
		// step advances immediately.
		if (!this.GameSparksManager.IsValidDisplayName)
		{
			this.FrontEndMessageManager.PushNameMenu();
			return;
		}
		this.ProceedOneStep();
	}

	/// <summary>
	/// Matches by substring: "core", then "gate", then "hero" decides the target type, and "enemy"
	/// is checked before "local". So "enemy_core" follows the opponent's core. Gates always use the
	/// left side, and a parameter matching none of these does nothing.
	/// </summary>
	private void Command_DirectCameraTo(string parameter)
	{
		IBattleGameState battleGameState = this.BattleGameState;
		IBattleState battleState = this.InstanceProvider.Get<IBattleState>();
		if (parameter.Contains("core"))
		{
			if (parameter.Contains("enemy"))
			{
				IGameUnit core = battleState.CoreForTeam(battleGameState.OpponentTeam);
				battleGameState.ForceCameraToFollow(core);
			}
			else if (parameter.Contains("local"))
			{
				IGameUnit core2 = battleState.CoreForTeam(battleGameState.LocalTeam);
				battleGameState.ForceCameraToFollow(core2);
			}
		}
		else if (parameter.Contains("gate"))
		{
			if (parameter.Contains("enemy"))
			{
				IGameUnit gate = battleState.GateForTeam(battleGameState.OpponentTeam, MapSide.ServerSide.Left);
				battleGameState.ForceCameraToFollow(gate);
			}
			else if (parameter.Contains("local"))
			{
				IGameUnit gate2 = battleState.GateForTeam(battleGameState.LocalTeam, MapSide.ServerSide.Left);
				battleGameState.ForceCameraToFollow(gate2);
			}
		}
		else if (parameter.Contains("hero"))
		{
			if (parameter.Contains("enemy"))
			{
				ITransform hero = battleState.HeroForTeam(battleGameState.OpponentTeam);
				battleGameState.ForceCameraToFollow(hero);
			}
			else if (parameter.Contains("local"))
			{
				ITransform hero2 = battleState.HeroForTeam(battleGameState.LocalTeam);
				battleGameState.ForceCameraToFollow(hero2);
			}
		}
	}

	/// <summary>
	/// Finds the scene's tooltip object on first use and cuts the current tip short.
	/// </summary>
	public void CloseIntroTip()
	{
		if (this._introTipMessage.IsNull())
		{
			this._introTipMessage = GameObject.Find("TooltipMessage").gameObject;
		}
		var introTipController = this._introTipMessage.GetComponent<IntroTipMessageController>();
		introTipController.InterruptTipOut();
	}

	/// <summary>
	/// Activates the tooltip object and passes the localized text, display time, priority and
	/// progress flag on to its controller, then plays the open sound.
	/// </summary>
	private void ShowIntroTips(string parameter, float waitDuration = 4f, bool isLowPriority = false, bool progressIntro = false)
	{
		if (this._introTipMessage.IsNull())
		{
			this._introTipMessage = GameObject.Find("TooltipMessage").gameObject;
		}
		this._introTipMessage.SetActive(true);
		var introTipController = this._introTipMessage.GetComponent<IntroTipMessageController>();
		introTipController.TipIn(LocalizationManager.Localize(parameter), waitDuration, isLowPriority, progressIntro);
		string cachedValue = DesignDataManager.GetCachedValue<string>("GeneralTooltip.Open.AudioBlockPath", "Audio/AudioBlocks/ded/damien/damien_laugh");
		AudioManager.PlaySFX(cachedValue, null, 1f);
	}

	/// <summary>
	/// Always uses position 0. With triggerNext true, the popup controller gets TriggerNext set,
	/// which Command_ShowMessage relies on to advance the step.
	/// </summary>
	private void ShowMessage(string parameter, bool triggerNext)
	{
		var parameters = new TutorialMessagePopupController.Parameters
		{
			Message = LocalizationManager.Localize(parameter),
			TriggerNext = triggerNext,
			PositionIndex = 0
		};
		string cachedValue = DesignDataManager.GetCachedValue<string>("TutorialPopupMessage.AudioBlockPath", "Audio/AudioBlocks/ded/damien/damien_laugh");
		AudioManager.PlaySFX(cachedValue, null, 1f);
		this.PopupStack.PushMenu("Popups/NewTutorialMessagePopup", parameters, true);
	}

	/// <summary>
	/// Activates the HUD's static message, replaces its text and plays its sound. The message stays
	/// until HideStaticMessage toggles it off.
	/// </summary>
	private void ShowStaticMessage(string parameter)
	{
		if (this._staticMessage.IsNull())
		{
			this._staticMessage = GameObject.Find("HUDCanvas").transform.Find("StaticMessage").gameObject;
		}
		this._staticMessage.SetActive(true);
		var staticMessageController = this._staticMessage.GetComponent<StaticMessageController>();
		staticMessageController.ChangeText(LocalizationManager.Localize(parameter));
		string cachedValue = DesignDataManager.GetCachedValue<string>("TutorialStaticMessage.AudioBlockPath", "Audio/AudioBlocks/ded/damien/damien_laugh");
		AudioManager.PlaySFX(cachedValue, null, 1f);
	}

	private void HideStaticMessage()
	{
		// Looks the object up again when the cached one is missing or destroyed. The lookup
		// expects it under HUDCanvas.
		if (this._staticMessage.IsNull() || !this._staticMessage.IsAlive())
		{
			this._staticMessage = GameObject.Find("HUDCanvas").transform.Find("StaticMessage").gameObject;
		}
		var staticMessageController = this._staticMessage.GetComponent<StaticMessageController>();
		staticMessageController.ToggleOff();
	}

	private void HighlightUnits(IEnumerable<IGameUnit> units)
	{
		// Goes through object because an IGameUnit need not be a Component. Units that are not
		// Components, or are not alive, get no overlay.
		IEnumerable<Component> enumerable = from obj in (from unit in units select (object)unit)
			where obj.IsAlive() && obj is Component
			select (Component)obj;
		using (IEnumerator<Component> enumerator = enumerable.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Component current = enumerator.Current;
				IOverlayCreator component = current.GetComponent<IOverlayCreator>();
				IOverlayElement overlayElement = component.AddOverlay("Content/UI/Tutorial/TutorialIndicator");
				overlayElement.Show();
			}
		}
	}

	/// <summary>
	/// Calls to this method are removed at compile time unless the DEBUG_LOG symbol is defined.
	/// </summary>
	[Conditional("DEBUG_LOG")]
	private void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}

	/// <summary>
	/// Resolved on every access. Callers treat null as "no battle running".
	/// </summary>
	private IBattleGameState BattleGameState
	{
		get
		{
			return this.InstanceProvider.Get<IBattleGameState>();
		}
	}
}
