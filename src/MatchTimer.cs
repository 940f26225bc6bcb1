/*
 * Tracks elapsed match time and drives the battle's timeline from it: the opening countdown, the
 * time-left notifications, the tie-break extension and the end of the match. A start signal calls
 * Begin, which starts the countdown that releases the card and hero blocks, sets the start time
 * and subscribes OnUpdate. OnUpdate adds the wall-clock difference since the previous frame to
 * _elapsedTime and compares it, in minutes, against thresholds below MatchTime. A timer
 * interruption can replace Begin's countdown with one of its own. Events for the tie-break and the
 * finished countdown are exposed as observables.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Newtonsoft.Json;


public class MatchTimer : IMatchTimer, IDisposable
{
    private event Action _onTieBreakStarted;
    private event Action _finishedCountdownAction;
    public bool ExtensionReported
    {
        get;
        set;
    }

    public bool BlockCardUse
    {
        get;
        private set;
    }

    public bool BlockHeroMotion
    {
        get;
        private set;
    }

    private int _tempCountDown = 3;

    private float? _matchTime_cached;
    public DateTime StartTime { get; private set; }
    public float MatchTime
    {
        get
        {            
            if (!_matchTime_cached.HasValue)
            {
                // The design value in minutes plus 0.105 minutes (6.3 s); it is read once and
                // cached until the tie-break or the tutorial overwrites it.
                _matchTime_cached = DesignDataManager.GetCachedValue<float>("MatchTimer.MatchTimeMinutes") + 0.105f;
            }
            return _matchTime_cached.Value;
        }
        private set
        {
            _matchTime_cached = value;
        }
    }

    public float MatchTimeInSeconds
    {
        get { return MatchTime * 60; }
    }

    public bool InCountdown
    {
        // The comparison is in seconds on both sides. A null TimeElapsed
        // (before Begin) makes this false.
        get { return TimeElapsed <= MatchTimeInSeconds; }
    }

    public float? TimeElapsed
    {
        get 
        {
            if(_elapsedTime.HasValue)
               return (float) _elapsedTime.Value.TotalSeconds;
            return null;
        }
    }
    private TimeSpan? _elapsedTime;

    private DateTime _prevServerTime;
    private DateTime _epochOrigin;

    public void FreezeTimer()
    {
        _timerFrozen = true;
    }

    public void ThawTimer()
    {
        if (CurrentMatchParameters.UseMatchTimer)
        {
            _timerFrozen = false;
        }
    }


    public bool TimerFrozen
    {
        // The timer also counts as frozen until the opening countdown has finished.
        get { return _timerFrozen || !_countdownFinished; }
    }

    /// <summary>
    /// Replaces the elapsed time with the minute, second and millisecond parts of the given
    /// milliseconds, so 90500 gives 1 min 30.5 s; it returns true.
    /// </summary>
    public bool AddDeltaTime(long deltaTime)
    {
        var ret = true;
        var milliSec = Convert.ToDouble(deltaTime);
        var milli = TimeSpan.FromMilliseconds(milliSec).Milliseconds;

        var ssec = TimeSpan.FromMilliseconds(milliSec).Seconds;
        var sMinutes = TimeSpan.FromMilliseconds(milliSec).Minutes;

        _elapsedTime = new TimeSpan(0, 0, sMinutes, ssec, milli);
        return ret;
    }

    /// <summary>
    /// In minutes: the final countdown starts about 11 s before the end, the tie-break check about
    /// 3 s before, and card use is blocked about 1 s before.
    /// </summary>
    const float kFinalCountDownStartTime = 0.18333f;
    const float kExtensionCheckMarginTime = 0.05f;
    const float kOneSecondInMinutes = 0.01667f;

    bool _isOngoingDraw = false;
    bool _tieBreakChecked = false;
    bool _tieBreakStarted = false;

    bool _countdownFinished = false;
    const int StartCountDown = 5;

    bool _timeLeftPlayed_2 = false;
    bool _timeLeftPlayed_1 = false;
    bool _finalCountdownPlayed = false;
    bool _matchEnded = false;
    bool _timerFrozen = false;
    bool _timerInterruptionTriggered = false;
    bool _isInitialGameSinglePlayer = false;

    private void OnUpdate()
    {
        if (_elapsedTime == null)
        {
            return;
        }
        // Single player started as such uses local game time offset from the injection moment;
        // otherwise the clock is server time.
        var currTime = (CurrentMatchParameters.SinglePlayer && _isInitialGameSinglePlayer) ? (_epochOrigin + TimeSpan.FromSeconds(Time.time)) : ServerTime.Time;
        // While paused or frozen, the previous time still moves forward, so that the paused span
        // is never added to the elapsed time later.
        if (GameTimeManager.Paused || _timerFrozen)
        {
            _prevServerTime = currTime;
            return;
        }

        _elapsedTime += (currTime - _prevServerTime);
        _prevServerTime = currTime;
        // Thresholds are checked from the latest down, so each frame enters only one branch, and
        // the flags make each notification play once.
        if (_elapsedTime.Value.TotalMinutes > MatchTime)
        {
            if (!_matchEnded)
            {
                BattleGameState.EndMatch(null);
                _matchEnded = true;
            }
        }
        else if (_elapsedTime.Value.TotalMinutes > (MatchTime - kOneSecondInMinutes))
        {
            if (!BattleGameState.MatchWillEnd)
            {
                BattleGameState.MatchWillEnd = true;
                BlockCardUse = true;
            }
        }
        else if (_elapsedTime.Value.TotalMinutes > (MatchTime - kExtensionCheckMarginTime))
        {
            // The first frame inside the margin only samples whether the match is a draw; a later
            // frame starts the extension if it was a draw or an extension has already been
            // reported.
            if (!_tieBreakChecked)
            {
                _tieBreakChecked = true;
                _isOngoingDraw = BattleGameState.IsOngoingDraw;
            }
            else if (!_tieBreakStarted && !BattleGameState.MatchWillEnd)
            {
                if (_isOngoingDraw || ExtensionReported)
                {
                    _onTieBreakStarted.SafeEvaluate();
                    _tieBreakStarted = true;
                    BattleNotificationController.CancelNotification();
                    _finalCountdownPlayed = false;
                    MessageQueue.AddMessage(LocalizationManager.Localize("match_extended"));
                    MessageQueue.AddMessage(LocalizationManager.Localize("match_powerdown"));
                    // With a MatchTime of 3.105 and the 0.5 default, MatchTime becomes 3.555;
                    // because the final-countdown flag was reset, the final countdown plays again
                    // before the new end.
                    MatchTime = MatchTime + DesignDataManager.GetCachedValue<float>("MatchTimer.ExtendedMatchTimeMinutes", 0.5f) - kExtensionCheckMarginTime;
                    ExtensionReported = true;
                    BatchManager.ReportMatchExtension();
                }
            }
        }
        else if (_elapsedTime.Value.TotalMinutes > (MatchTime - kFinalCountDownStartTime))
        {
            if (!_finalCountdownPlayed)
            {
                BattleNotificationController.PlayFinalCountdown();
                _finalCountdownPlayed = true;
            }
        }
        else if (_elapsedTime.Value.TotalMinutes > (MatchTime - 1.0f))
        {
            if (!_timeLeftPlayed_1)
            {
                BattleNotificationController.PlayTimeLeft(1);
                _timeLeftPlayed_1 = true;
            }
        }
        else if (_elapsedTime.Value.TotalMinutes > (MatchTime - 2.0f))
        {
            if (!_timeLeftPlayed_2)
            {
                BattleNotificationController.PlayTimeLeft(2);
                _timeLeftPlayed_2 = true;
            }
        }
    }


    public void TriggerTimerInterruption(int countdown)
    {

        {
            // A negative countdown is clamped to 0. Begin's pending countdown is cancelled and the
            // flag stops a later Begin from starting one, so this countdown alone releases the
            // blocks.
            if (countdown < 0)
            {
                countdown = 0;
            }
            _beginDisposables.Dispose();
            _timerInterruptionTriggered = true;
            TimerManager.ObserveAfter(countdown).Subscribe(delegate
            {
                BlockCardUse = false;
                BlockHeroMotion = false;
                _countdownFinished = true;
                _finishedCountdownAction.SafeEvaluate();
            }).AddTo(_disposables);
            BattleNotificationController.PlayIntro(countdown);
        }
    }

    [Inject]
    CurrentMatchParameters CurrentMatchParameters;
    [Inject]
    BattleNotificationController BattleNotificationController;
    [Inject]
    IDesignDataManager DesignDataManager;
    [Inject]
    ITimerManager TimerManager;
    [Inject]
    IBattleGameState BattleGameState;
    [Inject]
    StartBattleSignal StartBattleSignal;
    [Inject]
    IServerTime ServerTime;
    [Inject]
    IUpdateManager UpdateManager;
    [Inject]
    IInstanceProvider InstanceProvider;
    [Inject]
    IGameTimeManager GameTimeManager;
    [Inject]
    IBattleState BattleState;
    [Inject]
    IMessageQueue MessageQueue;
    [Inject]
    ILocalizationManager LocalizationManager;
    [Inject]
    IBatchManager BatchManager;

    CompositeDisposable _disposables = new CompositeDisposable();
    CompositeDisposable _beginDisposables = new CompositeDisposable();

    [Inject]
    void OnInject()
    {
        // Reference time for the single-player clock, which adds Time.time to it.
        _epochOrigin = DateTime.UtcNow;

        // A match without a match timer is frozen here, and ThawTimer refuses to unfreeze it.
        if (CurrentMatchParameters.IsAlive() && !CurrentMatchParameters.UseMatchTimer)
        {
            FreezeTimer();
        }
        // The registration and the start-signal subscription are released together in Dispose.
        InstanceProvider.Register<IMatchTimer>(this).AddTo(_disposables);
        StartBattleSignal.AsObservable.Subscribe(_ => Begin()).AddTo(_disposables);
    }

    void Begin()
    {
        ExtensionReported = false;
        BlockCardUse = true;
        BlockHeroMotion = true;
        // A tutorial keeps the default 3-second countdown and an 8-minute match; any other match
        // counts down 5 seconds.
        if (!CurrentMatchParameters.IsTutorial)
        {
            _tempCountDown = StartCountDown;
        }
        if (!_timerInterruptionTriggered)
        {
            TimerManager.ObserveAfter(_tempCountDown).Subscribe(delegate
            {
                BlockCardUse = false;
                BlockHeroMotion = false;
                _countdownFinished = true;
                _finishedCountdownAction.SafeEvaluate();
            }).AddTo(_beginDisposables);
            BattleNotificationController.PlayIntro(_tempCountDown);
        }
        StartTime = CurrentMatchParameters.SinglePlayer ? (_epochOrigin + TimeSpan.FromSeconds(Time.time)) : ServerTime.Time;
        _isInitialGameSinglePlayer = CurrentMatchParameters.SinglePlayer;
        if (CurrentMatchParameters.IsTutorial)
        {
            MatchTime = 8.0f;
        }
        // Elapsed time starts at zero from the start time, which makes TimeElapsed non-null and
        // lets OnUpdate begin counting.
        _prevServerTime = StartTime;
        _elapsedTime = new TimeSpan(0);
        UpdateManager.UpdateAsObservable().Subscribe(_ => OnUpdate()).AddTo(_disposables);
    }

    public IObservable<Unit> ObserveTieBreakStarted()
    {
        // Each subscriber is attached to the private event and receives a Unit each time the
        // tie-break starts.
        return Observable.FromEvent((Action e) => _onTieBreakStarted += e,
                                    (Action e) => _onTieBreakStarted -= e);
    }

    public IObservable<Unit> ObserveCountDownFinished()
    {
        return Observable.FromEvent((Action e) => _finishedCountdownAction += e,
                                    (Action e) => _finishedCountdownAction -= e);
    }

    /// <summary>
    /// Cancels the per-frame update, any pending countdown callbacks and the instance registration.
    /// </summary>
    public void Dispose()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
        if (_beginDisposables != null)
        {
            _beginDisposables.Dispose();
        }
    }
}
