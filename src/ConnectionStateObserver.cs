/*
 * Watches a battle connection by timing the batches an IBatchManager receives (opponent) and sends
 * (local) against real time. Start resets state, opens a grace window, subscribes to both batch
 * streams and starts a one-second check loop. Each tick first pushes the deadlines forward while
 * GameSparksManager reports reconnecting or connection impossible, then may mark a local or an
 * opponent disconnect and raise the stopped event. Stop, ForceLoseAndQuit and OnInject all go
 * through Purge, which disposes the subscriptions and clears every time and flag.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

public class ConnectionStateObserver : IConnectionStateObserver
{
    [Inject]
    private IMenuStack MenuStack;

    [Zenject.Inject(Id = "PopupStack")]
    private IMenuStack PopupStack;

    [Inject]
    private IInstanceProvider InstanceProvider;

    [Inject]
    private INetworking Networking;

    [Inject]
    private IBattleMatchNetworking BattleNetworking;

    [Inject]
    private ITimerManager TimerManager;

    [Inject]
    private IGameSparksManager GameSparksManager;

    [Inject]
    private IUpdateManager UpdateManager;

    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;
    
    [Inject] 
    private IExceptionHandler ExceptionHandler;
    
    

    private CompositeDisposable _disposables;
    private IDisposable _registerDisposable;
    private IDisposable _focusTimeoutDisposable;

    /// <summary>
    /// Times come from Time.realtimeSinceStartup; a first-ping value below 0.1 means no batch has
    /// been seen yet, which Purge's reset to 0 sets up.
    /// </summary>
    private float _firstOpponentPingTime;
    private float _lastOpponentPingTime;
    private float _firstLocalPingTime;
    private float _lastLocalPingTime;
    private const float CheckPeriod = 1.0f;
    private const float OpponentDisconnectTimeout = 10.0f;
    private const float LocalDisconnectTimeout = 20.0f;







    private event System.Action _onConnectionStarted;
    private event System.Action _onConnectionStopped;

    public bool IsOpponentDisconnected { get; private set; }

    public bool IsLocalDisconnected { get; private set; }

    public bool IsBattleFullyStarted { get; private set; }

    public void Start()
    {
        Purge();

        _disposables = new CompositeDisposable();

        // Start needs a PeerId and an IBatchManager from the instance provider, and throws
        // ArgumentNullException without either.
        if (!BattleNetworking.PeerId.HasValue)
            throw new ArgumentNullException();

        // Puts each deadline in the future as a grace period: started at t=100, the opponent check
        // cannot fire before t=120 (110 + 10) and the local one not before t=140 (120 + 20).
        _lastOpponentPingTime = Time.realtimeSinceStartup + OpponentDisconnectTimeout;
        _lastLocalPingTime = Time.realtimeSinceStartup + LocalDisconnectTimeout;

        var batchManager = this.InstanceProvider.Get<IBatchManager>();

        if (batchManager != null)
        {
            batchManager.ObserveBatchReceived().Subscribe(_ =>
            {
                // Records the first received batch; later batches leave it alone because it is
                // then at least 0.1.
                if (_firstOpponentPingTime < 0.1f)
                {
                    _firstOpponentPingTime = Time.realtimeSinceStartup;
                }

                // Refreshes the last time only after the current deadline has passed and before it
                // is overdue by a further timeout: with last=110, a batch at 105 changes nothing,
                // one at 112 sets 112, and after 120 no batch refreshes it, so a detected
                // disconnect stays until CheckReconnection moves the time.
                if (Time.realtimeSinceStartup > _lastOpponentPingTime &&
                    Time.realtimeSinceStartup < _lastOpponentPingTime + OpponentDisconnectTimeout)
                {
                    _lastOpponentPingTime = Time.realtimeSinceStartup;
                }

                // Because the last time starts 10 seconds after Start, a first batch within 7
                // seconds of Start already puts last more than 3 seconds past first and sets the
                // flag.
                if (_lastOpponentPingTime > _firstOpponentPingTime + 3f && !IsBattleFullyStarted)
                {
                    IsBattleFullyStarted = true;
                }
            }).AddTo(_disposables);

            batchManager.ObserveBatchSent().Subscribe(_ =>
            {
                if (_firstLocalPingTime < 0.1f)
                {
                    _firstLocalPingTime = Time.realtimeSinceStartup;
                }

                if (Time.realtimeSinceStartup > _lastLocalPingTime &&
                    Time.realtimeSinceStartup < _lastLocalPingTime + LocalDisconnectTimeout)
                {
                    _lastLocalPingTime = Time.realtimeSinceStartup;
                }
            }).AddTo(_disposables);

            // Check - It's responsible to determine when is a good moment (if) to end the match
            Observable.Timer(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(CheckPeriod)).Subscribe(_ =>
            {
                // The first tick comes 5 seconds after Start, then one per CheckPeriod;
                // CheckReconnection runs first so its refreshed times apply to both disconnect
                // checks in the same tick.
                CheckReconnection();
                CheckLocalDisconnect();
                CheckOpponentDisconnect();
            }).AddTo(_disposables);
            
            _onConnectionStarted.SafeEvaluate();
        }
        else
            throw new ArgumentNullException();
    }

    private void CheckOpponentDisconnect()
    {
        // Needs at least one received batch and no local disconnect; the stopped event is raised
        // on every tick this holds, while the warning is logged only on the first.
        if (!IsLocalDisconnected && _firstOpponentPingTime >= 0.1f &&
            Time.realtimeSinceStartup > _lastOpponentPingTime + OpponentDisconnectTimeout)
        {
            if (!IsOpponentDisconnected)
            {
                // Logging
                if (IsBattleFullyStarted)
                {
                    Debug.LogWarning("CSO (inBattle): Disconnected in Check Opponent Disconnect");
                }
                else
                {
                    Debug.LogWarning("CSO (preBattle): Disconnected in Check Opponent Disconnect");
                }
            }

            IsOpponentDisconnected = true;

            _onConnectionStopped.SafeEvaluate();
        }
    }

    private void CheckLocalDisconnect()
    {
        // Same test for sent batches with the longer LocalDisconnectTimeout; it is blocked once
        // the opponent is marked, and since it runs first in a tick, a local disconnect in turn
        // blocks the opponent check.
        if (!IsOpponentDisconnected && _firstLocalPingTime >= 0.1f &&
            Time.realtimeSinceStartup > _lastLocalPingTime + LocalDisconnectTimeout)
        {
            IsLocalDisconnected = true;
            
            _onConnectionStopped.SafeEvaluate();
        }
    }

    private void CheckReconnection()
    {
        // While reconnecting, keeps both clocks fresh so neither check fires; the extra 2 seconds
        // on the opponent time also stops batches in the next 2 seconds from refreshing it, by the
        // window rule above.
        if (GameSparksManager.Reconnecting || GameSparksManager.ConnectionImpossible)
        {
            _lastLocalPingTime = Time.realtimeSinceStartup;
            _lastOpponentPingTime = Time.realtimeSinceStartup + 2f;
        }
    }

    public void Stop()
    {
        Purge();
    }


    public void ForceLoseAndQuit()
    {
        // Sets the flags before raising the stopped event, so handlers must read them during the
        // event: Stop then purges and resets both to false.
        IsLocalDisconnected = true;
        IsOpponentDisconnected = false;

        _onConnectionStopped.SafeEvaluate();

        Stop();
    }

    public IObservable<Unit> ObserveConnectionStarted()
    {
        return Observable.FromEvent(
            e => _onConnectionStarted += e,
            e => _onConnectionStarted -= e);
    }

    public IObservable<Unit> ObserveConnectionStopped()
    {
        return Observable.FromEvent(
            e => _onConnectionStopped += e,
            e => _onConnectionStopped -= e);
    }

    public void OnApplicationFocus(bool focus)
    {
    }

    /// <summary>
    /// Tolerates repeated calls because each disposable is nulled after disposal; zeroing the times
    /// restores the no-batch-seen marker.
    /// </summary>
    void Purge()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
            _disposables = null;
        }

        if (_focusTimeoutDisposable != null)
        {
            _focusTimeoutDisposable.Dispose();
            _focusTimeoutDisposable = null;
        }

        _firstOpponentPingTime = 0f;
        _lastOpponentPingTime = 0f;
        _firstLocalPingTime = 0f;
        _lastLocalPingTime = 0f;

        IsOpponentDisconnected = false;
        IsLocalDisconnected = false;
        IsBattleFullyStarted = false;
    }

    [Inject]
    void OnInject()
    {
        Purge();

        if (_registerDisposable != null)
        {
            _registerDisposable.Dispose();
        }

        // Registers this object under IConnectionStateObserver with the instance provider,
        // disposing the handle of any earlier registration first.
        _registerDisposable = this.InstanceProvider.Register<IConnectionStateObserver>(this);
    }

    void OnDestroy()
    {
        Purge();
    }
}
