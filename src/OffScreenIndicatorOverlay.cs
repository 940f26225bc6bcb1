/*
 * Keeps an indicator arrow at the screen edge when its tracked point leaves the viewable area, and
 * toggles the owner's camera view. In each LateUpdate it resets the child to the overlay's
 * position and pushes it back inside the panel's viewable rectangle. It shows the child only if it
 * had to be moved, then turns it to point from the overlay toward the clamped spot. While
 * activated, the child stays frozen where it was when activation began, and the object stays
 * enabled while it is either showing or activated. A static flag records whether any overlay holds
 * the camera; it is cleared at start and when the match is about to end or has ended.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using UniRx;

public class OffscreenIndicatorOverlay : MonoBehaviour
{
    [SerializeField] private GameObject _child;

    [Inject] private IUpdateManager UpdateManager;
    [Inject] private IOverlayPanel OverlayPanel;
	[Inject] private IBattleGameState BattleGameState;
	[Inject] private ITutorialStepManager TutorialStepManager;
	
	private CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// Shared by every overlay instance, unlike the per-instance _activated.
    /// </summary>
    public static bool AnyOverlayActivated = false;

    private bool _activated = false;
    private Vector3 _activatedPosition;
    private bool _showing = false;

    public OffscreenIndicator Owner { get; set; }

    public void TriggerCameraToggle()
    {
        (BattleGameState as BattleGameState).CameraToggle.Deactivate();

        Hide();
    }

    public void Activate()
    {
		// Activation is refused once the match is ending or has ended, or once the tutorial is
		// done.
		if (BattleGameState.MatchWillEnd || BattleGameState.MatchEnded || TutorialStepManager.TutorialDone)
		{
			return;
		}
		AnyOverlayActivated = true;
        Owner.Activate();
        
        _activated = true;
        // Stores the child's current position, so LateUpdate keeps it there while activated.
        _activatedPosition = _child.transform.position;
    }

    public void Deactivate()
    {
        if (BattleGameState.MatchWillEnd || BattleGameState.MatchEnded || TutorialStepManager.TutorialDone)
		{
			return;
		}
		AnyOverlayActivated = false;
        Owner.Deactivate();
        
        _activated = false;
        // The object stays enabled if damage is still showing it.
        if (!_showing)
        {
            gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        _showing = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _showing = false;
        // An activated overlay stays visible when the show timer runs out.
        if (!_activated)
        {
            gameObject.SetActive(false);
        }
    }

	private void LateUpdate()
    {
        if (_activated)
        {
            _child.transform.position = _activatedPosition;
            return;
        }

        _child.transform.localPosition = Vector3.zero;
        _child.transform.rotation = Quaternion.identity;

        Rect screenRect = OverlayPanel.ViewableRect;
        Rect childRect = _child.GetRectTransform().WorldRect();
        bool show = false;
        // Each axis is clamped once: for example, a child rect starting at x = -40 against a
        // screen xMin of 0 is shifted right by 40.
        if (childRect.xMin < screenRect.xMin)
        {
            _child.transform.ShiftX(screenRect.xMin - childRect.xMin);
            show = true;
        }
        else if (childRect.xMax > screenRect.xMax)
        {
             _child.transform.ShiftX(screenRect.xMax - childRect.xMax);
            show = true;
        }
        if (childRect.yMin < screenRect.yMin)
        {
             _child.transform.ShiftY(screenRect.yMin - childRect.yMin);
            show = true; 
        }
        else if (childRect.yMax > screenRect.yMax)
        {
             _child.transform.ShiftY(screenRect.yMax - childRect.yMax);
            show = true;
        }

        // The arrow appears only when a shift was needed, meaning the tracked point lies off
        // screen.
        _child.gameObject.SetActive(show);

        Vector3 vector = _child.transform.position - transform.position;
        // Atan2 gives the direction from the overlay to the clamped child; a child straight to the
        // right gives 0 radians, which becomes a 90 degree turn about the forward axis.
        float angle = Mathf.Atan2(vector.y, vector.x);

        _child.transform.rotation = Quaternion.AngleAxis(Mathf.Rad2Deg * angle + 90f, Vector3.forward);
	}
	
	private void OnDestroy()
	{
		if (_disposables != null)
		{
			_disposables.Dispose();
			_disposables = null;
		}
		// Deactivating on destroy hands the camera back to the hero.
		if (_activated)
		{
			Deactivate();
		}
	}

	private void Start()
	{
		if (_disposables == null)
		{
			_disposables = new CompositeDisposable();
		}
		AnyOverlayActivated = false;
		
        // Clears the shared flag once the match is ending or has ended, because Deactivate returns
        // early at that point and would leave the flag set.
        this.UpdateManager.WhenAsObservable(() => BattleGameState.MatchWillEnd || BattleGameState.MatchEnded)
        .Subscribe(_ =>
        {
            AnyOverlayActivated = false;
        })
        .AddTo(_disposables);
	}
}
