/*
 * Shows one tooltip at a time. Show hides the tooltip previously tracked in the static
 * _currentTooltip, activates this one, raises _onShow, and subscribes to touch release and to hero
 * changes so that it hides itself later. Nothing is shown while the top of the menu stack or the
 * popup stack carries a UseCardController or ChestOpenController. Tooltips with _hasBackground ask
 * a sibling TooltipBackgrounds for a small or large background, depending on how many children are
 * active, and pass the parent to the enclosing ScrollRectEx. Cleanup disposes the subscriptions
 * and hides backgrounds before each show and on destroy.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

public class Tooltip : MonoBehaviour
{
    /// <summary>
    /// True means a background is shown and no open sound plays; false means the sound plays and
    /// there is no background.
    /// </summary>
    public bool _hasBackground;
    /// <summary>
    /// When true, no release subscription is made, so the tooltip stays until another tooltip
    /// replaces it, the hero changes, or it is destroyed.
    /// </summary>
    public bool _staySelectedOnRelease;

    [Inject]
    private ITouchInput TouchInput;

    [Inject]
    private IMenuStack MenuStack;

    [Inject(Id = "PopupStack")]
    private IMenuStack PopupStack;

    [Inject]
    private IDesignDataManager DesignDataManager;

    [Inject]
    private IAudioManager AudioManager;

    [Inject]
    private IDecksManager DecksManager;

    /// <summary>
    /// Static and shared by every Tooltip instance, which is how showing one tooltip hides the
    /// previous one.
    /// </summary>
    private static Tooltip _currentTooltip = null;

    private event Action _onShow;

    private IDisposable _disposable;
    private IDisposable _disposable2;

    /// <summary>
    /// Emits Unit each time Show raises _onShow, after this tooltip has been activated.
    /// </summary>
    public IObservable<Unit> ObserveShow()
    {
        return Observable.FromEvent(
            h => _onShow += h,
            h => _onShow -= h);
    }

    public void Show()
    {
        // tooltips do not work on last card in foes into action
        // tooltips do not work on ChestOpen popup
        // hide tooltips if onTop menu is either of that 2 type
        if ((MenuStack.Count > 0 && (MenuStack.CurrentMenu.GetComponent<UseCardController>() != null || MenuStack.CurrentMenu.GetComponent<ChestOpenController>() != null)) ||
            (PopupStack.Count > 0 && PopupStack.CurrentMenu != null &&(PopupStack.CurrentMenu.GetComponent<UseCardController>() != null || PopupStack.CurrentMenu.GetComponent<ChestOpenController>() != null)))
        {
            return;
        }

        if (!_hasBackground)
        {
            // The design data key is read with a fallback audio path for when no value is cached.
            string tooltipSFX = DesignDataManager.GetCachedValue<string>(
                "GeneralTooltip.Open.AudioBlockPath",
                "Audio/AudioBlocks/ded/damien/damien_laugh");
            AudioManager.PlaySFX(tooltipSFX, null, 1f);
        }

        // _currentTooltip still holds the previous tooltip here, possibly this same one, in which
        // case it is turned off and turned back on just below.
        if (CanRemoveTooltip())
        {
            _currentTooltip.HideBackgrounds();
            _currentTooltip.gameObject.SetActive(false);
        }

        _currentTooltip = this;

        gameObject.SetActive(true);
        Functional.SafeEvaluate(_onShow);

        // Drops this instance's earlier subscriptions so that showing it again does not stack
        // handlers; it also hides backgrounds, which are re-shown further down.
        Cleanup();

        var showTime = Time.time;

        if (!_staySelectedOnRelease)
        {                       
            _disposable = TouchInput.ObserveRelease().Subscribe(_ =>
            {
                // The 0.2 s guard keeps the release that ends the opening tap from closing the
                // tooltip: if it is shown at 10.0, a release at 10.1 is ignored and one at 10.5
                // hides it.
                if (((Time.time - showTime) > 0.2f) && CanRemoveTooltip())
                {
                    HideBackgrounds();
                    gameObject.SetActive(false);
                }
            });
        }
        // A hero change hides the tooltip even when _staySelectedOnRelease is set and without
        // asking CanRemoveTooltip.
        _disposable2 = DecksManager.ObserveHeroChanged().Subscribe(_ =>
        {
            HideBackgrounds();
            gameObject.SetActive(false);
        });

        // _currentTooltip is this instance at this point, so its own flag is read.
        if (_currentTooltip._hasBackground)
        {
            var activeChildCount = CountActiveChild();
            // For example, one active child gets the small background and two or more get the
            // large one.
            if (activeChildCount <= 1)
            {
                ShowSmallBackgrounds();
            }
            else
            {
                ShowLargeBackgrounds();
            }
        }

        // The two writes cancel out, leaving the position unchanged while still assigning it
        // twice.
        transform.position += new Vector3(0,1f,0);
        transform.position -= new Vector3(0,1f,0);
    }

    /// <summary>
    /// Can be called repeatedly, because each field is set to null after it is disposed.
    /// </summary>
    private void Cleanup()
    {
        HideBackgrounds();

        if (_disposable != null)
        {
            _disposable.Dispose();
            _disposable = null;
        }

        if (_disposable2 != null)
        {
            _disposable2.Dispose();
            _disposable2 = null;
        }
    }

    void OnDestroy()
    {
        Cleanup();
    }

    /// <summary>
    /// Counts children by activeSelf, whatever the state of their ancestors.
    /// </summary>
    private int CountActiveChild()
    {
        var count = transform.childCount;
        int actives = 0;
        for (int i = 0; i < count; i++)
        {
            actives+= gameObject.transform.GetChild(i).gameObject.activeSelf == true? 1 : 0;
        }
        return actives;
    }

    /// <summary>
    /// Uses only the first sibling (this object included) that has TooltipBackgrounds; without a
    /// ScrollRectEx above, only the background changes.
    /// </summary>
    private void ShowSmallBackgrounds()
    {
        var parent = gameObject.transform.parent;
        var sibilingsCount = parent.childCount;
        TooltipBackgrounds tooltipBackgrounds = null;
        for (var i = 0; i < sibilingsCount; i++)
        {
            tooltipBackgrounds = parent.GetChild(i).gameObject.GetComponent<TooltipBackgrounds>();
            if (!tooltipBackgrounds.IsNull())
            {
                tooltipBackgrounds.ShowSmall();
                var scroll = gameObject.GetComponentInParents<UnityEngine.UI.Extensions.ScrollRectEx>();
                if(scroll == null){
                    break;
                }
                var scrollingElement = scroll.content;
                scroll.DisposeScroll();
                scrollingElement.position += new Vector3(0,1f,0);
                scrollingElement.position -= new Vector3(0,1f,0);
                scroll.ScrollTo(parent.GetRectTransform(), scrollingElement);

                break;
            }
        }
    }

    /// <summary>
    /// Matches ShowSmallBackgrounds with the large image and also logs an error when the loop finds
    /// no TooltipBackgrounds, since only then is the last value read null.
    /// </summary>
    private void ShowLargeBackgrounds()
    {
        var parent = gameObject.transform.parent;
        var sibilingsCount = parent.childCount;
        TooltipBackgrounds tooltipBackgrounds = null;
        for (var i = 0; i < sibilingsCount; i++)
        {
            tooltipBackgrounds = parent.GetChild(i).gameObject.GetComponent<TooltipBackgrounds>();
            if (!tooltipBackgrounds.IsNull())
            {
                tooltipBackgrounds.ShowLarge();
                var scroll = gameObject.GetComponentInParents<UnityEngine.UI.Extensions.ScrollRectEx>();
                if(scroll == null){
                    break;
                }
                var scrollingElement = scroll.content;
                scroll.DisposeScroll();
                scrollingElement.position += new Vector3(0,1f,0);
                scrollingElement.position -= new Vector3(0,1f,0);
                scroll.ScrollTo(parent.GetRectTransform(), scrollingElement);

                break;
            }
        }

        if(tooltipBackgrounds.IsNull()){
            Debug.LogError("Tooltip Backgrounds is missing");
        }
    }

    /// <summary>
    /// Requires a parent transform; hides the first TooltipBackgrounds found among the siblings and
    /// does nothing if there is none.
    /// </summary>
    private void HideBackgrounds()
    {
        var parent = gameObject.transform.parent;
        var sibilingsCount = parent.childCount;
        TooltipBackgrounds tooltipBackgrounds = null;
        for (var i = 0; i < sibilingsCount; i++)
        {
            tooltipBackgrounds = parent.GetChild(i).gameObject.GetComponent<TooltipBackgrounds>();
            if (!tooltipBackgrounds.IsNull())
            {
                tooltipBackgrounds.Hide();
                break;
            }
        }
    }

    /// <summary>
    /// Checks the tracked tooltip, not this one, and refuses while the menu stack is popping.
    /// </summary>
    private bool CanRemoveTooltip()
    {
        if (!ObjectExtension.IsAlive(_currentTooltip))
        {
            return false;
        }
        if(MenuStack.Popping)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Zenject calls this after injection, so every tooltip starts hidden with its backgrounds off.
    /// </summary>
    [Inject]
    void OnInject()
    {
        HideBackgrounds();
        gameObject.SetActive(false);
    }
}
