/*
 * Shows battle notices on one text label: an intro countdown that ends in a "fight" label, a
 * ten-step final countdown that ends in a match-over label, and minutes-left notices. Each public
 * Play method disposes the shared subscription group and starts a new one, so a new notice stops
 * the timers and animations of the one before it. Countdown ticks once a second and, when it ends,
 * raises a private event; IntroCountdown and FinalCountdown watch that event through
 * ObserveCountComplete to show their closing label. When the match ends, the label is hidden and
 * pending work is disposed.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

public class BattleNotificationController : MonoBehaviour
{
  [Inject] ILocalizationManager LocalizationManager;

	public TextMeshProUGUI CountdownTimer;
  public AnimationClip CountdownAnim;

  private IDisposable _matchEndDisposable;

  private const string kCountdownAudioPath = "Audio/AudioBlocks/ui/ui_counter";
  [Inject] CurrentMatchParameters CurrentMatchParameters;
  [Inject] IAudioManager AudioManager;
  [Inject] IBattleGameState BattleGameState;
  [Inject] IUpdateManager UpdateManager;
  [Inject] ITimerManager TimerManager;

  /// <summary>
  /// Holds the subscriptions of the current notice, so one Dispose stops all of them. It is
  /// replaced rather than cleared.
  /// </summary>
  private CompositeDisposable _disposables = new CompositeDisposable();
  /// <summary>
  /// Read by PlayAudio. It is set to true whenever a countdown completes.
  /// </summary>
  bool _audioEnabled = true;

  /// <summary>
  /// Do runs before Delay, so the scale eases from 0 to 1 straight away with elastic overshoot.
  /// Only the completion is held back 0.2 seconds, which keeps the label at full size before the
  /// next step of a Concat. The Medium and Long variants differ only in that hold.
  /// </summary>
  IObservable<Unit> wobbleStart()
  {
    return Easing.ObservableEase(Easing.Function.ElasticEaseOut, 0.3f, 0f, 1f)
                 .Do(SetNotificationScale)
                 .AsUnitObservable()
                 .Delay(TimeSpan.FromSeconds(0.2f));
  }
  IObservable<Unit> wobbleStartMedium()
  {
    return Easing.ObservableEase(Easing.Function.ElasticEaseOut, 0.3f, 0f, 1f)
                 .Do(SetNotificationScale)
                 .AsUnitObservable()
                 .Delay(TimeSpan.FromSeconds(1f));
  }
  IObservable<Unit> wobbleStartLong()
  {
    return Easing.ObservableEase(Easing.Function.ElasticEaseOut, 0.3f, 0f, 1f)
                 .Do(SetNotificationScale)
                 .AsUnitObservable()
                 .Delay(TimeSpan.FromSeconds(2f));
  }
  /// <summary>
  /// Shrinks the label linearly from full size to zero, which hides it without disabling the text.
  /// </summary>
  IObservable<Unit> wobbleFinish()
  {
    return Easing.ObservableEase(Easing.Function.Linear, 0.2f, 1f, 0f)
                 .Do(SetNotificationScale)
                 .AsUnitObservable();
  }

  /// <summary>
  /// Hides the label by zero scale and swaps in an empty group, so later notices start clean.
  /// </summary>
  public void CancelNotification()
  {
    SetNotificationScale(0f);
    if (_disposables != null) _disposables.Dispose();
    _disposables = new CompositeDisposable();
  }

  public void PlayIntro(int countdown)
  {
    if (_disposables != null) _disposables.Dispose();
    _disposables = new CompositeDisposable();

    IntroCountdown(countdown);
  }

  public void PlayFinalCountdown()
  {
    if (_disposables != null) _disposables.Dispose();
    _disposables = new CompositeDisposable();

    FinalCountdown();
  }
  public void PlayTimeLeft(int minutes)
  {
    if (_disposables != null) _disposables.Dispose();
    _disposables = new CompositeDisposable();

    TimeLeft(minutes);
  }

  /// <summary>
  /// Emits at once and then every second. Each tick shows total and then decrements it, while
  /// TakeUntil polls the captured total. With total 3 the label shows 3, 2, 1, 0, and the sequence
  /// completes once total reaches -1.
  /// </summary>
  void Countdown(int total)
  {
    CountdownTimer.enabled = true;

    Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
              .TakeUntil(UpdateManager.WhenAsObservable(() => total < 0))
              .DoOnCompleted(() =>
              {
                // Audio stays enabled once a countdown has completed, so the closing notice and
                // later notices play with sound.
                _audioEnabled = true;
                // Callers subscribe through ObserveCountComplete right after calling Countdown,
                // which is in time because completion comes after the last tick.
                _onCountComplete.SafeEvaluate();
              })
              .Subscribe(_ =>
              {
                CountdownTimer.text = total.ToString();
                total--;

                // Each tick starts its own sound, pop-in and shrink sequence.
                Observable.Concat(
                  PlayAudio(),
                  wobbleStart(),
                  wobbleFinish())
                .Subscribe()
                .AddTo(_disposables);
              })
              .AddTo(_disposables);
  }

  void IntroCountdown(int countdown)
  {
    // With intro notices off, no countdown runs and no "fight" label follows.
    if (!CurrentMatchParameters.ShowIntroNotifications)
    {
      CountdownTimer.enabled = false;
      return;
    }

    TimerManager.ObserveAfter(0.25f)
                .Subscribe(_ =>
                {
                  CountdownTimer.enabled = true;
                  CountdownTimer.fontSize = 300;

                  Countdown(countdown);

                  ObserveCountComplete()
                    .Subscribe(_1 =>
                    {
                      CountdownTimer.fontSize = 200f;
                      CountdownTimer.text = LocalizationManager.Localize("fight");

                      // The trailing one-second wait keeps the text enabled a moment after it
                      // shrinks.
                      Observable.Concat(
                        PlayAudio(),
                        wobbleStart(),
                        wobbleFinish(),
                        TimerManager.ObserveAfter(1f))
                      .DoOnCompleted(() =>
                      {
                        CountdownTimer.enabled = false;
                      })
                      .Subscribe()
                      .AddTo(_disposables);
                    })
                    .AddTo(_disposables);
                })
                .AddTo(_disposables);
  }

  void FinalCountdown()
  {
    CountdownTimer.enabled = true;
    CountdownTimer.fontSize = 300;
    // The text's object needs an Animation component; CountdownAnim plays on it alongside the
    // count from 10.
    CountdownTimer.gameObject.GetComponent<Animation>().clip = CountdownAnim;
    CountdownTimer.gameObject.GetComponent<Animation>().Play();
    Countdown(10);

    ObserveCountComplete()
      .Subscribe(_ =>
      {
        CountdownTimer.fontSize = 150f;
        CountdownTimer.text = LocalizationManager.Localize("match_over");

        Observable.Concat(
          PlayAudio(),
          wobbleStartLong(),
          wobbleFinish())
        .DoOnCompleted(() =>
        {
          CountdownTimer.enabled = false;
        })
        .Subscribe()
        .AddTo(_disposables);
      })
      .AddTo(_disposables);
  }

  void TimeLeft(float minutes)
  {
    CountdownTimer.enabled = true;
    CountdownTimer.fontSize = 100f;

    // The 1.001 threshold picks the plural key for more than one minute. For example, 2 gives
    // "minutes_left" and 1 gives "minute_left".
    if(minutes > 1.001f)
    {
      CountdownTimer.text = minutes.ToString() + " " + LocalizationManager.Localize("minutes_left");

      Observable.Concat(
        PlayAudio(),
        wobbleStartMedium(),
        wobbleFinish())
      .DoOnCompleted(() =>
      {
        CountdownTimer.enabled = false;
      })
      .Subscribe()
      .AddTo(_disposables);
    }
    else
    {
      CountdownTimer.text = minutes.ToString() + " " + LocalizationManager.Localize("minute_left");


      Observable.Concat(
        PlayAudio(),
        wobbleStartMedium(),
        wobbleFinish())
      .DoOnCompleted(() =>
      {
        CountdownTimer.enabled = false;
      })
      .Subscribe()
      .AddTo(_disposables);
    }
  }

  void SetNotificationScale(float scale)
  {
    CountdownTimer.transform.localScale = new Vector3(1f, 1f, 1f) * scale;
  }

  /// <summary>
  /// The match-end subscription is kept apart from the group, so Play and Cancel calls never drop
  /// it.
  /// </summary>
  void OnDestroy()
  {
    if (_disposables != null) _disposables.Dispose();
    if (_matchEndDisposable != null) _matchEndDisposable.Dispose();
  }

  /// <summary>
  /// When audio is off, it emits a single unit so Concat chains move straight on to the animation.
  /// </summary>
  IObservable<Unit> PlayAudio()
  {
    if (_audioEnabled)
    {
      return Observable.Just(() =>
      {
        AudioManager.PlaySFX(kCountdownAudioPath);
      });
    }

    return Observable.ReturnUnit();
  }

  [Inject]
  void OnInject()
  {
    CountdownTimer.enabled = false;

    // On match end the group is disposed but not replaced. The next Play call creates a new one.
    _matchEndDisposable = BattleGameState.ObserveMatchEnded()
                                         .Subscribe(_ =>
                                         {
                                           CountdownTimer.enabled = false;

                                           if (_disposables != null) _disposables.Dispose();
                                         });
  }

  /// <summary>
  /// Each subscription adds a handler to the event, and disposing the subscription removes that
  /// handler.
  /// </summary>
  IObservable<Unit> ObserveCountComplete()
  {
    return Observable.FromEvent((Action e) => _onCountComplete += e,
                                (Action e) => _onCountComplete -= e);
  }
  event Action _onCountComplete;
}
