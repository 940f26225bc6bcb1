/*
 * Tracks match time and offers streams for countdown and tie-break. It also supports freezing and
 * thawing, flags that block cards and motion, and timer interruptions.
 */
using UniRx;
using UnityEngine;

public interface IMatchTimer {
    IObservable<Unit> ObserveTieBreakStarted();
    bool ExtensionReported { get; set; }
    bool BlockCardUse { get; }
    bool BlockHeroMotion { get; }
    float MatchTime { get; }
    bool InCountdown { get; }
    /// <summary>
    /// This may be null, so callers must handle having no elapsed time.
    /// </summary>
    float? TimeElapsed { get; }
    void FreezeTimer();
    void ThawTimer();
    bool TimerFrozen { get; }
    bool AddDeltaTime(long deltaTime);
    void TriggerTimerInterruption(int countdown);
    IObservable<Unit> ObserveCountDownFinished();
}
