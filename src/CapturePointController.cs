/*
 * Runs a capture point that two heroes contest: on the instance with authority, a throttled check
 * moves an integer progress up by one while only TeamA's living hero stands inside the attached
 * Circle, and down by one while only TeamB's does, and reaching +12 or -12 captures the point for
 * that team. A capture grants the buff at the front of a shuffled deck, then timers return the
 * point to Neutral and later to NeutralCapturable. Each change is sent either as a
 * CapturePointNetworkData message on entity channel 3 (single player) or as an integer code to the
 * batch manager, and the receiving side replays it through the matching _Internal method. The
 * _Internal methods drive visuals, audio and the static buff flags read by other scripts. Nothing
 * moves until OnInitialized has run, and every change stops once the match ends and
 * _allowCapturePointActivity is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Circle))]
[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(EntityTeam))]
[RequireComponent(typeof(AbilityController))]
public class CapturePointController : MonoBehaviour
{
	/// <summary>
	/// Neutral is the idle state after a buff ends; NeutralCapturable is the only state in which
	/// OnUpdate moves progress.
	/// </summary>
	public enum CaptureType
	{
		TeamA,
		TeamB,
		Neutral,
		NeutralCapturable
	}
	/// <summary>
	/// None has no sprite in ShowMessage and no batch code in SetCaptureState, where it logs an
	/// error instead of recording.
	/// </summary>
	public enum BuffType
	{
		Speed,
		Energy,
		Reduction,
		None
	}

    public enum AudioType
    {
        TickUp,
        TickDown,
        BuffActivate,
        BuffDeactivate
    }

	/// <summary>
	/// The three timing fields below are replaced in OnInject by design-data values, so the
	/// inspector values matter only as serialized placeholders.
	/// </summary>
	[HeaderAttribute("Design Data")]
	[SerializeField]
	private float _initialDelay = 5f;
	[SerializeField]
	private float _buffDuration = 30f;
	[SerializeField]
	private float _respawnDelay = 30f;
	[SerializeField]
	private float _secondsPerCheck = 0.5f;
	/// <summary>
	/// Shuffled into _captureDataQueue on initialization; OnCapturable also searches it by buff to
	/// find the icon prefab, taking the first entry with a matching buff.
	/// </summary>
	[SerializeField]
	private CapturePointAbilityData[] _equippedDeck = new CapturePointAbilityData[]
	{
        new CapturePointAbilityData() 
        {
            BuffIconPrefab = new ResourceLink("Content/buffs/buff_temp_prefab"),
            Buff = BuffType.None
        }
	};
	/// <summary>
	/// Radius of the loop the move effects travel along in UpdateMoveEffects, not the capture area,
	/// which comes from the Circle component.
	/// </summary>
	[SerializeField]
	private float radius = 5f;
		
	/// <summary>
	/// Both neutral states map to Team.None, so UpdateVisuals treats neither as owned by the local
	/// or opposing team.
	/// </summary>
	private readonly Dictionary<CaptureType, Team> _captureTypeToTeam = new Dictionary<CaptureType, Team>()
	{
		{ CaptureType.TeamA, Team.TeamA },
		{ CaptureType.TeamB, Team.TeamB },
		{ CaptureType.Neutral, Team.None },
		{ CaptureType.NeutralCapturable, Team.None }
	};

	private CaptureType _currentState = CaptureType.Neutral;

	[SerializeField]
	private Sprite _speedSprite = null;
	[SerializeField]
	private Sprite _energySprite = null;
	[SerializeField]
	private Sprite _reductionSprite = null;

	[HeaderAttribute("Buff Data")]
	[SerializeField]
	private Transform _buffIconSpawnPoint = null;

	[HeaderAttribute("Effects")]
	[SerializeField]
	private MeshRenderer mainModel = null;
	/// <summary>
	/// Texture offsets applied to the main model's material to pick its neutral, local-team (blue)
	/// or opponent (orange) look.
	/// </summary>
	[SerializeField]
	private Vector2 neutralCoords = new Vector2();
	[SerializeField]
	private Vector2 blueCoords = new Vector2();
	[SerializeField]
	private Vector2 orangeCoords = new Vector2();
	[SerializeField]
	private MeshRenderer barModel = null;
	[SerializeField]
	private GameObject barObject = null;
	[SerializeField]
	private GameObject blueTakeOverPrefab = null;
	[SerializeField]
	private GameObject orangeTakeOverPrefab = null;
	[SerializeField]
	private GameObject blueEndOverPrefab = null;
	[SerializeField]
	private GameObject orangeEndOverPrefab = null;
	[SerializeField]
	private Material blueFill = null;
	[SerializeField]
	private Material orangeFill = null;
	/// <summary>
	/// Blue effects follow the local team and orange the opponent, whichever of TeamA or TeamB that
	/// is.
	/// </summary>
	[SerializeField]
	private GameObject[] blueMoveEffects = null;
	[SerializeField]
	private GameObject[] orangeMoveEffects = null;

    [HeaderAttribute("Audio")]
    [SerializeField]
    private ResourceLink _audioTickUp = null;
    [SerializeField]
    private ResourceLink _audioTickDown = null;
    [SerializeField]
    private ResourceLink _audioBuffActivate = null;
    [SerializeField]
    private ResourceLink _audioBuffDeactivate = null;
    /// <summary>
    /// Null until the first move-effects change, so the first call to EnableMoveEffectsForTeam is
    /// never skipped as a duplicate.
    /// </summary>
    private Team? _currentMoveEffectsTeam = null;
    /// <summary>
    /// Built lazily: only capture and capturable states have a sound, and Neutral has none.
    /// </summary>
    private Dictionary<CaptureType, AudioType> _captureAudio = null;
    private Dictionary<AudioType, string> _audioPaths = null;

	[Inject(Id = "FromComponent")]
	private IEntity Entity = null;

	[Inject(Id = "FromComponent")]
	private Circle Circle = null;
	
	[Inject(Id = "FromComponent")]
	private IAbilityController AbilityController = null;

	[Inject(Id = "FromComponent")]
	private EntityTeam EntityTeam = null;

	/// <summary>
	/// Set in OnInitialized and cleared when the match ends; every state-changing method checks it
	/// first, so late timers and messages do nothing after the match.
	/// </summary>
	private bool _allowCapturePointActivity = false;

	[Inject]
	private IAudioManager AudioManager = null;

	[Inject]
	private IBatchManager BatchManager = null;

	[Inject]
	private IBattleGameState BattleGameState = null;

	[Inject]
	private IBattleState BattleState = null;

	[Inject]
	private IDataTableManager DataTableManager = null;

	[Inject]
	private IFortressPoolManager FortressPoolManager = null;

	[Inject]
	private ILocalizationManager LocalizationManager = null;

	[Inject]
	private IMessageQueue MessageQueue = null;
	
	[Inject]
	private IResourceManager ResourceManager = null;

	[Inject]
	private IThrottledUpdateManager ThrottledUpdateManager = null;

	[Inject]
	private ITimerManager TimerManager = null;

	[Inject]
	private IUnityObjectManager UnityObjectManager = null;

	[Inject]
	private StartBattleSignal StartBattleSignal = null;

	[Inject]
	private INetworkSerializer NetworkSerializer = null;

	[Inject]
	private CurrentMatchParameters CurrentMatchParameters = null;

	[Inject]
	private IDesignDataManager DesignDataManager = null;

	[Inject]
	private ITeamUtility TeamUtility = null;

	[Inject]
	private IMatchTimer MatchTimer = null;

	[Inject]
	private IUpdateManager UpdateManager = null;

	/// <summary>
	/// The entry table is built here because a field initializer cannot reference instance methods;
	/// Neutral has no entry, so entering it runs no handler.
	/// </summary>
	public CapturePointController()
	{
		_enterCaptureState = new Dictionary<CaptureType, Action<BuffType>>()
		{
			{ CaptureType.TeamA, OnCapture },
			{ CaptureType.TeamB, OnCapture },
			{ CaptureType.NeutralCapturable, OnCapturable }
		};
	}

	/// <summary>
	/// Runs after injection and before OnInitialized, so it sets up what must exist before the
	/// entity starts: event hooks, audio paths, design timings and preloaded assets.
	/// </summary>
	[Inject]
	private void OnInject()
	{
		Entity.OnInitialized += OnInitialized;
		Entity.OnDespawn += Despawn;

        _audioPaths = new Dictionary<AudioType, string>()
	    {
		    { AudioType.TickUp, _audioTickUp.Path },
		    { AudioType.TickDown, _audioTickDown.Path },
		    { AudioType.BuffActivate, _audioBuffActivate.Path },
		    { AudioType.BuffDeactivate, _audioBuffDeactivate.Path }
	    };

		// Load design data
		_initialDelay = DesignDataManager.GetCachedValue<float>("CapturePoint.InitialDelay", 15f);
		_buffDuration = DesignDataManager.GetCachedValue<float>("CapturePoint.BuffDuration", 30f);
		_respawnDelay = DesignDataManager.GetCachedValue<float>("CapturePoint.RespawnDelay", 35f);

		// Preloads buff icons and takeover prefabs and pools the audio clips; the subscription is
		// kept until OnDestroy rather than until despawn, so the cache outlives a single spawn.
		_cacheDisposable = Observable
			.Merge(
				UnityObjectManager.Cache(_equippedDeck.Select(d => d.BuffIconPrefab.Path)),
				UnityObjectManager.Cache(new GameObject[] { blueTakeOverPrefab, orangeTakeOverPrefab, blueEndOverPrefab, orangeEndOverPrefab }),
				
				Observable.Merge(_audioPaths.Values.Select(value => FortressPoolManager.PoolAudioBlock(value))))
			.Subscribe();

		// The buff flags are static and shared by every instance, so they are reset here or a flag
		// from an earlier match would stay set.
		SpeedBuffOn_TeamA.Value = false;
		SpeedBuffOn_TeamB.Value = false;
		EnergyBuffOn_TeamA.Value = false;
		EnergyBuffOn_TeamB.Value = false;
		ReductionBuffOn_TeamA.Value = false;
		ReductionBuffOn_TeamB.Value = false;
	}

	private void OnInitialized(object parameters)
	{
		// Keeps the point at least 0.05 above ground height; e.g. a y of 0 becomes 0.05.
		if (this.transform.position.y < 0.05f)
		{
			this.transform.position = new Vector3 (this.transform.position.x, 0.05f, this.transform.position.z);
		}		
		BattleGameState castBattleState = (BattleGameState)BattleGameState;
		// When the follow camera looks toward +z, the icon spawn point is turned 180 degrees on x
		// and z so buff icons face the camera.
		if (castBattleState.MainFollowCameraController.Camera.transform.forward.z > 0.01f)
		{
			float x, y, z;
			x = _buffIconSpawnPoint.rotation.eulerAngles.x;
			y = _buffIconSpawnPoint.rotation.eulerAngles.y;
			z = _buffIconSpawnPoint.rotation.eulerAngles.z;
			_buffIconSpawnPoint.rotation = Quaternion.Euler (x + 180f, y, z + 180f);
		}

        // Publishes this instance through a static field so network data code can reach the
        // controller.
        CapturePointNetworkData.CPC = this;

		_disposables = new CompositeDisposable();
		_allowCapturePointActivity = true;

		BattleGameState.ObserveMatchEnded()
        	.Subscribe(_ => _allowCapturePointActivity = false)
        	.AddTo(_disposables);

		_progress = 0;
		_barFill = null;

		// Reading Renderer.material makes a per-renderer copy, so these disposables destroy those
		// copies when the entity despawns.
		_disposables.Add(Disposable.Create(() => UnityEngine.Object.Destroy(mainModel.material)));
		_disposables.Add(Disposable.Create(() => UnityEngine.Object.Destroy(barModel.material)));

		// Draws an empty bar and the neutral look; passing Neutral as the old state means no
		// end-of-ownership effect is spawned.
		UpdateProgressBar(0);
		UpdateVisuals(CaptureType.Neutral);

		this.transform.eulerAngles = this.transform.eulerAngles.WithY(BattleState.CameraYRotationForTeam(BattleGameState.LocalTeam));

		// Channel 3 is the same channel SendCapturePointMessage publishes on, so single-player
		// messages come back in through OnCapturePointNetwork.
		Entity.Subscribe(3, OnCapturePointNetwork);

		// The front of this queue is the buff currently offered; OnCapture moves it to the back
		// after each capture.
		_captureDataQueue = new LinkedList<CapturePointAbilityData>(_equippedDeck.Shuffle());
		_currentState = CaptureType.Neutral;

		// Registers with the batch manager on every instance, so instances without authority can
		// receive OnCapturePointBatch codes.
		StartBattleSignal.AsObservable
            .Subscribe(_ => 
                this.BatchManager.CPC = this)
            .AddTo(_disposables);

		// Only the authoritative instance runs the range checks and timers; the others only mirror
		// incoming messages and codes.
		if (!Entity.HasAuthority)
		{
			return;
		}

		// Passes the reciprocal of _secondsPerCheck, e.g. 2 for the default 0.5.
		ThrottledUpdateManager.UpdateAsObservable(1f / _secondsPerCheck)
			.Subscribe(_ => OnUpdate())
			.AddTo(_disposables);

		StartBattleSignal.AsObservable
			.Subscribe(_ => 
            {
                // After the battle starts, the point becomes capturable once match time passes
                // _initialDelay; SetCaptureState ignores repeats of the same state.
                UpdateManager.WhenAsObservable(() => MatchTimer.TimeElapsed > _initialDelay)
						.Subscribe(__ => SetCaptureState(CaptureType.NeutralCapturable))
						.AddTo(_disposables);
            })
			.AddTo(_disposables);
	}

	/// <summary>
	/// Tears down everything tied to this spawn, including timers and subscriptions, so pending
	/// buff timers do not fire after despawn.
	/// </summary>
	private void Despawn()
	{
		UnityObjectManager.Destroy(_buffIcon);

		_buffIcon = null;

		if (_disposables != null)
		{
			_disposables.Dispose();
		}
	}

    private void OnDestroy()
    {
        _cacheDisposable.Dispose();
    }

	/// <summary>
	/// One capture tick: progress moves by one only when exactly one team's hero is inside the
	/// circle.
	/// </summary>
	private void OnUpdate()
	{
		if (_allowCapturePointActivity == false)
		{
			return;
		}
		if (_currentState != CaptureType.NeutralCapturable)
		{
			return;
		}

		IHero heroA = BattleState.HeroForTeam(Team.TeamA);
		IHero heroB = BattleState.HeroForTeam(Team.TeamB);
		bool HeroA_IsInRange = IsHeroInRange (heroA);
		bool HeroB_IsInRange = IsHeroInRange (heroB);
        // Both heroes in range, or neither, counts as contested or empty: progress holds and the
        // move effects are turned off.
        if (HeroA_IsInRange == HeroB_IsInRange)
        {
			EnableMoveEffectsForTeam(Team.None);
            return;
        }
		if (HeroA_IsInRange == true)
		{
			SetProgress(_progress + 1);
		}		
		if (HeroB_IsInRange == true)
		{
			SetProgress(_progress - 1);
		}
	}

	/// <summary>
	/// A missing hero or one whose health component reports dead never counts as in range; a hero
	/// with no health component is tested by position alone.
	/// </summary>
	private bool IsHeroInRange (IHero hero)
	{
		if(hero == null) return false;
		IEntityHealth HealthComponent = ((MonoBehaviour)hero).GetComponent<IEntityHealth> ();
		if (HealthComponent != null && HealthComponent.IsDead) 
		{
			return false;
		}
		return Overlap.TestShapePoint(Circle, hero.GetPosition());
	}

	/// <summary>
	/// Authority-side progress change; it plays the tick sound, updates move effects, checks for
	/// capture, then sends the value to other instances.
	/// </summary>
	private void SetProgress(int progress)
	{
        if (_allowCapturePointActivity == false)
        {
            return;
        }
		// A growing magnitude plays TickUp and a shrinking one TickDown; e.g. -3 to -4 is TickUp,
		// while 1 to 0 is TickDown.
		if (Math.Abs(progress) == Math.Abs(_progress) + 1)
		{
			PlayAudio(AudioType.TickUp);
		}
		else if (Math.Abs(progress) == Math.Abs(_progress) - 1)
		{
			PlayAudio(AudioType.TickDown);
		}

        _progress = progress;

        if (_progress > 0)
        {
            EnableMoveEffectsForTeam(Team.TeamA);
        }
        else if (_progress < 0)
        {
            EnableMoveEffectsForTeam(Team.TeamB);
        }

        // Capture happens exactly at +12 or -12; OnUpdate stops moving progress once the state
        // leaves NeutralCapturable, so it stays there until reset.
        if (_progress == 12)
        {
			SetCaptureState(CaptureType.TeamA);
        }
        else if (_progress == -12)
        {
			SetCaptureState(CaptureType.TeamB);
        }

		// In single player the value goes out as a message and is applied when it comes back
		// through OnCapturePointNetwork.
		if(CurrentMatchParameters.SinglePlayer == true)
		{
				SendCapturePointMessage(
					new CapturePointNetworkData
					{
						MessageType = CapturePointNetworkData.EMessageType.SetProgress,
						Progress = _progress
					});
		}
		else
		{
			// Clamping keeps _progress + 13 in 1..25, the range OnCapturePointBatch decodes as
			// progress; 0 stays free to mean no update.
			if (_progress > 12) _progress = 12;
			if (_progress < -12) _progress = -12;
			BatchManager.RecordCaptureState(_progress + 13);
			// Because _progress already holds the new value, the tick checks inside
			// SetProgress_Internal see equal magnitudes and play nothing, so the tick sounds once.
			SetProgress_Internal(_progress);
		}
	}
	/// <summary>
	/// Publishes on channel 3, the channel OnInitialized subscribes to.
	/// </summary>
	private void SendCapturePointMessage (CapturePointNetworkData networkData)
	{
		Entity.Publish (3, networkData.ToBytes (NetworkSerializer));
	}
	/// <summary>
	/// Applies a progress value from any source and redraws the bar without checking for capture;
	/// capture state arrives separately.
	/// </summary>
	private void SetProgress_Internal(int progress)
	{
		if (_allowCapturePointActivity == false)
		{
			return;
		}
		if (Math.Abs(progress) == Math.Abs(_progress) + 1)
		{
			PlayAudio(AudioType.TickUp);
		}
		else if (Math.Abs(progress) == Math.Abs(_progress) - 1)
		{
			PlayAudio(AudioType.TickDown);
		}
		_progress = progress;
		
		UpdateProgressBar(progress);
	}
	/// <summary>
	/// Draws progress from the local player's view: for a TeamB player the sign is flipped, so the
	/// local team always fills blue toward positive.
	/// </summary>
	private void UpdateProgressBar(int value)
	{
        if (_allowCapturePointActivity == false)
        {
            return;
        }

		bool isReverseTeam = BattleGameState.LocalTeam == Team.TeamB;
		int newValue = isReverseTeam ? -value : value;

		if (newValue > 12)
		{
			newValue = 12;
		}
		else if (newValue < -12)
		{
			newValue = -12;
		}
        
		UpdateMoveEffects(newValue);

		// Maps -12..12 onto a texture offset of -0.5..0.5; e.g. a local-team value of 6 gives
		// 0.25.
		float offsetX = ((float)newValue / 12f) / 2f;
        // The material is swapped only when the sign changes; at 0 the last fill stays, with its
        // offset at 0.
        if (newValue > 0 && _barFill != blueFill)
        {
            barModel.material = blueFill;
            _barFill = blueFill;
        }
        else if (newValue < 0 && _barFill != orangeFill)
        {
            barModel.material = orangeFill;
            _barFill = orangeFill;
        }

        barModel.material.SetTextureOffset("_MainTex", new Vector2(offsetX, 0f));
	}

	/// <summary>
	/// Skips repeats of the current team so a steady state does not re-send every tick.
	/// </summary>
	private void EnableMoveEffectsForTeam(Team team)
	{
		// In single player _currentMoveEffectsTeam is set only when the message comes back, so
		// calls before that still send.
		if(_currentMoveEffectsTeam != null && _currentMoveEffectsTeam.Value == team)
		{
			return;
		}
		
		if (CurrentMatchParameters.SinglePlayer == true)
		{
			SendCapturePointMessage(
				new CapturePointNetworkData
				{
					MessageType = CapturePointNetworkData.EMessageType.EnableMoveEffects,
					Team = team
				});
		}
		else
		{
			// Codes 26, 27 and 28 mean no team, TeamA and TeamB; OnCapturePointBatch decodes them
			// in the same order.
			switch (team)
			{
			case Team.None:
				BatchManager.RecordCaptureState (26);
				break;
			case Team.TeamA:
				BatchManager.RecordCaptureState (27);
				break;
			case Team.TeamB:
				BatchManager.RecordCaptureState (28);
				break;
			default:
				BatchManager.RecordCaptureState (26);
				break;
			}
            EnableMoveEffectsForTeam_Internal(team);
		}
	}
	private void EnableMoveEffectsForTeam_Internal(Team team)
	{
		_currentMoveEffectsTeam = team;
        // Passing Team.None turns off both sets as long as neither team value is None.
        bool enableBlue = team == BattleGameState.LocalTeam;
        bool enableOrange = team == BattleGameState.OpponentTeam;

		blueMoveEffects.ForEach(effect => effect.SetActive(enableBlue));
		orangeMoveEffects.ForEach(effect => effect.SetActive(enableOrange));
	}

	private void UpdateMoveEffects(int value)
	{
		// Value 0 gives an angle of -π/2 and the point (0, -radius); value 3 gives angle 0 and
		// (-radius, 0); ±12 completes a full loop back to the start.
		float effectAngle = ((float)value / 12f) * 2f * Mathf.PI - Mathf.PI / 2;
        Vector2 movePosition = new Vector2(-Mathf.Cos(effectAngle), Mathf.Sin(effectAngle)) * radius;

		Vector3 moveVector = movePosition.ToVector3XZ();

		blueMoveEffects.ForEach(effect => effect.transform.localPosition = moveVector);
		orangeMoveEffects.ForEach(effect => effect.transform.localPosition = moveVector);
	}

    /// <summary>
    /// Other scripts can capture only while the point is in the capturable state.
    /// </summary>
    public bool CanCapture()
    {
        if (_currentState == CaptureType.NeutralCapturable)
            return true;
        return false;
    }

	/// <summary>
	/// Authority-side state change; it plays the entry sound, reads the offered buff, then sends
	/// the pair or records its code before applying it.
	/// </summary>
	private void SetCaptureState(CaptureType newState)
	{
		if (_allowCapturePointActivity == false)
		{
			return;
		}
        if (newState == _currentState)
        {
            return;
        }
        // Lazy because the map is needed only once states start changing.
        if (_captureAudio.IsNull())
        {
            _captureAudio = new Dictionary<CaptureType, AudioType>()
            {
                { CaptureType.TeamA, AudioType.BuffDeactivate },
                { CaptureType.TeamB, AudioType.BuffDeactivate },
                { CaptureType.NeutralCapturable, AudioType.BuffActivate }
            };
        }
        if (_captureAudio.ContainsKey(newState))
        {            
            PlayAudio(_captureAudio[newState]);
        }

		// Read before OnCapture rotates the queue, so a capture reports the buff that was offered
		// and the later Neutral and capturable states report the next one.
		BuffType buff = _captureDataQueue.First.Value.Buff;

		if(CurrentMatchParameters.SinglePlayer == true)
		{
			SendCapturePointMessage(
				new CapturePointNetworkData
				{
					MessageType = CapturePointNetworkData.EMessageType.SetCaptureState,
					CaptureState = newState,
					BuffType = buff
				});
		}
		else
		{
			// Codes run 29 to 40 in groups of four per buff (Energy, Speed, Reduction), each group
			// ordered Neutral, NeutralCapturable, TeamA, TeamB; OnCapturePointBatch mirrors this
			// table.
			switch (buff)
			{
			case BuffType.Energy:
				switch (newState)
				{
				case CaptureType.Neutral:
					BatchManager.RecordCaptureState (29);
					break;
				case CaptureType.NeutralCapturable:
					BatchManager.RecordCaptureState (30);
					break;
				case CaptureType.TeamA:
					BatchManager.RecordCaptureState (31);
					break;
				case CaptureType.TeamB:
					BatchManager.RecordCaptureState (32);
					break;
				default:
					Debug.LogError ("WTF");
					break;
				}
				break;
			case BuffType.Speed:
				switch (newState)
				{
				case CaptureType.Neutral:
					BatchManager.RecordCaptureState (33);
					break;
				case CaptureType.NeutralCapturable:
					BatchManager.RecordCaptureState (34);
					break;
				case CaptureType.TeamA:
					BatchManager.RecordCaptureState (35);
					break;
				case CaptureType.TeamB:
					BatchManager.RecordCaptureState (36);
					break;
				default:
					Debug.LogError ("WTF");
					break;
				}
				break;
			case BuffType.Reduction:
				switch (newState)
				{
				case CaptureType.Neutral:
					BatchManager.RecordCaptureState (37);
					break;
				case CaptureType.NeutralCapturable:
					BatchManager.RecordCaptureState (38);
					break;
				case CaptureType.TeamA:
					BatchManager.RecordCaptureState (39);
					break;
				case CaptureType.TeamB:
					BatchManager.RecordCaptureState (40);
					break;
				default:
					Debug.LogError ("WTF");
					break;
				}
				break;
			default:
				Debug.LogError ("WTF");
				break;
			}
			// State is applied locally even when no code was recorded, e.g. for BuffType.None.
			SetCaptureState_Internal (newState, buff);
		}
	}
	/// <summary>
	/// Decodes batch codes on instances without authority: 0 means nothing, 1 to 25 are progress
	/// offset by 13, 26 to 28 move effects, 29 to 40 state and buff pairs.
	/// </summary>
	public void OnCapturePointBatch(int captureState)
	{
		if (captureState == 0 || this.Entity.HasAuthority || _allowCapturePointActivity == false) 
		{
			return;
		}
		else if (captureState < 26) 
		{
			// E.g. code 25 gives progress 12 and code 1 gives -12.
			SetProgress_Internal (captureState - 13);
			return;
		}
		switch (captureState)
		{
		case 26:
			EnableMoveEffectsForTeam_Internal(Team.None);
			break;
		case 27:
            EnableMoveEffectsForTeam_Internal(Team.TeamA);
			break;
		case 28:
            EnableMoveEffectsForTeam_Internal(Team.TeamB);
			break;
		case 29:
			SetCaptureState_Internal (CaptureType.Neutral, BuffType.Energy);
			break;
		case 30:
			SetCaptureState_Internal (CaptureType.NeutralCapturable, BuffType.Energy);
			break;
		case 31:
			SetCaptureState_Internal (CaptureType.TeamA, BuffType.Energy);
			break;
		case 32:
			SetCaptureState_Internal (CaptureType.TeamB, BuffType.Energy);
			break;
		case 33:
			SetCaptureState_Internal (CaptureType.Neutral, BuffType.Speed);
			break;
		case 34:
			SetCaptureState_Internal (CaptureType.NeutralCapturable, BuffType.Speed);
			break;
		case 35:
			SetCaptureState_Internal (CaptureType.TeamA, BuffType.Speed);
			break;
		case 36:
			SetCaptureState_Internal (CaptureType.TeamB, BuffType.Speed);
			break;
		case 37:
			SetCaptureState_Internal (CaptureType.Neutral, BuffType.Reduction);
			break;
		case 38:
			SetCaptureState_Internal (CaptureType.NeutralCapturable, BuffType.Reduction);
			break;
		case 39:
			SetCaptureState_Internal (CaptureType.TeamA, BuffType.Reduction);
			break;
		case 40:
			SetCaptureState_Internal (CaptureType.TeamB, BuffType.Reduction);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Decodes a channel-3 message and routes it to the _Internal method that matches its type.
	/// </summary>
	private void OnCapturePointNetwork(byte[] data)
	{
		CapturePointNetworkData networkData = new CapturePointNetworkData().FromBytes(NetworkSerializer, data) as CapturePointNetworkData;

		switch(networkData.MessageType)
		{
		case CapturePointNetworkData.EMessageType.SetProgress:
			SetProgress_Internal(networkData.Progress);
			break;
		case CapturePointNetworkData.EMessageType.SetCaptureState:
			SetCaptureState_Internal(networkData.CaptureState, networkData.BuffType);
			break;
			case CapturePointNetworkData.EMessageType.EnableMoveEffects:
				EnableMoveEffectsForTeam_Internal(networkData.Team);
				break;
		}
	}

	/// <summary>
	/// Applies a state change on every instance: it sets the buff flags, records the new state,
	/// runs the entry handler, then refreshes visuals.
	/// </summary>
	private void SetCaptureState_Internal(CaptureType newState, BuffType buff)
	{
		if (_allowCapturePointActivity == false)
		{
			return;
		}
		#region
		// Capturing sets the flag for the owning team and clears the other team's flag for the
		// same buff; flags for other buffs are left alone.
		if (buff == BuffType.Speed)
		{
			if (newState == CaptureType.TeamA)
			{
				SpeedBuffOn_TeamA.Value = true;
				SpeedBuffOn_TeamB.Value = false;
			} 
			else if (newState == CaptureType.TeamB)
			{
				SpeedBuffOn_TeamA.Value = false;
				SpeedBuffOn_TeamB.Value = true;
			}
		}
		else if (buff == BuffType.Energy)
		{
			if (newState == CaptureType.TeamA)
			{
				EnergyBuffOn_TeamA.Value = true;
				EnergyBuffOn_TeamB.Value = false;
			} 
			else if (newState == CaptureType.TeamB)
			{
				EnergyBuffOn_TeamA.Value = false;
				EnergyBuffOn_TeamB.Value = true;
			}
		}
		else if (buff == BuffType.Reduction)
		{
			if (newState == CaptureType.TeamA)
			{
				ReductionBuffOn_TeamA.Value = true;
				ReductionBuffOn_TeamB.Value = false;
			} 
			else if (newState == CaptureType.TeamB)
			{
				ReductionBuffOn_TeamA.Value = false;
				ReductionBuffOn_TeamB.Value = true;
			}
		}
		// Entering the neutral or capturable state clears every buff flag, which ends whatever buff
		// was still active.
		if (newState == CaptureType.Neutral || newState == CaptureType.NeutralCapturable)
		{
			SpeedBuffOn_TeamA.Value = false;
			SpeedBuffOn_TeamB.Value = false;
			EnergyBuffOn_TeamA.Value = false;
			EnergyBuffOn_TeamB.Value = false;
			ReductionBuffOn_TeamA.Value = false;
			ReductionBuffOn_TeamB.Value = false;
		}
		#endregion


        if (_captureAudio.IsNull())
        {
            _captureAudio = new Dictionary<CaptureType, AudioType>()
            {
                { CaptureType.TeamA, AudioType.BuffDeactivate },
                { CaptureType.TeamB, AudioType.BuffDeactivate },
                { CaptureType.NeutralCapturable, AudioType.BuffActivate }
            };
        }
		// _currentState must change before the handler runs, because OnCapture reads it to set the
		// entity's team.
		CaptureType oldState = _currentState;
		_currentState = newState;

		// TeamA and TeamB go to OnCapture and NeutralCapturable to OnCapturable; Neutral has no
		// entry and runs nothing.
		_enterCaptureState.TryGetValue(newState, null)?.SafeEvaluate(buff);

		// The old state lets UpdateVisuals play the end-of-ownership effect for whoever held the
		// point.
		UpdateVisuals(oldState);
	}

	/// <summary>
	/// A buff with no matching case, such as None, shows the message with a null sprite.
	/// </summary>
	private void ShowMessage(string messageKey, BuffType buff)
	{
		Sprite sprite = null;
		switch (buff)
		{
			case BuffType.Speed:
				sprite = _speedSprite;
				break;
			case BuffType.Energy:
				sprite = _energySprite;
				break;
			case BuffType.Reduction:
				sprite = _reductionSprite;
				break;
		}

		MessageQueue.AddSpriteMessage(sprite, LocalizationManager.Localize(messageKey, string.Empty), null, null);
	}

	/// <summary>
	/// Runs on every instance when a team captures; only the authority goes on to rotate the deck
	/// and schedule the buff's end.
	/// </summary>
	private void OnCapture(BuffType buff)
	{
		if (_allowCapturePointActivity == false)
		{
			return;
		}

		// The entity's team follows the capturing team, so the point counts as that team's while
		// the buff lasts.
		EntityTeam.Team = CaptureTypeToTeam(_currentState);

		UnityObjectManager.Destroy(_buffIcon);

		_buffIcon = null;

		ShowMessage("capturepoint_captured", buff);

		// Instances without authority stop here; their next buff and timing arrive through
		// messages or batch codes.
		if (!Entity.HasAuthority)
		{
			return;
		}

		// Moves the buff just granted to the back, so the deck cycles through every entry before
		// repeating.
		CapturePointAbilityData currentAbilityData = _captureDataQueue.First.Value;
		_captureDataQueue.RemoveFirst();
		_captureDataQueue.AddLast(currentAbilityData);

		// Stop all move effects
		EnableMoveEffectsForTeam(Team.None);

		// Set up timer for buff end
		TimerManager.ObserveAfter(_buffDuration)
			.Subscribe(__ => 
				{
					// Both timers start at capture; with the design fallbacks of 30 and 35
					// seconds, the point goes neutral at 30 and becomes capturable at 35.
					SetProgress(0);
					SetCaptureState(CaptureType.Neutral);
				})
			.AddTo(_disposables);

		// Sends the point back to NeutralCapturable; SetCaptureState takes the new front buff,
		// which OnCapturable then announces.
		TimerManager.ObserveAfter(_respawnDelay)
			.Subscribe(__ => SetCaptureState(CaptureType.NeutralCapturable))
			.AddTo(_disposables);
	}

	/// <summary>
	/// Announces the offered buff and puts its icon above the point.
	/// </summary>
	private void OnCapturable(BuffType buff)
	{
		ShowMessage("capturepoint_capturable", buff);

		// LINQ First throws if no deck entry carries this buff.
		CapturePointAbilityData nextAbility = _equippedDeck.First(data => data.Buff == buff);
		
		string prefabPath = nextAbility.BuffIconPrefab.Path;

		// An entry with no icon path only shows the message.
		if (string.IsNullOrEmpty(prefabPath))
		{
			return;
		}
		
		ResourceManager.LoadAssetAsync(prefabPath)
			.Subscribe(p =>
				{
					// The old icon is removed inside the callback, so a second load that finishes
					// later does not leave two icons.
					UnityObjectManager.Destroy(_buffIcon);
					
					_buffIcon = UnityObjectManager.Instantiate(p, _buffIconSpawnPoint.position, _buffIconSpawnPoint.rotation, _buffIconSpawnPoint);
				})
			.AddTo(_disposables);
	}

	private Team CaptureTypeToTeam(CaptureType captureType)
	{
		return _captureTypeToTeam[captureType];
	}
	
	/// <summary>
	/// Sets the model's look from the current owner relative to the local team and plays a takeover
	/// or end effect when ownership changes.
	/// </summary>
	private void UpdateVisuals(CaptureType oldState)
	{
        // Both neutral states map to Team.None, so these flags are true only when TeamA or TeamB
        // holds the point.
        bool isTeamA = (CaptureTypeToTeam(_currentState) == BattleGameState.LocalTeam);
		bool isTeamB = (CaptureTypeToTeam (_currentState) == BattleGameState.OpponentTeam);

		if (isTeamA)
		{
            mainModel.material.SetTextureOffset("_MainTex", blueCoords);
			GameObject go = UnityObjectManager.Instantiate (blueTakeOverPrefab, this.transform.position, Quaternion.identity, this.transform);
			go.transform.position = this.transform.position;
			barObject.SetActive (true);
		}
		else if (isTeamB)
		{
			mainModel.material.SetTextureOffset("_MainTex", orangeCoords);
			GameObject go = UnityObjectManager.Instantiate (orangeTakeOverPrefab, this.transform.position, Quaternion.identity, this.transform);
			go.transform.position = this.transform.position;
			barObject.SetActive (true);
		}
		else if (_currentState == CaptureType.Neutral)
		{
            // Only the Neutral branch checks the old owner, so the end effect plays when a buff
            // ends, not when the point becomes capturable.
            bool wasTeamA = (CaptureTypeToTeam(oldState) == BattleGameState.LocalTeam);
			bool wasTeamB = (CaptureTypeToTeam(oldState) == BattleGameState.OpponentTeam);

            mainModel.material.SetTextureOffset("_MainTex", neutralCoords);
            if (wasTeamA)
			{
				GameObject go = UnityObjectManager.Instantiate (blueEndOverPrefab, this.transform.position, Quaternion.identity, this.transform);
				go.transform.position = this.transform.position;
			}
			else if (wasTeamB)
			{
				GameObject go = UnityObjectManager.Instantiate (orangeEndOverPrefab, this.transform.position, Quaternion.identity, this.transform);
				go.transform.position = this.transform.position;
			}
			// The progress bar is hidden only between the end of a buff and the point becoming
			// capturable again.
			barObject.SetActive (false);
		} 
		else if (_currentState == CaptureType.NeutralCapturable) 
		{
			mainModel.material.SetTextureOffset("_MainTex", neutralCoords);
			barObject.SetActive (true);
		}
	}

	/// <summary>
	/// Returns the localized buff label, or a fixed error string for None.
	/// </summary>
	private string GetEmoteTextLocalized(BuffType buff)
	{
		switch (buff)
		{
			case BuffType.Speed: return LocalizationManager.Localize("capturepoint_buff_speed");
			case BuffType.Energy: return LocalizationManager.Localize("capturepoint_buff_energy");
			case BuffType.Reduction: return LocalizationManager.Localize("capturepoint_buff_reduction");
		}
		return "ERROR: Emote Text Not Found";
	}

    /// <summary>
    /// Tick sounds play at this object; buff sounds play without a position.
    /// </summary>
    public void PlayAudio(AudioType audioType)
    {
        // Rebuilt here if empty, so audio still works if called before OnInject has run.
        if (_audioPaths.IsNull())
        {
	        _audioPaths = new Dictionary<AudioType, string>()
	        {
		        { AudioType.TickUp, _audioTickUp.Path },
		        { AudioType.TickDown, _audioTickDown.Path },
		        { AudioType.BuffActivate, _audioBuffActivate.Path },
		        { AudioType.BuffDeactivate, _audioBuffDeactivate.Path }
	        };
        }

        string sfxPath = _audioPaths[audioType];

        if (!string.IsNullOrEmpty(sfxPath))
        {
            // An empty path for a sound skips playback.
            if (audioType == AudioType.TickUp || audioType == AudioType.TickDown)
            {
                AudioManager.PlaySFX(sfxPath, gameObject);
            }
            else
            {
                AudioManager.PlaySFX(sfxPath);
            }
        }
    }
	#region Interface to extern scripts (like the UI)
	/// <summary>
	/// Static, so the flags are shared by every capture point and any reader;
	/// SetCaptureState_Internal sets them and OnInject resets them.
	/// </summary>
	public static IReactiveProperty<bool> SpeedBuffOn_TeamA = new ReactiveProperty<bool>(false);
	public static IReactiveProperty<bool> SpeedBuffOn_TeamB = new ReactiveProperty<bool>(false);
	public static IReactiveProperty<bool> EnergyBuffOn_TeamA = new ReactiveProperty<bool>(false);
	public static IReactiveProperty<bool> EnergyBuffOn_TeamB = new ReactiveProperty<bool>(false);
	public static IReactiveProperty<bool> ReductionBuffOn_TeamA = new ReactiveProperty<bool>(false);
	public static IReactiveProperty<bool> ReductionBuffOn_TeamB = new ReactiveProperty<bool>(false);

	/// <summary>
	/// Positive means TeamA is ahead and negative TeamB, within -12..12 once applied through the
	/// batch path.
	/// </summary>
	public int Progress { get { return _progress; } }
	private int _progress = 0;
	#endregion

	private readonly Dictionary<CaptureType, Action<BuffType>> _enterCaptureState;

	/// <summary>
	/// Serializable so the inspector can edit deck entries.
	/// </summary>
	[Serializable]
	private class CapturePointAbilityData
	{
		public ResourceLink BuffIconPrefab;
		public BuffType Buff;
	}
	
	/// <summary>
	/// Used as a rotating queue whose front holds the buff currently offered.
	/// </summary>
	private LinkedList<CapturePointAbilityData> _captureDataQueue = null;

	/// <summary>
	/// The buff icon currently shown; it is replaced on capturable, removed on capture and
	/// destroyed on despawn.
	/// </summary>
	private GameObject _buffIcon = null;

	private CompositeDisposable _disposables = null;

    private IDisposable _cacheDisposable = null;

	/// <summary>
	/// The bar material last assigned, so UpdateProgressBar swaps materials only when the leading
	/// side changes.
	/// </summary>
	private Material _barFill = null;
}
