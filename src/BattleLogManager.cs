/*
 * Replays a match's history so a client that joins late, or a spectator, catches up with a running
 * battle. Server log packets arrive in a script message and are fed to the local networking layer
 * in sections, split at match-stage markers that MatchSync looks up. Batches that arrive in the
 * meantime are buffered. After the "StartCountdown" stage, the remaining packets and then the
 * buffered batches are replayed two per timer tick at four times game speed with sound effects
 * muted. Once replay ends, time and sound are restored and live batches pass straight through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using ModestTree;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;

public class BattleLogManager : IBattleLogManager, IDisposable
{
	/// <summary>
	/// Server log packets from the latest BattleLogMessage, consumed from the front as they are
	/// replayed.
	/// </summary>
	List<LogPacket> _serversLog = new List<LogPacket>();
	/// <summary>
	/// Batches buffered until replay finishes, emitted in arrival order through _lastIndex.
	/// </summary>
	List<byte[]> _receivedBatches = new List<byte[]>();
	/// <summary>
	/// Once true, incoming batches bypass the buffer and ApplyBatches stops rescheduling itself.
	/// </summary>
	bool _logApplied;
	/// <summary>
	/// Replay ticks come every 0.2 / 4 = 0.05 s, and Time.timeScale is 4 while catching up.
	/// </summary>
	float _logApplyingInterval = 0.2f;
	float _timeMultiplier = 4f;
	bool _soundState;
	event System.Action _onGetLogReady;
	event System.Action<byte[]> _onBatchReceived;
	event System.Action _onLogAppliyed;

	[Inject] SmartConsole SmartConsole;
	[Inject] IBattleMatchNetworking BattleMatchNetworking;
    [Inject] IUpdateManager UpdateManager;
    [Inject] ITimerManager TimerManager;
    [Inject] CurrentMatchParameters CurrentMatchParameters;
    [Inject] IInstanceProvider InstanceProvider;
    [Inject] IAudioManager AudioManager;

	int _lastIndex;
	/// <summary>
	/// Number of leading entries the last StartApplyingReceivedPackets pass walked through,
	/// including the marker it stopped on; MatchSync removes exactly that many.
	/// </summary>
	int _countLogElementBeforeMatchSync;
	long _deltaTimeForTimerSync = 700; // to reduce timer diff between client and server
	bool _isReadingServerLogStarted;
    long _deltaTimeFromServer;
    long _deltaTimeLocal;
    bool _canUpdateTime;

    CompositeDisposable _disposables = new CompositeDisposable();
	/// <summary>
	/// Holds only the self-rescheduling tick of ApplyServerPacketsAfterCountDown, so disposing it
	/// ends that loop without touching other subscriptions.
	/// </summary>
	CompositeDisposable _serverPacketsDisposible = new CompositeDisposable();
	/// <summary>
	/// Counts how often each stage value has been seen. It is not cleared between passes, so a
	/// value seen once in each of two passes reaches two.
	/// </summary>
	Dictionary<string, int> _matchSyncDict = new Dictionary<string, int>();

	public BattleLogManager()
    {
    }

	public IObservable<Unit> ObserveGetLog()
    {
		return Observable.FromEvent(
			e => _onGetLogReady += e,
			e => _onGetLogReady -= e );
    }

	public IObservable<Unit> ObserveLogAppliyed()
	{
		return Observable.FromEvent(
			e => _onLogAppliyed += e,
			e => _onLogAppliyed -= e );
	}

	public IObservable<byte[]> ObserveBatchReceived()
    {
		return Observable.FromEvent<byte[]>(
			e => _onBatchReceived += e,
			e => _onBatchReceived -= e );
    }

    public void GetLog()
    {
        // Resets all replay state so each request starts from scratch.
        Initialization();

        // Spectators ask the realtime server for the log and wait for OnMessageReceived to signal
        // readiness; players signal at once.
        if (CurrentMatchParameters.SpectatorMode)
        {
            StartGettingLog();
        }
        else
        {
            Functional.SafeEvaluate(_onGetLogReady);
        }
    }

	/// <summary>
	/// On the first call it replays entries up to the second sighting of a stage value. It then
	/// finds the packet whose data equals syncParameter, replays it and drops the walked prefix.
	/// </summary>
	public void MatchSync(string syncParameter)
	{
		if (_serversLog.IsEmpty())
		{
			Debug.LogWarning("BattleLogManager::MatchSync - server log is empty");
			return;
		}

        // If that first pass finds no stage marker, it clears the log and starts batch replay,
        // leaving nothing to sync.
        if (!_isReadingServerLogStarted)
        {
            StartApplyingReceivedPackets();
            _isReadingServerLogStarted = true;
            if (_serversLog.IsEmpty())
            {
                return;
            }
        }

		var isFindSyncParameter = false;
		LogPacket logPacket = _serversLog[_serversLog.Count - 1];
		for (var i = 0; !isFindSyncParameter && i < _serversLog.Count; i++)
		{
			var log = _serversLog[i];

			if (log.OpCode == (int)OpCodes.MatchStage && log.Data.Equals(syncParameter))
			{
				logPacket = log;
			    isFindSyncParameter = true;
			}
		}

		if (!isFindSyncParameter)
		{
            Debug.LogError("MatchSync parameter [" + syncParameter + "] is missing from the server logs!");

            //A desperate try to repair it
            TimerManager.ObserveAfter(0.25f).Subscribe(() => this.MatchSync(syncParameter));
            return;
		}

		OnPacketReceived(logPacket.OpCode, logPacket.Code, logPacket.Data);
		// Drops the entries already replayed, up to and including the marker that stopped the last
		// pass.
		_serversLog.RemoveRange(0, _countLogElementBeforeMatchSync);

		// StartCountdown switches to fast catch-up, replaying the remaining server packets first
		// and then the buffered batches. Any other marker just replays up to the next repeated
		// marker.
		if (syncParameter == "StartCountdown")
	    {
			Time.timeScale = _timeMultiplier;
            SuppressBattleSFX();
			if (_serversLog.IsEmpty())
			{
				ApplyBatches();
			}
			else
			{
                ApplyServerPacketsAfterCountDown();
			}
		}
		else
	    {
			StartApplyingReceivedPackets();
	    }
	}

	private void Initialization()
	{
		_serversLog.Clear();
        _receivedBatches.Clear();
        _logApplied = false;
        _serverPacketsDisposible = new CompositeDisposable();
        _matchSyncDict = new Dictionary<string, int>();

        _lastIndex = 0;
        _countLogElementBeforeMatchSync = 0;
        _isReadingServerLogStarted = false;
        _deltaTimeFromServer = 0;
        _deltaTimeLocal = 0;
	    _canUpdateTime = false;
	}

	private void OnPacketReceived(int opCode, int? code, string data)
	{
		BattleMatchNetworking.ReceivePacketLocaly(opCode, code, data);
	}

    private void StartGettingLog()
    {
        _receivedBatches.Clear();
        GameSparksRTUnity.Instance.SendData((int)OpCodes.GetLog, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, new RTData(), new int[0]);
    }

	/// <summary>
	/// Walks the log from the start, replaying ordinary packets and skipping AssembleTeamReady
	/// markers, and stops at the first stage value whose running count reaches two. If no other
	/// stage marker appears, the log is discarded and buffered batches are replayed instead.
	/// </summary>
	private void StartApplyingReceivedPackets()
	{
        bool isAllParametersReceivedFromServer = false;
        _countLogElementBeforeMatchSync = 0;
        foreach (var serverLog in _serversLog)
        {
            _countLogElementBeforeMatchSync++;
            if(serverLog.OpCode == (int)OpCodes.MatchStage && serverLog.Data == "AssembleTeamReady")
            {
                continue;
            }

            if (serverLog.OpCode == (int)OpCodes.MatchStage)
            {
                var count = 0;
                isAllParametersReceivedFromServer = true;
                _matchSyncDict.TryGetValue(serverLog.Data, out count);
                count++;
                _matchSyncDict[serverLog.Data] = count;
                if(count == 2)
                {
                    break;
                }
                continue;
            }
            OnPacketReceived(serverLog.OpCode, serverLog.Code, serverLog.Data);
        }

        if(!isAllParametersReceivedFromServer)
        {
            _serversLog.Clear();
            ApplyBatches();
        }
	}

    /// <summary>
    /// Schedules the next tick before working, then replays at most two packets from the front.
    /// When the log is empty it starts batch replay and disposes the pending tick, which ends the
    /// loop.
    /// </summary>
    private void ApplyServerPacketsAfterCountDown()
    {
        if (_serversLog.IsEmpty())
        {
            ApplyBatches();
            _serverPacketsDisposible.Dispose();
            return;
        }

        TimerManager.ObserveAfter(_logApplyingInterval / _timeMultiplier).Subscribe(() => this.ApplyServerPacketsAfterCountDown()).AddTo(_serverPacketsDisposible);

        for (var i = 0; i < 2; i++)
        {
            if (_serversLog.IsEmpty())
            {
                ApplyBatches();
                _serverPacketsDisposible.Dispose();
                return;
            }

            var serversLog = _serversLog.First();
            OnPacketReceived(serversLog.OpCode, serversLog.Code, serversLog.Data);
            _serversLog.Remove(serversLog);
        }
    }

	/// <summary>
	/// Emits up to two buffered batches per tick. When none are left it marks the log applied and
	/// clears the buffer; one second later it restores time scale and sound and raises the applied
	/// event. Later calls return at once.
	/// </summary>
	private void ApplyBatches()
	{
		if (_logApplied)
		{
			return;
		}

		TimerManager.ObserveAfter(_logApplyingInterval / _timeMultiplier).Subscribe(() => this.ApplyBatches()).AddTo(_disposables);

		for (var i = 0; i < 2; i++)
		{
			if (_lastIndex >= _receivedBatches.Count)
			{
				_logApplied = true;
				_receivedBatches.Clear();
                TimerManager.ObserveAfter(1f).Subscribe(() =>
			    {
			        Time.timeScale = 1f;
                    RestoreBattleSFX();
			        Functional.SafeEvaluate(_onLogAppliyed);
			    }).AddTo(_disposables);
			    
				return;
			}

			Functional.SafeEvaluate(_onBatchReceived, _receivedBatches[_lastIndex++]);
		}
	}

	public void Dispose()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
    }

	[Inject]
	private void OnInject()
	{
		ScriptMessage.Listener += OnMessageReceived;

		BattleMatchNetworking.ObserveReceiveBatch().Subscribe(OnBatchReceived).AddTo(_disposables);
	    BattleMatchNetworking.ObserveGettingDeltaTimeFromTimerToGettingLog().Subscribe(OnGetDeltaTimeFromTimerToGettingLog).AddTo(_disposables);

	    UpdateManager.UpdateAsObservable().Subscribe(() => UpdateDeltaTimeFromCountDownToEndReadinLog()).AddTo(_disposables);
    }

    void UpdateDeltaTimeFromCountDownToEndReadinLog()
    {
        if (_canUpdateTime)
        {
            // Accumulates frame time in milliseconds; a 0.016 s frame adds 16.
            _deltaTimeLocal += (long)(Time.deltaTime * 1000);
        }
    }

    /// <summary>
    /// Adds server delay, local elapsed time and a fixed 700 ms to the match timer; for example
    /// 1200 + 300 + 700 = 2200 ms.
    /// </summary>
    public void UpdateTimerAfterReadingLogs()
    {
        _canUpdateTime = false;
        
        var deltaTime = _deltaTimeFromServer + _deltaTimeLocal;
        deltaTime += _deltaTimeForTimerSync;

        var matchTimer = InstanceProvider.Get<IMatchTimer>();
        matchTimer.AddDeltaTime(deltaTime);

        if (!CurrentMatchParameters.SpectatorMode)
        {
            // Whole seconds left of a five-second window: 3.7 s elapsed gives 5 - 3 = 2, and more
            // than six seconds gives a negative value.
            var registrationDelay = 5 - (int)matchTimer.TimeElapsed.Value;
            matchTimer.TriggerTimerInterruption(registrationDelay);
        }
    }

	void OnGetDeltaTimeFromTimerToGettingLog(string deltaTime)
	{
	    _deltaTimeFromServer = long.Parse(deltaTime);
        
        _canUpdateTime = true;

        UpdateTimerAfterReadingLogs();
	}

	/// <summary>
	/// Buffers batches until replay is done, then forwards each one as it arrives.
	/// </summary>
	void OnBatchReceived(byte[] batch)
	{
		if (_logApplied)
		{
			Functional.SafeEvaluate(_onBatchReceived, batch);
		}
		else
		{
			_receivedBatches.Add(batch);
		}
	}

	void OnMessageReceived(ScriptMessage message)
	{
		if (!message.ExtCode.Equals("BattleLogMessage"))
        {
            return;
        }

        // Each log message replaces the previous log rather than appending to it.
        _serversLog.Clear();
        
        JToken batchToken;
        if (!JObject.Parse(message.Data.JSON).TryGetValue("batch", out batchToken))
        {
            // A message without a batch field throws instead of signalling readiness.
            throw new Exception("batch : field result is not parsed");
        }

        var logs = batchToken.ToObject<List<LogPacket>>();
        _serversLog.AddRange(logs);

		Functional.SafeEvaluate(_onGetLogReady);

	}

    private void SuppressBattleSFX()
    {
        // Remembers the current mute setting so RestoreBattleSFX puts it back.
        _soundState = AudioManager.SoundEffectMute;
        AudioManager.SoundEffectMute = true;
    }

    private void RestoreBattleSFX()
    {
        AudioManager.SoundEffectMute = _soundState;
    }
}
