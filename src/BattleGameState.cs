using System;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// Root of the battle scene. It raises the loading stages the battle intro waits for, has
/// BattleState spawn the teams and the capture point, starts the match through the match-sync
/// stages "SceneLoaded", "StartBattle" and "StartCountdown", and ends it with the results menu.
/// </summary>
public class BattleGameState : MonoBehaviour, IBattleGameState
{
	private const string kBattleResultsMenu = "Menus/BattleResultsMenu";
	private const string kFrontEndScene = "FrontendGameStateScene";

	public ParticleSystem CameraSmoke;
	public CoreCameraLook CameraToggle;
	public EmoteToggleUI EmoteToggle;
	public BoxCollider2D[] CardUseBlockAreas;
	public BoxCollider2D[] HeroMoveBlockAreas;
	public HudHeroPanel LocalHudHeroPanel;
	public HudHeroPanel OpponentHudHeroPanel;
	public FollowCameraController MainFollowCameraController;
	[SerializeField] private HeroEnergyMeter _heroEnergyMeter;

	[Inject] private IInstanceProvider InstanceProvider;
	[Inject] private IBattleState BattleState;
	[Inject] private IBatchManager BatchManager;
	[Inject] private INetworking Networking;
	[Inject] private IBattleMatchNetworking BattleMatchNetworking;
	[Inject] private IBattleMatchParticipants BattleMatchParticipants;
	[Inject] private IBattleMatchRewards BattleMatchRewards;
	[Inject] private IBattleLogManager BattleLogManager;
	[Inject] private IBattleEventsManager BattleEventsManager;
	[Inject] private IConnectionStateObserver ConnectionStateObserver;
	[Inject] private IPendingMatchManager PendingMatchManager;
	[Inject] private IAuthentication Authentication;
	[Inject] private IFortressDataCache FortressDataCache;
	[Inject] private IUpdateManager UpdateManager;
	[Inject] private IGameSceneManager GameSceneManager;
	[Inject] private IMenuStack MenuStack;
	[Inject] private CurrentMatchParameters CurrentMatchParameters;
	[Inject] private StartBattleSignal StartBattleSignal;

	// The loading stages keep their value, so the intro still sees a stage that passed before it
	// subscribed.
	private readonly AsyncSubject<Unit> _sceneLoaded = new AsyncSubject<Unit>();
	private readonly AsyncSubject<Unit> _heroesExchanged = new AsyncSubject<Unit>();
	private readonly AsyncSubject<Unit> _battleLoaded = new AsyncSubject<Unit>();

	private event Action _onMatchEnded;
	private event Action _onMatchWon;
	private event Action _onMatchDrewOrLost;
	private event Action _onOpponentDisconnected;

	private CompositeDisposable _disposables = new CompositeDisposable();
	private Team? _localTeam;

	public Vector3? MostRecentlyDestroyedGatePosition { get; set; }
	public bool MatchWillEnd { get; set; }
	public bool MatchEnded { get; private set; }
	public BattleType BattleType { get; set; }

	public bool IsOngoingDraw {
		get { return CurrentResults().Result == BattleResultsMenuParams.MatchResult.Draw; }
	}

	/// <summary>
	/// Participant 0 plays TeamA, as in BattleState. A spectator watches from the side of the
	/// pending match's user.
	/// </summary>
	public Team LocalTeam {
		get {
			if (!_localTeam.HasValue) {
				var localId = CurrentMatchParameters.SpectatorMode ? PendingMatchManager.CurrentPendingMatch.Value.UserId : Authentication.UserId;
				_localTeam = BattleState.AuthorityIdForTeam(Team.TeamA) == localId ? Team.TeamA : Team.TeamB;
			}
			return _localTeam.Value;
		}
	}

	public Team OpponentTeam {
		get { return LocalTeam == Team.TeamA ? Team.TeamB : Team.TeamA; }
	}

	public HeroEnergyMeter GetHeroEnergyMeter() {
		return _heroEnergyMeter;
	}

	public void ForceCameraToFollow(ITransform tf) {
		MainFollowCameraController.FollowTarget = tf;
	}

	public BattleDeck BattleDeckForTeam(Team team) {
		return BattleMatchParticipants.GetBattleDeckForPlayerId(BattleState.AuthorityIdForTeam(team));
	}

	public string HeroIdForTeam(Team team) {
		return BattleDeckForTeam(team).SelectedHeroId.cardId;
	}

	public string FactionForTeam(Team team) {
		return FortressDataCache.GetTable<HeroDataTable>().GetValue(HeroIdForTeam(team)).factionId;
	}

	public IObservable<Unit> ObserveMatchEnded() {
		return Observable.FromEvent(e => _onMatchEnded += e, e => _onMatchEnded -= e);
	}

	public IObservable<Unit> ObserveMatchWon() {
		return Observable.FromEvent(e => _onMatchWon += e, e => _onMatchWon -= e);
	}

	public IObservable<Unit> ObserveMatchDrewOrLost() {
		return Observable.FromEvent(e => _onMatchDrewOrLost += e, e => _onMatchDrewOrLost -= e);
	}

	public IObservable<Unit> ObserveOpponentDisconnected() {
		return Observable.FromEvent(e => _onOpponentDisconnected += e, e => _onOpponentDisconnected -= e);
	}

	public IObservable<Unit> ObserveSceneLoaded() {
		return _sceneLoaded;
	}

	public IObservable<Unit> ObserveHeroesExchanged() {
		return _heroesExchanged;
	}

	public IObservable<Unit> ObserveBattleLoaded() {
		return _battleLoaded;
	}

	/// <summary>
	/// Only the first call ends the match. Without results they are read from the gates and cores
	/// still standing and from the connection state; the rewards are asked for here in both cases.
	/// </summary>
	public void EndMatch(BattleResultsMenuParams results = null) {
		if (MatchEnded) {
			return;
		}
		MatchEnded = true;
		MatchWillEnd = true;

		results = results ?? CurrentResults();
		BatchManager.StopBatchTransmission();
		ConnectionStateObserver.Stop();
		if (MostRecentlyDestroyedGatePosition.HasValue) {
			MainFollowCameraController.MoveTo(MostRecentlyDestroyedGatePosition.Value).Subscribe().AddTo(_disposables);
		}

		var won = results.Result == BattleResultsMenuParams.MatchResult.Win;
		Functional.SafeEvaluate(_onMatchEnded);
		Functional.SafeEvaluate(won ? _onMatchWon : _onMatchDrewOrLost);

		if (CurrentMatchParameters.SpectatorMode) {
			ExitToMainMenuFromSpectator();
			return;
		}

		// The first three matches after the tutorial are against the AI (FrontendMainPanel.FindBattle).
		if (CurrentMatchParameters.SinglePlayer && !CurrentMatchParameters.IsTutorial) {
			PlayerPrefs.SetInt("AiMatchCount", PlayerPrefs.GetInt("AiMatchCount") + 1);
		}
		BattleEventsManager.ReportAnyMatchEnded();
		if (won) {
			BattleEventsManager.ReportAnyMatchWon();
		}
		if (!CurrentMatchParameters.SinglePlayer) {
			BattleEventsManager.ReportAnyMultiplayerMatchEnded();
			if (won) {
				BattleEventsManager.ReportAnyMultiplayerMatchWon();
			}
		}

		results.battleRewards = results.battleRewards ?? BattleMatchRewards.GetBattleRewards(
			results.opponentDisconnected ? 1 : 0,
			results.localDisconnected ? 1 : 0,
			results.myCoreDestroyed ? 1 : 0,
			MathfExtensions.CountTrue(results.myLeftGateDestroyed, results.myRightGateDestroyed),
			results.opponentCoreDestroyed ? 1 : 0,
			MathfExtensions.CountTrue(results.opponentLeftGateDestroyed, results.opponentRightGateDestroyed),
			BattleType);
		MenuStack.PushMenu(kBattleResultsMenu, results);
	}

	public void ExitToMainMenuFromSpectator() {
		// The log replay may have left the game running fast.
		Time.timeScale = 1f;
		Networking.Leave();
		MenuStack.Clear();
		GameSceneManager.LoadScene(kFrontEndScene).Subscribe();
	}

	private BattleResultsMenuParams CurrentResults() {
		return new BattleResultsMenuParams {
			opponentDisconnected = ConnectionStateObserver.IsOpponentDisconnected,
			localDisconnected = ConnectionStateObserver.IsLocalDisconnected,
			myLeftGateDestroyed = IsDestroyed(BattleState.GateForTeam(LocalTeam, MapSide.ServerSide.Left)),
			myRightGateDestroyed = IsDestroyed(BattleState.GateForTeam(LocalTeam, MapSide.ServerSide.Right)),
			myCoreDestroyed = IsDestroyed(BattleState.CoreForTeam(LocalTeam)),
			opponentLeftGateDestroyed = IsDestroyed(BattleState.GateForTeam(OpponentTeam, MapSide.ServerSide.Left)),
			opponentRightGateDestroyed = IsDestroyed(BattleState.GateForTeam(OpponentTeam, MapSide.ServerSide.Right)),
			opponentCoreDestroyed = IsDestroyed(BattleState.CoreForTeam(OpponentTeam))
		};
	}

	private static bool IsDestroyed(IGameUnit unit) {
		// A structure leaves BattleState when it despawns, so a missing one counts as destroyed.
		return !unit.IsAlive() || unit.IsDead;
	}

	/// <summary>
	/// Listens for the answer before asking, since some answers come back during the call.
	/// </summary>
	private static IObservable<Unit> AskAndWait(Action ask, IObservable<Unit> answer) {
		return Observable.Create<Unit>(observer => {
			var subscription = answer.First().Subscribe(observer);
			ask();
			return subscription;
		});
	}

	/// <summary>
	/// Completes when the stage comes back from the match, at once in a single-player match, and on
	/// the main thread's next pass: a spectator's battle log answers during the ask, and the next
	/// stage must not be asked before that ask has returned.
	/// </summary>
	private IObservable<Unit> MatchSyncStage(string stage) {
		return AskAndWait(() => BattleMatchNetworking.MatchSync(stage), BattleMatchNetworking.ObserveMatchSync(stage)).ObserveOnMainThread();
	}

	private bool HeroesPresent() {
		return BattleState.HeroForTeam(LocalTeam) != null
			&& (!CurrentMatchParameters.SpawnEnemyHero || BattleState.HeroForTeam(OpponentTeam) != null);
	}

	private void OnHeroesExchanged() {
		MainFollowCameraController.FollowTarget = BattleState.HeroForTeam(LocalTeam);
		_heroesExchanged.OnNext(Unit.Default);
		_heroesExchanged.OnCompleted();
	}

	/// <summary>
	/// Every peer has spawned what it owns: the intro closes, the countdown starts and, in
	/// multiplayer, the connection is watched from here on.
	/// </summary>
	private void OnCountdownStarted() {
		_battleLoaded.OnNext(Unit.Default);
		_battleLoaded.OnCompleted();
		if (!MenuStack.CurrentMenu.IsNull() && MenuStack.CurrentMenu.GetComponent<BattleIntroController>() != null) {
			MenuStack.PopMenu();
		}
		StartBattleSignal.Fire();

		if (CurrentMatchParameters.SinglePlayer || CurrentMatchParameters.SpectatorMode) {
			return;
		}
		ConnectionStateObserver.ObserveConnectionStopped().First().Subscribe(_ => {
			if (ConnectionStateObserver.IsOpponentDisconnected) {
				Functional.SafeEvaluate(_onOpponentDisconnected);
			}
			EndMatch();
		}).AddTo(_disposables);
		ConnectionStateObserver.Start();
	}

	[Inject]
	private void OnInject() {
		InstanceProvider.Register<IBattleGameState>(this).AddTo(_disposables);
		InstanceProvider.Register<BattleGameState>(this).AddTo(_disposables);
		// Host and client draw ids from different ranges, so the entities each side spawns
		// during the battle never share an id.
		UniqueIdentifier.Mode = Networking.IsHost ? IdStorageMode.BattleHost : IdStorageMode.BattleClient;
	}

	private void Start() {
		MainFollowCameraController.SetYaw(BattleState.CameraYRotationForTeam(LocalTeam));
		_sceneLoaded.OnNext(Unit.Default);
		_sceneLoaded.OnCompleted();

		// A spectator first fetches the battle log, which the stages below are replayed from;
		// anyone else gets the log-ready event at once. The host spawns only once every peer has
		// loaded the scene.
		Observable.Concat(
			AskAndWait(BattleLogManager.GetLog, BattleLogManager.ObserveGetLog()),
			MatchSyncStage("SceneLoaded"),
			BattleState.InstantiateTeams(),
			UpdateManager.WhenAsObservable(HeroesPresent).Do(_ => OnHeroesExchanged()),
			BattleState.InstantiateCapturePoint(),
			MatchSyncStage("StartBattle"),
			MatchSyncStage("StartCountdown").Do(_ => OnCountdownStarted()))
			.Subscribe()
			.AddTo(_disposables);
	}

	private void OnDestroy() {
		_disposables.Dispose();
	}
}
