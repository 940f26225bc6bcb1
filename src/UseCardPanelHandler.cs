/*
 * Drives one use-card panel's hover, drag-over and click selection on top of a shared
 * UseCardController. Each frame Update checks controller state and the mouse against _collider. It
 * eases the panel's instance between the two positions captured from _collider and _collider_main
 * and reports enter, exit and select events to the controller. Once the controller has an
 * auto-shift pending, this handler stops responding until Init runs again. Init resets all state
 * and subscriptions and is called both on injection and in Start.
 */
using UnityEngine;
using UniRx;
using Zenject;

public class UseCardPanelHandler : MonoBehaviour
{
    [Inject]
    private ITimerManager TimerManager;

    [SerializeField]
    private UseCardController _controller;
    [SerializeField]
    private PrefabReference  _useCardPanel;
    [SerializeField]
    private BoxCollider2D _collider;
    [SerializeField]
    private BoxCollider2D _collider_main;

    /// <summary>
    /// Update re-reads both original positions on its first two passes after Init, picking up any
    /// collider movement in those frames.
    /// </summary>
    private int _adjCount = 2;
    
    private Vector3 _originalMainCardPosition;
    private Vector3 _originalCardPosition;
    private bool _isEasing;
    private bool _mouseOver;
    private bool _wasHoldingOnTop;
    private bool _pendingReceived;
    private CompositeDisposable _disposables;

    private void Update()
    {
        if (_pendingReceived)
            return;

        // The first frame that sees a pending auto-shift latches _pendingReceived. Only the chosen
        // panel eases to the main position, and from then on Update returns at once.
        if (_controller.AutoShiftPending && !_pendingReceived)
        {
            _pendingReceived = true;
            if (_controller.CardChosen == _useCardPanel)
            {
                StartEasingToward(_originalMainCardPosition);
            }
            return;
        }

        if (_adjCount > 0)
        {
            _originalMainCardPosition = _collider_main.transform.position;
            _originalCardPosition = _collider.transform.position;
            _adjCount--;
        }

        // While another panel is chosen, this panel's instance is pinned to its original position
        // every frame.
        if (_controller.CardChosen != null && _controller.CardChosen != _useCardPanel)
        {
            _useCardPanel.Instantiated.Value.transform.position = _originalCardPosition;
            return;
        }

        // _isEasing is cleared 0.2 s after an ease starts, shortly before the 0.3 s animation
        // ends.
        if (_isEasing)
            return;

        if (!_mouseOver)
        {
            // Dragging a picked-up card over the collider counts as entering and eases the panel
            // toward the main position.
            if (_controller.PickedUp && _collider.OverlapPoint(Input.mousePosition))
            {
                _mouseOver = true;
                _controller.OnCardEntered(_useCardPanel);

                StartEasingToward(_originalMainCardPosition);
            }

            else if (Input.GetMouseButtonDown(0) && _collider.OverlapPoint(Input.mousePosition))
            {
                // A direct click chooses this panel. Selection is reported 0.3 s later, and the
                // controller is told to auto-shift to this panel's original position.
                _mouseOver = true;
                _controller.OnCardEntered(_useCardPanel);

                TimerManager.ObserveAfter(0.3f).Subscribe(_ =>
                    {
                        _controller.OnCardSelected(_useCardPanel);
                    }).AddTo(_disposables);

                _controller.CardChosen = _useCardPanel;
                _controller.PendingAutoShiftDestination = _originalCardPosition;
                _controller.AutoShiftPending = true;
                _controller.PickedUp = false;
                return;
            }
        }
        else
        {
            // Leaving the collider reports an exit and eases back to the original position.
            if (!_collider.OverlapPoint(Input.mousePosition))
            {
                _mouseOver = false;
                _controller.OnCardExited(_useCardPanel);

                StartEasingToward(_originalCardPosition);
            }
        }

        // Letting go while over the collider (held over it last frame, not held now) selects this
        // panel. _isEasing is set here with no timer, so hover handling stays off until Init.
        if (_wasHoldingOnTop && _mouseOver && !_controller.PickedUp)
        {
            _controller.OnCardSelected(_useCardPanel);

            _isEasing = true;
            _controller.CardChosen = _useCardPanel;
        }

        _wasHoldingOnTop = _controller.PickedUp && _mouseOver;
    }

    private void StartEasingToward(Vector3 destination)
    {
        _isEasing = true;

        // The start point is captured once, and each eased t from 0 to 1 lerps toward destination,
        // so t = 0.5 lands halfway.
        Vector3 cardPosition = _useCardPanel.Instantiated.Value.transform.position;
        Easing.ObservableEase(Easing.Function.ExponentialEaseInOut, .3f).Subscribe(t =>
        {
            Vector3 positionLerped = Vector3.Lerp(cardPosition,
                destination,
                t);
            _useCardPanel.Instantiated.Value.transform.position = positionLerped;
        }).AddTo(_disposables);

        TimerManager.ObserveAfter(0.2f).Subscribe(_ =>
        {
            _isEasing = false;
        }).AddTo(_disposables);
    }

    private void Init()
    {
        // Disposing the old composite cancels eases and timers left from an earlier Init.
        if (_disposables != null)
            _disposables.Dispose();
        _disposables = new CompositeDisposable();

        _originalMainCardPosition = _collider_main.transform.position;
        _originalCardPosition = _collider.transform.position;
        _isEasing = false;
        _mouseOver = false;
        _wasHoldingOnTop = false;
        _adjCount = 2;
        _pendingReceived = false;
    }

	#region Main
    
    [Inject]
    private void OnInject()
    {
        Init();        
    }

	private void OnDestroy ()
	{
        if (_disposables != null)
        {
            _disposables.Dispose();
            _disposables = null;
        }
	}
    
    #endregion

    private void Start()
    {
        Init();
    }

}
