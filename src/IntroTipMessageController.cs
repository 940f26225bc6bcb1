/*
 * Animates a tutorial tooltip panel: TipIn(string, ...) sets the text, shows the panel and starts
 * two coroutines at once, the opening animation and TipOut, whose wait is counted from the call
 * rather than from the end of the opening. TipOut fades the text, collapses and hides the panel
 * and can advance the tutorial step. Shared flags carry the current tip's priority and an
 * early-close request between calls, and Update pulses the glow image while a tip is shown.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using Zenject;
using UnityEngine.UI;
using UniRx;

public class IntroTipMessageController : MonoBehaviour
{
    [SerializeField]
    RectTransform _panel;

    [SerializeField]
    Image _glowTooltip;

    [SerializeField]
    TextMeshProUGUI _tmp;

    [Inject(Id = "FromChildren")]
    TextMeshProUGUI Message;
    [Inject] ITutorialStepManager TutorialStepManager;

    int _totalCharacterCnt = 0;

    float _tipInDuration = 0.3f;
    float _tipOutDuration = 0.3f;
    float _waitDuration = 4.0f;

    float _openHeight = 340f;
    float _openWidth = 1040f;
    float _closeWidth = 280f;

    IEnumerator _tipOutIEnumerator;
    bool _tippedIn = false;
    /// <summary>
    /// True when the shown tip was requested with lowPriority, letting any later tip replace it.
    /// </summary>
    bool _currentPrioirtyIsLow = false;
    /// <summary>
    /// Set by InterruptTipOut to end TipOut's wait early; each TipIn call clears it, so an
    /// interrupt applies only to the tip already showing.
    /// </summary>
    bool _interruptableTiming = false;
    float _pingPongTime = 0f;

    Color _clearColor = new Color(1f, 1f, 1f, 0f);
    Color _whiteColor = new Color(1f, 1f, 1f, 1f);
    Color _textColor = new Color(0.286f, 0.956f, 0.956f, 0.8f);

    CompositeDisposable _disposable = new CompositeDisposable();
    CompositeDisposable _timerDisposable = new CompositeDisposable();

    [Inject]
    void OnInject()
    {
        // Placeholder text, then the panel is collapsed to zero size, hidden and its text made
        // transparent until the first tip.
        Message.text = "(empty)";
        GetComponentsInChildren<RectTransform>().ForEach(LayoutRebuilder.ForceRebuildLayoutImmediate);
        _panel.SetWidth(0f);
        _panel.SetHeight(0f);
        _panel.gameObject.SetActive(false);
        _tmp.color = _clearColor;
     }

    public void TipIn(string str, float waitDuration, bool lowPriority = false, bool progressIntro = false)
    {
        _interruptableTiming = false;
        //current priority is high, NEW low priority tip will not happen
        if (!_currentPrioirtyIsLow && _tippedIn && lowPriority)
        {
            return;
        }
        //stop previous animationEnumerator
        if (!_tipOutIEnumerator.IsNull())
        {
            // Stopping the pending TipOut keeps an earlier tip from closing the panel during the
            // new one.
            StopCoroutine(_tipOutIEnumerator);
        }

        _tippedIn = true;
        _panel.gameObject.SetActive(true);
        _pingPongTime = Time.time;

        _currentPrioirtyIsLow = lowPriority;
        _waitDuration = waitDuration;

        //Interrupt previous tip time
        _timerDisposable.Dispose();

        RectTransform tipRectTransform = gameObject.GetRectTransform();

        Message.text = str;

        if (tipRectTransform.IsAlive())
        {
            /*Tip Animation
     | - In
     || - Wait (4.0 for normal one)
     | - Out
     || - Wait (0.2 sec)
    */

            StartCoroutine(TipIn());
            // With a 4.0 s wait the text starts fading about 4.0 s after this call, since the 0.3
            // s opening and 0.4 s text fade run in parallel with the wait.
            _tipOutIEnumerator = TipOut(progressIntro);
            StartCoroutine(_tipOutIEnumerator);
        }
    }

    public void InterruptTipOut()
    {
        _interruptableTiming = true;
    }

    #region Animation Helper Function
    IEnumerator TipIn()
    {
        float timer = 0f;
        float tempWidth = 0f;
        float tempHeight = 0f;

        //const width
        float scaleDuration = _tipInDuration * 0.15f;

        _tmp.color = _clearColor;
        while (timer < scaleDuration)
        {
            timer += Time.deltaTime;
            // Unity's Mathf.Lerp clamps t to 0..1, so an overshooting timer on the last frame
            // stops at the target. With the 0.3 s opening this first phase lasts 0.3 * 0.15 =
            // 0.045 s.
            tempWidth = Mathf.Lerp(0f, _closeWidth, timer / scaleDuration);
            tempHeight = Mathf.Lerp(0f, _openHeight, timer / scaleDuration);

            _panel.SetWidth(tempWidth);
            _panel.SetHeight(tempHeight);

            yield return null;
        }

        _panel.SetWidth(_closeWidth);
        _panel.SetHeight(_openHeight);
        yield return null;

        timer = 0f;
        // The remaining 0.255 s widens the panel from 280 to 1040 at constant height.
        float remainingTipInDuration = _tipInDuration - scaleDuration;
        while (timer < remainingTipInDuration)
        {
            timer += Time.deltaTime;
            tempWidth = Mathf.Lerp(_closeWidth, _openWidth, timer / remainingTipInDuration);

            _panel.SetWidth(tempWidth);

            yield return null;
        }
        _panel.SetWidth(_openWidth);
        yield return null;

        timer = 0f;
        while (timer < 0.4f)
        {
            timer += Time.deltaTime;
            _tmp.color = Color.Lerp(_clearColor, _textColor, timer / 0.4f);
            yield return null;
        }
        _tmp.color = _textColor;
        yield return null;
    }

    IEnumerator TipOut(bool progressIntro)
    {
        float timer = 0f;

        // Waits _waitDuration seconds or until InterruptTipOut sets the flag, whichever comes
        // first.
        while (!_interruptableTiming && timer < _waitDuration)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        //get the text's current color
        Color tempColor = _tmp.color;
        // Fades from whatever color the text has now, so a tip cut short mid fade-in does not jump
        // to full color first.
        timer = 0f;
        while (timer < 0.2f)
        {
            timer += Time.deltaTime;
            _tmp.color = Color.Lerp(tempColor, _clearColor, timer / 0.2f);
            yield return null;
        }
        _tmp.color = _clearColor;

        timer = 0f;
        yield return null;

        float tempWidth = 0f;

        // Closing reverses the opening: 0.3 * 0.85 = 0.255 s narrowing from 1040 to 280, then 0.3
        // - 0.255 = 0.045 s shrinking both sides to zero.
        float tipUntilScaleDuration = _tipOutDuration * 0.85f;

        while (timer < tipUntilScaleDuration)
        {
            timer += Time.deltaTime;
            tempWidth = Mathf.Lerp(_openWidth, _closeWidth, timer / tipUntilScaleDuration);

            _panel.SetWidth(tempWidth);

            yield return null;
        }

        _panel.SetWidth(_closeWidth);

        yield return null;

        timer = 0f;
        float remainingTipOutDuration = _tipInDuration - tipUntilScaleDuration;
        while (timer < remainingTipOutDuration)
        {
            timer += Time.deltaTime;
            tempWidth = Mathf.Lerp(_closeWidth, 0f, timer / remainingTipOutDuration);
            float tempHeight = Mathf.Lerp(_openHeight, 0f, timer / remainingTipOutDuration);

            _panel.SetWidth(tempWidth);
            _panel.SetHeight(tempHeight);

            yield return null;
        }
        _panel.SetWidth(0f);
        _panel.SetHeight(0f);

        // Cleared only after the collapse, so while a high-priority tip is closing, low-priority
        // requests are still refused.
        _tippedIn = false;
        _panel.gameObject.SetActive(false);
        if (progressIntro)
        {
            TutorialStepManager.TriggerNext();
        }
        yield return null;
    }
    #endregion Animation Helper Function

    #region Tooltip Glow Animation
    void OnDisable()
    {
        _disposable.Dispose();
        _timerDisposable.Dispose();
    }

    void Update()
    {
        if (_tippedIn)
        {
            // PingPong over 1.5 runs 0 to 1.5 and back every 3 s and Lerp clamps above 1, so the
            // glow is full white from 1 s to 2 s and clear again at 3 s.
            _glowTooltip.color = Color.Lerp(_clearColor, _whiteColor, Mathf.PingPong(Time.time - _pingPongTime, 1.5f));
        }
    }
    #endregion Tooltip Glow Animation
}
