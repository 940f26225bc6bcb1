/*
 * Runs the boot sequence as a coroutine. It sets the gate server, keeps the screen awake and shows
 * a popup for any exception reported before the restart. It then fades each logo in and out in
 * turn. Afterwards it races gate-server initialization against a four-second timer, and whichever
 * finishes first cancels the other and calls LoadNextScene. LoadNextScene checks maintenance and
 * connectivity, then waits in order for save data, account status and tutorial state while
 * advancing the loading bar, checks for a ban, and picks the next scene. OnInject must run before
 * Start because it creates the disposable groups these subscriptions are added to.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;
using System;
using System.Linq;

public class BootGameState : MonoBehaviour
{
    [SerializeField]
    private float _fadeInTime = 0.2f;

    [SerializeField]
    private float _showTime = 1.0f;

    [SerializeField]
    private float _fadeOutTime = 0.2f;

    [SerializeField]
    private float _blankTime = 0.2f;

    [SerializeField]
    private Image[] _logos;

    [SerializeField]
    private Image[] _sublogos;

    [SerializeField]
    private ResourceLink[] _logoAudio;

    [SerializeField]
    private Easing.Function _fadeInStyle;

    [SerializeField]
    private Easing.Function _fadeOutStyle;

    [SerializeField]
    private SceneLink _nextGameState;

    [SerializeField]
    private SceneLink _preTutorialGameState;

    [SerializeField]
    private PermissionController _permissionController; 

    private GameObject _heroSelectMenu_instance;

    [Inject(Id="PopupStack")]
    private IMenuStack PopupStack;

    [Inject]
    private IInstanceProvider InstanceProvider;

    [Inject]
    private IAccountStatusManager AccountStatusManager;

    [Inject]
    private IAudioManager AudioManager;

    [Inject]
    private IDataFileManager DataFileManager;

    [Inject]
    private IExceptionHandler ExceptionHandler;

    [Inject]
    private IGameSceneManager GameSceneManager;

    [Inject]
    private ILoadingScreenManager LoadingScreenManager;

    [Inject]
    private ILocalizationManager LocalizationManager;

    [Inject]
    private ISaveDataManager SaveDataManager;

    [Inject]
    private ITimedLogger TimedLogger;

    [Inject]
    private ITutorialStepManager TutorialStepManager;

    [Inject]
    private IThrottledUpdateManager ThrottledUpdateManager;

    [Inject]
    private IUpdateManager UpdateManager;

    [Inject]
    private ITimerManager TimerManager;

    [Inject]
    private IGateServerManager GateServerManager;

    /// <summary>
    /// Being static, this value survives scene reloads within the same process. In this code it is
    /// only set and logged.
    /// </summary>
    private static bool _hasShownBootSequence = false;

    /// <summary>
    /// Holds the ban check and scene-load subscriptions made in LoadNextScene.
    /// </summary>
    private CompositeDisposable _disposables;
    /// <summary>
    /// Holds the wait for gate-server initialization. The fallback timer disposes this group when
    /// it wins the race.
    /// </summary>
    private CompositeDisposable _gateServerDisposables;
    /// <summary>
    /// Holds the four-second fallback timer. It is disposed when initialization finishes first.
    /// </summary>
    private CompositeDisposable _skipGateServerDisposables;
    private IDisposable _checkDisposable;

    public IEnumerator Start()
    {
        // The permission controller is only initialized when a gate server manager was injected.
        if (!GateServerManager.IsNull())
        {            
            _permissionController.Initialize();
        }

        // Nothing else in the boot sequence runs until the gate server has been set.
        yield return StartCoroutine(SetGsServer());

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        TimedLogger.Log("BootGameState", "Start");

        TimedLogger.Log("BootGameState", "Start", "(0)");

        // All logos start fully transparent. _sublogos needs at least as many entries as _logos,
        // or the indexing throws.
        for (int i = 0; i < _logos.Length; i++)
        {
            var logo = _logos[i];
            var sublogo = _sublogos[i];
            logo.color = logo.color.WithA(0);
            sublogo.color = sublogo.color.WithA(0);
        }

        // The `is` check is also false for null, so the restart popup appears only when an
        // exception object is returned.
        var ex = ExceptionHandler.HandleReportedException();

        Debug.Log("Disconnection :: Update() in ExceptionHandler.cs");
        if (ex is System.Exception)
        {
            var message = LocalizationManager.Localize("error_restart_message");
            Debug.LogWarning("UNHANDLED EXCEPTION: " + ex.Source + ": " + ex.Message + "\nStack Trace: " + ex.StackTrace);
            
            InfoController.InfoParams infoParams = new InfoController.InfoParams()
            {
                Title = LocalizationManager.Localize("error_restart_title"),
                Message = message,
                CloseByTap = true
            };
            PopupStack.PushMenu("Popups/InfoPopup", infoParams);
        }

        TimedLogger.Log("BootGameState", "Start", "_hasShownBootSequence: " + _hasShownBootSequence);

        for (int i = 0; i < _logos.Length; i++)
        {
            var isFirstLogo = i == 0;

            TimedLogger.Log("BootGameState", "Start", "Start Fade in " + i);

            var logo = _logos[i];
            var sublogo = _sublogos[i];
            // _logoAudio also needs an entry per logo. An empty path simply skips the sound.
            var logoAudio = _logoAudio[i].Path;

            if(!logoAudio.IsNullOrEmpty())
            {
                AudioManager.PlaySFX(logoAudio, null);
            }

            // The first logo appears at full alpha immediately. Only later logos fade in.
            if (isFirstLogo)
            {
                logo.color = logo.color.WithA(1);
                sublogo.color = sublogo.color.WithA(1);
            }
            else
            {
                // Unscaled time keeps the fade independent of Time.timeScale. For example, 0.1 s
                // into a 0.2 s fade gives progress 0.5 before easing. The loop runs until alpha
                // reaches 1.
                var fadeInStart = Time.unscaledTime;
                while (logo.color.a < 1)
                {
                    var elapsed = Time.unscaledTime - fadeInStart;
                    var progress = elapsed / _fadeInTime;
                    var eased = Easing.Interpolate(progress, _fadeInStyle);
                    logo.color = logo.color.WithA(eased);
                    sublogo.color = sublogo.color.WithA(eased);
                    yield return null;
                }
            }

            TimedLogger.Log("BootGameState", "Start", "Wait for _showTime " + i);
            
            // WaitForSeconds uses scaled time, unlike the fades.
            yield return new WaitForSeconds(_showTime);
            // Connectivity is checked after every logo. If it is lost, the coroutine ends here and
            // no scene load is ever scheduled.
            if (NetworkReachable == false)
            {
                ShowNoNetworkConnection();
                yield break;
            }

            TimedLogger.Log("BootGameState", "Start", "Start Fade out " + i);

            var fadeOutStart = Time.unscaledTime;
            while (logo.color.a > 0)
            {
                var elapsed = Time.unscaledTime - fadeOutStart;
                var progress = elapsed / _fadeOutTime;
                var eased = Easing.Interpolate(progress, _fadeOutStyle);
                // Subtracting the eased value from 1 takes alpha from 1 down to 0.
                logo.color = logo.color.WithA(1 - eased);
                sublogo.color = sublogo.color.WithA(1 - eased);
                yield return null;
            }

            bool lastLogo = (i == _logos.Length - 1);

            // The blank pause is inserted only between logos, not after the last one.
            if (!lastLogo)
            {
                TimedLogger.Log("BootGameState", "Start", "Wait for _blankTime " + i);
                yield return new WaitForSeconds(_blankTime);
            }
        }

        _hasShownBootSequence = true;

        // WhenAll over a single source just waits for that source. Disposing the timer group stops
        // the fallback from loading the scene a second time.
        Observable.WhenAll(
            GateServerManager.WhenInitialized()
            ).Subscribe(() =>
        {

            _skipGateServerDisposables.Dispose();

            LoadNextScene();            

        }).AddTo(_gateServerDisposables);


        // The four seconds start after the logo sequence, not at Start. If initialization has not
        // finished by then, the server is taken from player prefs and loading goes ahead anyway.
        Observable.Timer(TimeSpan.FromSeconds(4)).Subscribe(() =>
        {
            _gateServerDisposables.Dispose();

            GateServerManager.SetGsServerFromPlayerPrefs();

            LoadNextScene();

        }).AddTo(_skipGateServerDisposables);
    }

    private void LoadNextScene()
    {
        Debug.LogFormat("BootGameState::LoadNextScene - NetworkReachable: {0} | Maintenance: {1}", NetworkReachable, GateServerManager.MaintenanceMode);
        
        // Maintenance is checked first, so it takes precedence over a missing network.
        if(GateServerManager.MaintenanceMode)
        {
            ShowMaintenancePopup();
        }
        else if (NetworkReachable == false)
        {
            ShowNoNetworkConnection();
        }
        else
        {
            TimedLogger.Log("BootGameState", "LoadNextScene", "(0)");

            var loadingScreenManager = LoadingScreenManager;

            loadingScreenManager.Progress = 0;
            loadingScreenManager.Enabled = true;

            float progress = 0;

            // The closure writes the current value and then adds 0.1, so the displayed value lags
            // one step. If each of the six sources emits one value, the bar shows 0, 0.1, 0.2,
            // 0.3, 0.4 and 0.5.
            Action updateProgress = Functional.Lambda(() =>
            {
                loadingScreenManager.Progress = progress;
                progress += 0.1f;
            });

            // Concat subscribes to each source only after the previous one completes. This makes
            // account status wait for save data, and tutorial state wait for account status. The
            // 0.2 s delays add visible steps to the bar.
            Observable.Concat(
                    SaveDataManager.WhenReady(),
                    Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.2)),
                    AccountStatusManager.WhenReady(),
                    Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.2)),
                    TutorialStepManager.WhenReady(),
                    Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.2))
                    ).Do(_ => updateProgress()).DoOnCompleted(() =>
                    {
                        // On completion the bar is set to full, however many steps were counted.
                        loadingScreenManager.Progress = 1;

                        AccountStatusManager.CheckBanned().Subscribe(banned =>
                        {
                            // A banned account gets a popup and the method returns, so no scene is
                            // loaded.
                            if (banned)
                            {
                                PopupStack.PushMenu("Popups/BannedPopup");
                                return;
                            }

                            // The `as` cast gives null when the provided implementation is another
                            // type. In that case the Spanish variant and the terms step are both
                            // skipped.
                            GameSparksManager gs = (this.InstanceProvider.Get<IGameSparksManager>() as GameSparksManager);

                            if (gs != null)
                            {
                                this.LocalizationManager.SetSpanishString((gs.CountryIsEU) ? "Spanish_ES" : "Spanish_LATAM");
                            }

                            // Show Terms of Service if country is EU and have not accepted ToS yet
                            if (gs != null && gs.CountryIsEU && PlayerPrefs.GetInt("termsOfServicePending") != 1)
                            {
                                // GetInt returns 0 for a missing key, so a fresh install counts as
                                // not yet accepted and sees the terms popup.
                                TermsOfServicePopupController.TermsOfServiceParams tosParams = new TermsOfServicePopupController.TermsOfServiceParams()
                                {
                                    IsInitial = true
                                };

                                PopupStack.PushMenu("Popups/TermsOfServicePopup", tosParams);

                                // Loading waits until the popup stack is neither pushing nor
                                // popping and is empty, which means the terms popup (and any other
                                // popup) has been closed.
                                this.UpdateManager.WhenAsObservable(() =>
                                {
                                    return !PopupStack.Pushing && !PopupStack.Popping && PopupStack.Count == 0;
                                }).Subscribe(() =>
                                {
                                    string nextScene = _nextGameState.Path;

                                    // Accounts still at "step_newAccount" are sent to the
                                    // pre-tutorial scene instead of the normal next scene.
                                    if (TutorialStepManager.CurrentStep.Equals("step_newAccount"))
                                    {
                                        nextScene = _preTutorialGameState.Path;
                                    }

                                    TimedLogger.Log("BootGameState", "LoadNextScene", "(1)");

                                    if(_checkDisposable != null)
                                    {
                                        _checkDisposable.Dispose();
                                        _checkDisposable = null;
                                    }

                                    // The loading screen is turned off both when the load
                                    // completes and when it is cancelled.
                                    GameSceneManager.LoadScene(nextScene).DoOnCancel(() => loadingScreenManager.Enabled = false).Subscribe(() =>
                                    {
                                        loadingScreenManager.Enabled = false;
                                        TimedLogger.Log("BootGameState", "LoadNextScene", "(2)");
                                    }).AddTo(_disposables);
                                }).AddTo(_disposables);
                            }
                            else
                            {
                                // Same scene choice as the terms path, but the load starts right
                                // away without waiting on the popup stack.
                                string nextScene = _nextGameState.Path;

                                if (TutorialStepManager.CurrentStep.Equals("step_newAccount"))
                                {
                                    nextScene = _preTutorialGameState.Path;
                                }


                                TimedLogger.Log("BootGameState", "LoadNextScene", "(1)");

                                if (_checkDisposable != null)
                                {
                                    _checkDisposable.Dispose();
                                    _checkDisposable = null;
                                }

                                GameSceneManager.LoadScene(nextScene).DoOnCancel(() => loadingScreenManager.Enabled = false).Subscribe(() =>
                                {
                                    loadingScreenManager.Enabled = false;
                                    TimedLogger.Log("BootGameState", "LoadNextScene", "(2)");
                                }).AddTo(_disposables);
                            }
                        }).AddTo(_disposables);
                    }).Subscribe().AddTo(_disposables);
        }
    }


    private IEnumerator SetGsServer()
    {
        yield return GateServerManager.SetGsServer();
    }

    /// <summary>
    /// Each field is null-checked and cleared, so calling this repeatedly, as OnInject and
    /// OnDestroy both do, is harmless.
    /// </summary>
    private void Dispose()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
            _disposables = null;
        }

        if(_checkDisposable != null)
        {
            _checkDisposable.Dispose();
            _checkDisposable = null;
        }

        if(_gateServerDisposables != null)
        {
            _gateServerDisposables.Dispose();
            _gateServerDisposables = null;
        }

        if(_skipGateServerDisposables != null)
        {
            _skipGateServerDisposables.Dispose();
            _skipGateServerDisposables = null;
        }
    }

    void OnDestroy()
    {
        Dispose();
    }

    [Inject]
    void OnInject()
    {
        Dispose();

        _disposables = new CompositeDisposable();
        _gateServerDisposables = new CompositeDisposable();
        _skipGateServerDisposables = new CompositeDisposable();

        ExceptionHandler.SuspendedTooLong = false;
        ExceptionHandler.SuspendedWayTooFuckingLong = false;
    }

    void ShowMaintenancePopup()
    {
        GateServerManager.ShowMaintenancePopup();
    }

    private void ShowNoNetworkConnection()
    {
        GateServerManager.ShowConnectionLost(false);
    }

    /// <summary>
    /// Reads Unity's reachability on every call. It reports only whether the device has some
    /// network route, not whether a server responds.
    /// </summary>
    private static bool NetworkReachable
    {
        get
        {
            return (Application.internetReachability != NetworkReachability.NotReachable);
        }
    }

    /// <summary>
    /// The compiler drops calls to this method unless the DEBUG_LOG symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    private void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }
}
