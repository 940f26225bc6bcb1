/*
 * Popup that reveals a tutorial message with a width wipe, a colour fade and a shrink, then either
 * waits for a tap to advance the tutorial or closes itself after a delay. OnInject starts the
 * pop-in scale and, when the current battle state is a BattleGameState, takes its camera smoke
 * effect. Initialize then sets the upper-cased text, rebuilds the layout and starts the reveal.
 * With TriggerNext, a tap on the invisible button after 2.6 seconds fades the text out, pops the
 * popup and calls TriggerNext on the step manager. Without it, the popup pops after four scaled
 * seconds and does not advance the tutorial.
 */
using UnityEngine;
using Zenject;
using TMPro;
using TransformMessaging;
using UnityEngine.UI;
using System;
using System.Collections;
using UniRx;

public class TutorialMessagePopupController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize, IDisposable 
{
    [SerializeField]
    RectTransform _panel;

    [SerializeField]
    Button _invisibleButton;

    [Inject]
    IInstanceProvider InstanceProvider;

    [Inject]
    IGameTimeManager GameTimeManager;

    ParticleSystem _cameraSmokeHandle;
    bool _isInBattle;

    [Inject]
    ITutorialStepManager TutorialStepManager;

    [Inject(Id="FromChildren")]
    TextMeshProUGUI Message;

    [Inject(Id="FromComponent")]
    ObservableListener Listener;

    [Inject(Id="PopupStack")]
    IMenuStack PopupStack;

    [Inject]
    IUpdateManager UpdateManager;

    [Inject]
    ITouchInput TouchInput;

    [Inject]
    FrontEndReadySignal FrontEndReadySignal;

    public class Parameters
    {
        public string Message;
        public int PositionIndex;
        /// <summary>
        /// Defaults to true, so a caller that leaves it unset gets the tap-to-advance path.
        /// </summary>
        public bool TriggerNext = true;
    }

    Parameters Params { 
        get { 
            return (Parameters)MenuParams;
        }
    }

    /// <summary>
    /// Fetched from the instance provider on each access rather than cached.
    /// </summary>
    IBattleGameState BattleGameState {
        get {
            return InstanceProvider.Get<IBattleGameState>();
        }
    }
    
    /// <summary>
    /// Not readonly, because Dispose sets it to null and OnInject replaces it.
    /// </summary>
    CompositeDisposable _disposables = new CompositeDisposable ();

    Color _clearColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    Color _goalColor = new Color(0.38f, 0.396f, 0.41f, 1f);

    float _fadeDuration = 2f;
    float _wipeMaxWidth = 1100f;

    Vector3 _startScale = new Vector3(1.2f, 1.2f, 1.2f);
    Vector3 _originScale = new Vector3(1f, 1f, 1f);

    public void Initialize()
    {
        Message.text = Params.Message.ToUpper();
        GetComponentsInChildren<RectTransform>().ForEach(LayoutRebuilder.ForceRebuildLayoutImmediate);
        InitTutorialMessage();
    }

    public object MenuParams { get; set; }

    /// <summary>
    /// A second call finds null and does nothing.
    /// </summary>
    public void Dispose()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
            _disposables = null;
        }
    }

    [Inject]
    void OnInject()
    {
        // Disposing and recreating the set drops any subscriptions made by an earlier injection.
        Dispose();
        _disposables = new CompositeDisposable();

        if (_panel.IsAlive())
        {
            _panel.SetLocalScale(0.9f);
            Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f)
                  .Subscribe(f => {
                      if (_panel.IsAlive())
                      {
                          _panel.SetLocalScale(f);
                      }
                  }).AddTo(_disposables);
        }

        var battleGameState = BattleGameState as BattleGameState;

        if (battleGameState != null)
        {
            _isInBattle = true;
            _cameraSmokeHandle = battleGameState.CameraSmoke;
        }
    }

    void InitTutorialMessage()
    {
        if (Params.IsNull() || Params.PositionIndex.IsNull())
            return;

        if (gameObject.GetRectTransform().Find("Panel").IsNull())
            return;

        GameObject panel = gameObject.GetRectTransform().Find("Panel").gameObject;
        panel.GetRectTransform().anchoredPosition = new Vector2(-536.1f, -870);

        HandleTextFade();

        StartCoroutine(WaitAndEnableClick());

    }

    void HandleTextFade()
    {
        StopCoroutine(TextFadeIn());
        StartCoroutine(TextFadeIn());
    }

    IEnumerator TextFadeIn()
    {
        if (_cameraSmokeHandle)
        {
            _cameraSmokeHandle.Play();
        }

        float timer = 0;

        Message.color = _clearColor;

        _panel.SetWidth(0);

        _panel.localScale = _startScale;

        // Half a second of real time with clear text and a zero-width panel before the reveal
        // starts.
        yield return new WaitForSecondsRealtime(0.5f);
        
        float tempMaskWidth = 0;

        while(timer < _fadeDuration)
        {
            timer += Time.unscaledDeltaTime;
            Message.color = Color.Lerp(_clearColor, _goalColor, timer / _fadeDuration);
            // The panel width grows from 0 to 1100 over the two-second fade, so at 1 second it is
            // 550.
            tempMaskWidth = Mathf.Lerp(0, _wipeMaxWidth, timer / _fadeDuration);
            _panel.SetWidth(tempMaskWidth);
            // Dividing by _fadeDuration/1.2 makes the scale reach 1.0 at about 1.67 seconds, and
            // Lerp clamps it there for the rest; at 1 second t is 0.6, giving 1.2 - 0.2*0.6 =
            // 1.08.
            Message.transform.localScale = Vector3.Lerp(_startScale,_originScale, timer / (_fadeDuration/1.2f));
            yield return null;
        }

        Message.color = _goalColor;
        _panel.SetWidth(_wipeMaxWidth);
        Message.transform.localScale = _originScale;
        yield return null;
    }

    IEnumerator WaitAndEnableClick()
    {
        if(Params.TriggerNext)
        {
            // 2.6 real seconds covers the 0.5 s pause plus the 2 s reveal with 0.1 s spare, so
            // taps during the reveal are ignored.
            yield return new WaitForSecondsRealtime(2.6f);

            _invisibleButton.OnClickAsObservable().Subscribe(_ => {
                StartCoroutine(FadeOut());
            }).AddTo(_disposables);
        }
        else
        {
            // WaitForSeconds counts scaled time, unlike the other waits here, so this delay
            // stretches or stops with Time.timeScale.
            yield return new WaitForSeconds(4);
            
            PopupStack.PopMenu(true);

            if (_isInBattle) {
                if (_cameraSmokeHandle) {
                    _cameraSmokeHandle.Stop();
                }
            }
            yield return null;
        }
    }

    IEnumerator FadeOut()
    {
        StopCoroutine(TextFadeIn());

        float timer = 0;

        while(timer < 0.5f)
        {
            timer += Time.unscaledDeltaTime;
            Message.color = Color.Lerp(_goalColor, _clearColor, timer / 0.5f);
            yield return null;
        }

        Message.color = _clearColor;
        yield return null;
        // The popup is popped only once the text is fully clear, and then the tutorial is told to
        // advance.
        PopupStack.PopMenu(true);
        TutorialStepManager.TriggerNext();

        if (_isInBattle)
        {
            if (_cameraSmokeHandle)
            {
                _cameraSmokeHandle.Stop();
            }
        }
    }

    void OnDestroy()
    {
        Dispose();
    }

}//end TutorialMessagePopupController
