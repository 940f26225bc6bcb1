/*
 * Drives the pre-battle deck screen of a league match. It shows the opponent's name and counts
 * down to the battle start time supplied by the league manager. A ready signal is sent either when
 * the player presses the ready button or when the countdown's delayed call fires. Opponent data
 * and opponent-disconnect events are subscribed at injection time, the start time on each enable,
 * and the button and pause stream in Start. The timeout, opponent-disconnect and local-disconnect
 * paths each reset the deck manager type to default, play front-end music and re-enable battling
 * on the front-end main panel. Each of them also disposes the pause subscription.
 */
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Zenject.Identifier;
using TMPro;
using UniRx;

public class LeaguesDeckPanel : DeckPanel
{
    [SerializeField]
    private TextMeshProUGUI _opponentName;
	[SerializeField]
	private TextMeshProUGUI _timerText;
	[SerializeField]
	private Button _readyButton;
    [SerializeField]
    private GameObject _inputBlocker;

    [Inject]
    private IMenuStack MenuStack;
    [Inject]
    private IInstanceProvider InstanceProvider;
    [Inject]
    private IBattleMatchFinder BattleMatchFinder;
    [Inject]
    private IFortressAudioUtility FortressAudioUtility;
    [Inject]
    private ILeagueManager LeaguesManager;
    [Inject]
    private IDecksManagerExchanger DecksManagerExchanger;
    [Inject]
    private IConnectionObserver ConnectionObserver;
    [Inject(Id = "PopupStack")]
	private IMenuStack PopupStack;
	[Inject]
	private IApplicationPauseObservable ApplicationPauseObservable;

	/// <summary>
	/// Stays null until the opponent stream emits; while it is null, opponent-disconnect events are
	/// ignored.
	/// </summary>
	private OpponentData _currentOpponent;

    /// <summary>
    /// Absolute deadline on the Time.fixedUnscaledTime clock, which UpdateTimer compares against.
    /// </summary>
    private float _battleStartTime;

	/// <summary>
	/// Holds only the application-pause subscription, apart from Disposables, so it can be dropped
	/// as soon as the player is ready or leaves; after that, pause events no longer reach OnPause.
	/// </summary>
	private readonly CompositeDisposable _persistentDisposables = new CompositeDisposable();

	/// <summary>
	/// Set by the first pause and never reset, so any later resume counts as a local disconnect.
	/// </summary>
	private bool _pauseState;

	private void Start()
	{
		_readyButton.OnClickAsObservable().Subscribe(_ => Ready()).AddTo(Disposables);
		ApplicationPauseObservable.ObserveApplicationPause().Subscribe(OnPause).AddTo(_persistentDisposables);
	}

    private void OnEnable()
    {
        // Each emitted start time starts a new countdown coroutine and reschedules the ready call.
        LeaguesManager.GetBattleStartTime().Subscribe(time =>
        {
            _battleStartTime = time;
            StartCoroutine(UpdateTimer());
        }).AddTo(Disposables);
    }

	protected override void UpdateComingSoonCards()
	{
		
	}

	protected override void UpdateNotFoundCards()
	{
		
	}

    protected override void OpenHeroSelectPanel()
    {
        PopupStack.PushMenu(HeroSelectMenu_instance);

        UpdateManager
            .WhenAsObservable(() => !PopupStack.Pushing)
            .Subscribe(_ => HeroSelectMenu_instance.GetComponent<HeroSelectController>().Open_Superficial())
            .AddTo(Disposables);
    }

    protected override void OpenWeaponSelectPanel()
    {
        PopupStack.PushMenu(WeaponSelectMenu_instance);

        UpdateManager
            .WhenAsObservable(() => !PopupStack.Pushing)
            .Subscribe(_ => WeaponSelectMenu_instance.GetComponent<WeaponSelectController>().Open_Superficial())
            .AddTo(Disposables);
    }

    private IEnumerator UpdateTimer()
    {
        // Cancelling first leaves one pending Ready call when a new start time arrives; e.g. start
        // time 130 with the clock at 100 schedules Ready in 30 seconds.
        TimerManager.Cancel(Ready);
        TimerManager.InvokeAfterDelay(_battleStartTime - Time.fixedUnscaledTime, Ready);

        while (Time.fixedUnscaledTime < _battleStartTime)
        {
            // Rounding up shows 1 rather than 0 during the last partial second; 29.4 seconds left
            // reads 30.
            _timerText.text = Mathf.CeilToInt(_battleStartTime - Time.fixedUnscaledTime).ToString();
            yield return new WaitForSeconds(1.0f);
        }

        // Reached once the clock passes the start time, and returns the player to the front end.
        OnTimeoutDisconnect();
    }

    private void Ready()
    {
        // Clears the delayed call so a button press and the countdown do not both send ready.
        TimerManager.Cancel(Ready);

        if (_inputBlocker != null && _inputBlocker.IsAlive())
        {
            _inputBlocker.SetActive(true);
        }

        if(_readyButton != null && _readyButton.IsAlive())
        {
            _readyButton.interactable = false;
        }

        // The button stays disabled while the request is pending; OnReady re-enables it only on a
        // false result.
        LeaguesManager.SetReady().Subscribe(OnReady).AddTo(Disposables);
        // Once ready, pausing no longer ends the session through OnPause.
        _persistentDisposables.Dispose();

        Debug.Log("Ready player one");
    }

    private void OnReady(bool res)
    {
        if (!res)
        {
            _readyButton.interactable = true;
        }
    }

    [Inject]
    private void OnInject()
    {
        // Refresh runs when the opponent stream completes, after any emitted name has been
        // applied.
        LeaguesManager.GetOpponentData().DoOnCompleted(Refresh).Subscribe(UpdateOpponentData).AddTo(Disposables);
        ConnectionObserver.ObserveOppenentDisconnected().Subscribe(OnOpponentDisconnect).AddTo(Disposables);
    }

    private void OnTimeoutDisconnect()
    {
        this.DecksManagerExchanger.CurrentManagerType = DecksManagersType.Default;
        this.FortressAudioUtility.PlayFrontEndMusic();

        InstanceProvider.RunUsing((FrontendMainPanel frontendMainPanel) =>
        {
            frontendMainPanel.CanBattle = true;
        });

        MenuStack.Clear();
        _persistentDisposables.Dispose();
    }

    private void OnOpponentDisconnect(string playerName)
    {
        if (_currentOpponent == null)
        {
            return;
        }

        // Disconnect events name a player; only the current opponent's name ends this screen.
        if (!playerName.Equals(_currentOpponent.Name))
        {
            return;
        }

        DecksManagerExchanger.CurrentManagerType = DecksManagersType.Default;
        FortressAudioUtility.PlayFrontEndMusic();

        InstanceProvider.RunUsing((FrontendMainPanel frontendMainPanel) =>
        {
            frontendMainPanel.CanBattle = true;
        });

        Debug.Log("DISCONNECT: League Opponent Disconnect");
        var param = new DisconnectPopupController.Parameters()
        {
            OpponentId = playerName,
            Win = false,
            OpponentDisconnect = true,
            AdditionalLog = "OpponentDisconnectLeagueDeck",
        };
        // Continuing from the popup clears the whole menu stack.
        param.ObserveContinue.Subscribe(_ => MenuStack.Clear());
        MenuStack.PushMenu("Popups/DisconnectPopup", param);

        _persistentDisposables.Dispose();
    }

    private void UpdateOpponentData(OpponentData opponentData)
	{
		_currentOpponent = opponentData;

        _opponentName.text = opponentData.Name;
    }

    private void UserDisconnect() 
	{
		this.DecksManagerExchanger.CurrentManagerType = DecksManagersType.Default;
		this.FortressAudioUtility.PlayFrontEndMusic();

		InstanceProvider.RunUsing((FrontendMainPanel frontendMainPanel) =>
		{
			frontendMainPanel.CanBattle = true;
		});

		Debug.Log("DISCONNECT: League User Disconnect");
		var param = new DisconnectPopupController.Parameters()
		{
			OpponentDisconnect = false,
			LocalDisconnect = true,
			Win = false,
			MatchStarted = false,
			AdditionalLog = "UserDisconnectLeagueDeck",
		};
		param.ObserveContinue.Subscribe(_ => MenuStack.Clear());
		MenuStack.PushMenu("Popups/DisconnectPopup", param);

		_persistentDisposables.Dispose();
	}

	private void OnPause(bool pause)
	{
		if (pause)
		{
			_pauseState = true;
			// The real-time session is stopped on pause, so the matching resume sends the player
			// back as disconnected.
			BattleMatchFinder.StopRTSession();
		}
		else
		{
			// A resume without an earlier pause does nothing.
			if (_pauseState)
			{
				UserDisconnect();
			}
		}
	}
}
