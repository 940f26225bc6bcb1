/*
 * Animates a hint overlay while it is enabled. After a half-second wait it fades the canvas group
 * in, then repeatedly moves the overlay toward a point below its start and pulses the arrow glow,
 * both driven by curves over _duration seconds. Disabling the object ends the loop and stops the
 * coroutine.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class OverlayMovement : MonoBehaviour
{
    bool _isMoving;

    [SerializeField]
    Image _glowArrow;

    [SerializeField]
    AnimationCurve _glowCurve;

    [SerializeField]
    AnimationCurve _arrowPosCurve;

    [SerializeField]
    float _duration = 5;

    [SerializeField]
    CanvasGroup _canvasGroup;

    Color _glowClearColor = new Color(1, 1, 1, 0);
    Color _glowFillColor = new Color(1, 1, 1, 0.7f);
    bool _hasGlow;
    Coroutine _moveRoutine;

    void OnEnable()
    {
        _isMoving = true;
        // Starts transparent so nothing shows during the initial wait.
        _canvasGroup.alpha = 0;
        _moveRoutine = StartCoroutine(MoveOverlay());
    }

    void OnDisable()
    {
        _isMoving = false;
        if (_moveRoutine != null)
            StopCoroutine(_moveRoutine);
        _moveRoutine = null;
    }

    IEnumerator MoveOverlay()
    {
        yield return new WaitForSeconds(0.5f);
        // 1. GetOriginPos
        var overlayRectTransform = GetComponent<RectTransform>();
        var originPos = overlayRectTransform.anchoredPosition3D;
        // 2. MakeGoalPos
        var goalPos = originPos - overlayRectTransform.up * overlayRectTransform.GetHeight() / 4 * overlayRectTransform.localScale.y;
        // 3. 화살표 Invisible
        _glowArrow.color = _glowClearColor;

        // 들어오는 연출
        float timer = 0;
        var introDuration = 0.4f;

        while(timer < introDuration)
        {
            // Unscaled time keeps the animation running when the game's time scale is zero.
            timer += Time.unscaledDeltaTime;
            _canvasGroup.alpha = Mathf.Lerp(0f, 1f, timer / introDuration);
            yield return null;
        }

        _canvasGroup.alpha = 1f;
        
        yield return null;

        if (_glowArrow.IsNull() == false)
            _hasGlow = true;

        timer = 0;

        // repeat
        while (_isMoving)
        {
            // 2. MoveOverlay
            timer += Time.unscaledDeltaTime;
            // Curves are sampled at timer/_duration. Once the timer passes _duration it resets to
            // 0, restarting the cycle.
            overlayRectTransform.anchoredPosition3D = Vector3.Lerp(originPos, goalPos, _arrowPosCurve.Evaluate(timer / _duration));

            // 3. GlowArrow
            if (_hasGlow)
            {
                _glowArrow.color = Color.Lerp(_glowClearColor, _glowFillColor, _glowCurve.Evaluate(timer / _duration));
            }

            // 3. repeat
            if (timer > _duration)
            {
                timer = 0;
            }
            yield return null;
        }
    }
}
