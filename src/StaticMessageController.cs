/*
 * Shows one upper-cased message in a side panel that slides between a collapsed height and an
 * expanded height. The first ChangeText fades the whole canvas group in and then hands off to
 * SlideSideUI; later calls go straight to SlideSideUI. SlideSideUI flips _open and animates toward
 * the matching end of _sideUIRange. When closing, it fades the text out before shrinking; when
 * opening, it grows first and fades the text in afterwards. _transitioning stops ToggleUI from
 * starting a second slide mid-animation, and all timing uses unscaled time, so it runs even when
 * Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using Zenject;

public class StaticMessageController : MonoBehaviour
{
    [SerializeField]
    RectTransform _staticMessageContainer;

    [SerializeField]
    TextMeshProUGUI _tmp;

    [SerializeField]
    CanvasGroup _canvasGroup;

    [SerializeField]
    Button _button;

    /// <summary>
    /// Flipped at the start of each slide, so it names the state the panel is heading to, not the
    /// one it was in.
    /// </summary>
    bool _open;
    bool _transitioning;
    bool _introduced;

    /// <summary>
    /// min is the collapsed container height and max is the expanded one, both passed to SetHeight.
    /// </summary>
    MinMax _sideUIRange = new MinMax(142, 270);

    public void ChangeText(string str)
    {
        _tmp.text = str.ToUpper();
        // Setting this to false means the next SlideSideUI flips it to true and expands, so a new
        // message always ends with the panel open.
        _open = false;
        _canvasGroup.interactable = false;

        if (_introduced == false)
        {
            StartCoroutine(IntroduceStaticMessage());
        }
        else
        {
            StartCoroutine(SlideSideUI());
        }
    }

    private IEnumerator IntroduceStaticMessage()
    {
        Color tempColor = _tmp.color;
        tempColor.a = 0;
        _tmp.color = tempColor;
        // Starts collapsed so that the slide ToggleUI begins next grows from min to max.
        _staticMessageContainer.SetHeight(_sideUIRange.min);
        float timer = 0f;
        float introDuration = 0.2f;
        while (timer < introDuration)
        {
            timer += Time.unscaledDeltaTime;
            _canvasGroup.alpha = Mathf.Lerp(0, 1, timer / introDuration);
            yield return null;
        }

        _canvasGroup.alpha = 1;
        _introduced = true;
        ToggleUI();
        yield return null;
    }

    public void ToggleUI()
    {
        if (!_transitioning)
        {
            StopCoroutine(SlideSideUI());
            StartCoroutine(SlideSideUI());
        }
    }

    public void ToggleOff()
    {
        _canvasGroup.interactable = false;
        // Set to true so that SlideSideUI flips it to false and the panel collapses whatever state
        // it was in.
        _open = true;
        StopCoroutine(SlideSideUI());
        StartCoroutine(SlideSideUI());
    }

    IEnumerator SlideSideUI()
    {   
        _transitioning = true;
        var currentUIHeight = _staticMessageContainer.GetHeight();
       
        // Example: after ChangeText sets false, this becomes true and the goal height is 270; the
        // next toggle makes it false and the goal is 142.
        _open = !_open;
        float goalUIHeight;

        if (_open)
        {
            goalUIHeight = _sideUIRange.max;
        }
        else
        {
            goalUIHeight = _sideUIRange.min;            
        }

        float timer = 0f;

        if (!_open)
        {   
            var currentColor = _tmp.color;
            var clearColor = currentColor;
            clearColor.a = 0;

            while (timer < 0.3f)
            {
                timer += Time.unscaledDeltaTime;
                _tmp.color = Color.Lerp(currentColor, clearColor, timer / 0.3f);
                yield return null;
            }

            _tmp.color = clearColor;
            timer = 0f;
            yield return null;
        }
        
        while (timer < 0.3f)
        {
            timer += Time.unscaledDeltaTime;
            _staticMessageContainer.SetHeight(Mathf.Lerp(currentUIHeight, goalUIHeight, timer / 0.3f));
            yield return null;
        }

        _staticMessageContainer.SetHeight(goalUIHeight);
        // Clicks are re-enabled as soon as the height settles, before the text fade-in has
        // finished.
        _canvasGroup.interactable = true;
        yield return null;

        if (_open)
        {
            var currentColor = _tmp.color;
            var fullColor = currentColor;
            fullColor.a = 1;
            timer = 0f;

            while (timer < 0.3f)
            {
                timer += Time.unscaledDeltaTime;
                _tmp.color = Color.Lerp(currentColor, fullColor, timer / 0.3f);
                yield return null;
            }

            _tmp.color = fullColor;
            timer = 0f;
            yield return null;
        }

        _transitioning = false;
    }

    [Inject]
    void OnInject()
    {
        GetComponentsInChildren<RectTransform>().ForEach(LayoutRebuilder.ForceRebuildLayoutImmediate);
        _canvasGroup.alpha = 0;
        _canvasGroup.interactable = false;
    }
}//end StaticMessageController
