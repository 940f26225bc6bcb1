/*
 * Watches connection health with periodic ping requests. Start chooses the latency threshold and
 * schedule: in a multiplayer battle it waits for four received batches or three seconds of
 * silence, then checks every four seconds; outside battle it waits three seconds and then checks
 * with maintenance status. CheckPing counts slow replies and long silences in _pingTooHighCount;
 * once that passes _maximumPingRetries it reports connection loss once and may restart the client.
 * A fast reply resets the count and re-arms that one-shot report.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using Zenject;

public class NetworkController : MonoBehaviour
{
	/// <summary>
	/// Strictly-greater test means the sixth strike triggers connection loss.
	/// </summary>
	private int _maximumPingRetries = 5;

	/// <summary>
	/// Highest round-trip seconds that counts as healthy; battle uses the tighter value.
	/// </summary>
	private float _latencyThresholdMainMenu = 1.5f;
	private float _latencyThresholdBattle = 0.8f;
	private float _checkInterval = 4.0f;

	/// <summary>
	/// Read once in Start to choose the schedule and later passed to ConnectionLost.
	/// </summary>
	[SerializeField]
	public bool IsInBattle;
	/// <summary>
	/// While true, CheckPing only refreshes its clocks, so loading time never counts as silence.
	/// </summary>
	public bool IsLoading;

	[Inject]
	SmartConsole SmartConsole;

	private int _pingTooHighCount;
	private bool _pingLimitReached;
	public bool Disabled;

	/// <summary>
	/// Set by the "setdisconnect" console command; the next check forces a strike count of six.
	/// </summary>
	public bool commandDisconnect = false;

	private float _latencyThreshold;
	private float _lastBatchReceivedTime;
    private float _lastResponseReceivedTime;
    private CompositeDisposable _disposables;

    private float _lastCheckTime;
    private float _lastMaintenanceCheckTime;
    private float _checkMaintenanceInterval = 60f;

	[Inject]
    IInstanceProvider InstanceProvider;

    [Inject]
    ILocalizationManager LocalizationManager;

    [Inject]
    IGameSparksManager GameSparksManager;

    [Inject]
    IExceptionHandler ExceptionHandler;

    [Inject]
    IUpdateManager UpdateManager;

    [Inject]
    IThrottledUpdateManager ThrottledUpdateManager;

    [Inject]
    ITimerManager TimerManager;

    [Inject]
    CurrentMatchParameters CurrentMatchParameters;

    [Inject]
    IGateServerManager GateServerManager;

    void Start()
	{
        // Clears earlier subscriptions so a second Start does not double the checks.
        Dispose();

        _disposables = new CompositeDisposable();

        Disabled = false;

        _latencyThreshold = _latencyThresholdMainMenu;

        SmartConsole.ObserveCommand("setdisconnect").Subscribe(_ => SetDisconnect()).AddTo(_disposables);

        if (IsInBattle)
        {
            if (!CurrentMatchParameters.SinglePlayer)
            {
                // Single-player battles keep the menu threshold and set up no pinging.
                _latencyThreshold = _latencyThresholdBattle;
                IBatchManager batchManager = InstanceProvider.Get<IBatchManager>();

                if(batchManager != null)
                {
                    int batchCount = 0;
                    _lastBatchReceivedTime = Time.realtimeSinceStartup;
                    batchManager.ObserveBatchReceived().Subscribe(_ => 
                    { 
                        batchCount++;
                        _lastBatchReceivedTime = Time.realtimeSinceStartup;
                    }).AddTo(_disposables);

                    UpdateManager.WhenAsObservable(() => 
                        {
                            // Opens after four batches or three seconds without one; a last batch
                            // at 10.0 s opens it at 13.0 s.
                            return batchCount >= 4 || Time.realtimeSinceStartup - _lastBatchReceivedTime > 3f;
                        })
                        .Subscribe(_ =>
                        {
                            // Ticks every four seconds; CheckPing enforces its own interval on top
                            // of this.
                            ThrottledUpdateManager.UpdateAsObservable(4f)
                                .Subscribe(_2 => CheckPing())
                                .AddTo(_disposables);
                        }).AddTo(_disposables);
                }
            }
        }
        else
        {
            _latencyThreshold = _latencyThresholdMainMenu;
            // First check outside battle is delayed by three seconds.
            TimerManager.ObserveAfter(3f)
                .Subscribe(_1 => {
                    ThrottledUpdateManager.UpdateAsObservable(4f)
                        .Subscribe(_2 => CheckPingWithMaintenance())
                        .AddTo(_disposables);
                })
                .AddTo(_disposables);
        }
    }

    private void CheckPingWithMaintenance()
    {
        // During maintenance no ping is sent, so the strike count cannot grow.
        if(GateServerManager.MaintenanceMode)
        {
            Debug.LogWarning("GATESERVER IN MAINTENENCE! CheckPing() is not run");
            return;
        }

        // _lastMaintenanceCheckTime starts at 0, so the first call refreshes status; after that at
        // most one refresh per 60 seconds, and other calls ping directly.
        var timePassed = Time.realtimeSinceStartup - _lastMaintenanceCheckTime;
        if (timePassed < _checkMaintenanceInterval )
        {
            CheckPing();
            return;
        }
        _lastMaintenanceCheckTime = Time.realtimeSinceStartup;

        Debug.Log("CheckPingWithMaintenance: With Maintenance Data");
        var maintenanceRequest = GateServerManager.GetUpdatedMaintenanceStatus();
        // Pings only once the refreshed status confirms maintenance is off.
        maintenanceRequest.Subscribe(_ =>
        {
            if(!GateServerManager.MaintenanceMode)
            {
                CheckPing();
            }
        }).AddTo(_disposables);
    }

    private void CheckPing()
	{
        var currentTime = Time.realtimeSinceStartup;
        var timePassed = currentTime - _lastCheckTime;
        var responseTimePassed = currentTime - _lastResponseReceivedTime;

        
        // Resetting both clocks means a full interval passes after loading before the next ping or
        // silence strike.
        if (IsLoading)
        {
            _lastCheckTime = Time.realtimeSinceStartup;
            _lastResponseReceivedTime = Time.realtimeSinceStartup;
            return;
        }
		

		// Keeps pings at least _checkInterval apart however often callers tick.
		if(timePassed < _checkInterval)
		{
			return;
		}

        
        // More than 8 s without a good reply is one strike; last reply at 20 s and a check at 29 s
        // gives 9 > 8. Both clocks reset so the next strike needs another 8 s.
        if(responseTimePassed > _checkInterval * 2f) // for no response from the check
        {        
            _pingTooHighCount++;
            _lastCheckTime = Time.realtimeSinceStartup;
            _lastResponseReceivedTime = Time.realtimeSinceStartup;
        }

        if(commandDisconnect) 
        {
            // Six exceeds the limit of five, so the loss path below runs in this same call.
            _pingTooHighCount = 6;
            commandDisconnect = false;
        }

		// _pingLimitReached limits this to one report until a fast reply clears it.
		if((_pingTooHighCount > _maximumPingRetries) && (_pingLimitReached == false))
		{
            GameSparksManager.ConnectionLost(IsInBattle);
			// Outside battle the client restarts only when the manager assumes the network is
			// unreachable.
			if(IsInBattle || GameSparksManager.AssumeNetworkNotReachable)
			{
				StartCoroutine(RestartClient());
			}
			_pingLimitReached = true;
			_lastCheckTime = Time.realtimeSinceStartup;
			return;
		}
		float pingTime = Time.time;

		GameSparksManager.SendRequestNoRetry("SaveData", "Ping", (bool result, string response) =>
        {
            if(result)
            {
                // Sent at 10.0 and answered at 10.6 gives 0.6, under the 0.8 battle threshold.
                pingTime = Time.time - pingTime;
                Debug.Log("PING TIME: " + pingTime);
				Debug.LogWarning("PING TIME WARNING: " + pingTime);
				if(pingTime <= _latencyThreshold)
                {
					_pingTooHighCount = 0;
					_pingLimitReached = false;
                    GameSparksManager.HideDisconnectMessage();
				}
				else
				{
					_pingTooHighCount++;
					Debug.LogWarning("PING TOO HIGH COUNT: " + _pingTooHighCount);
				}
                // Only successful replies move this clock, so failed requests are caught by the
                // silence rule above.
                _lastResponseReceivedTime = Time.realtimeSinceStartup;
			}
			else
			{
				Debug.LogWarning("PING NO INTERNET CONNECTION");
			}
		});
        _lastCheckTime = Time.realtimeSinceStartup;
    }

	private void Dispose()
	{
        if(_disposables != null)
        {	
		    _disposables.Dispose();
		    _disposables = null;
        }
        // Zero makes the first CheckPing after a restart pass the interval test at once.
        _lastCheckTime = 0;
        _checkInterval = 4.0f;
	}

	void OnDestroy()
    {
        Dispose();
    }

    private void SetDisconnect()
    {
        commandDisconnect = true;
    }

    private IEnumerator RestartClient()
    {
		// Four-second delay before asking the exception handler to restart.
		yield return new WaitForSeconds(4);
		ExceptionHandler.RestartClient("NetworkController.cs", true);
	}
}
