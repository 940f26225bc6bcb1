/*
 * Holds the small and large background images for a tooltip and shows one of them with an eased
 * scale and alpha, or instantly when _backgroundFadeInTime is zero or less. The ease subscriptions
 * are collected in _disposables, which OnInject creates and CleanUp disposes on re-injection and
 * on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;

public class TooltipBackgrounds : MonoBehaviour
{
    [Header("Background Images")]
    [SerializeField]
    private Image _smallBackgroundImage;
    [SerializeField]
    private Image _largeBackgroundImage;
    [SerializeField]
    private float _backgroundFadeInTime;

    /// <summary>
    /// Disposing it stops any ease that is still running.
    /// </summary>
    private CompositeDisposable _disposables;

    public Image SmallBackgroundImage { get { return _smallBackgroundImage; } }
    public Image LargeBackgroundImage { get { return _largeBackgroundImage; } }

    public void ShowSmall()
    {
        if (!_smallBackgroundImage.IsNull())
        {
            // Scale and alpha are set before the image is activated, and then the eased values
            // drive both.
            _smallBackgroundImage.transform.SetLocalScale(0.3f);
            _smallBackgroundImage.SetAlpha(0f);
            _smallBackgroundImage.gameObject.SetActive(true);
            if (_backgroundFadeInTime > 0f)
            {
                    // Each emitted value f is used as both the scale and the alpha.
                    Easing.ObservableEase(Easing.Function.ExponentialEaseInOut, _backgroundFadeInTime, 0.2f, 1f).Subscribe(f =>
                {
                    _smallBackgroundImage.transform.SetLocalScale(f);
                    _smallBackgroundImage.SetAlpha(f);
                }).AddTo(_disposables);
            }
            else
            {
                _smallBackgroundImage.transform.SetLocalScale(1f);
                _smallBackgroundImage.SetAlpha(1f);
            }
        }
    }

    public void ShowLarge()
    {
        if (!_largeBackgroundImage.IsNull())
        {
            // Unlike ShowSmall, alpha is not reset before activation, and scale is set only after
            // the image is active.
            _largeBackgroundImage.gameObject.SetActive(true);
            _largeBackgroundImage.transform.SetLocalScale(0.9f);
            if (_backgroundFadeInTime > 0f)
            {
                    Easing.ObservableEase(Easing.Function.ExponentialEaseInOut, _backgroundFadeInTime, 0.2f, 1f).Subscribe(f =>
                {
                    _largeBackgroundImage.transform.SetLocalScale(f);
                    _largeBackgroundImage.SetAlpha(f);
                }).AddTo(_disposables);
            }
            else
            {
                _largeBackgroundImage.transform.SetLocalScale(1f);
                _largeBackgroundImage.SetAlpha(1f);
            }
        }
    }

    /// <summary>
    /// Turns both images off but leaves running eases in _disposables alive.
    /// </summary>
    public void Hide()
    {
        if (!_smallBackgroundImage.IsNull())
        {
            _smallBackgroundImage.gameObject.SetActive(false);
        }
        if (!_largeBackgroundImage.IsNull())
        {
            _largeBackgroundImage.gameObject.SetActive(false);
        }
    }

    [Inject]
    void OnInject()
    {
        // Disposes subscriptions from an earlier injection before a fresh collection replaces
        // them; the object is then activated so its images can be shown.
        CleanUp();
        _disposables = new CompositeDisposable();
        gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        CleanUp();
    }

    private void CleanUp()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
        // Set to null after disposal so a second CleanUp does not dispose it again.
        _disposables = null;
    }
}
