/*
 * Lets the player drag a panel and puts it back at its starting position on release, deferring to
 * a UseCardController. Update works in priority order: a pending auto-shift eases the panel to the
 * controller's destination once and then locks out further handling; a chosen card pins the panel
 * to that card; a running ease blocks input; otherwise the mouse drag runs. Init resets all state
 * and the CompositeDisposable that owns the timer and ease subscriptions.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

public class MainUseCardPanelHandler : MonoBehaviour
{
    [SerializeField]
    private UseCardController _controller;

    [SerializeField]
    private BoxCollider2D _collider;

    [SerializeField]
    private ParticleSystem _settleEffect;

    [Inject]
    private ITimerManager TimerManager;

    private Vector3 _offsetFromCursor = Vector3.zero;
    private Vector3 _originalPosition = Vector3.zero;
    /// <summary>
    /// Home position is re-read from the collider on the first two Update calls that get this far,
    /// so it follows the collider for two frames after Init.
    /// </summary>
    private int _adjCount = 2;

    private bool _played;

    private bool _isEasing;

    private bool _pendingReceived;

    CompositeDisposable _disposables;

    private void Update()
    {
        if (_pendingReceived)
        {
            return;
        }

        if (_controller.AutoShiftPending && !_pendingReceived)
        {
            // Set first so every later frame returns at the top and the shift starts only once;
            // only Init clears it.
            _pendingReceived = true;

            StartEasingToward(_controller.PendingAutoShiftDestination);

            TimerManager
                .ObserveAfter(0.2f)
                .Subscribe(_ =>
                    {
                        if (!_played)
                        {
                            // _played limits the settle effect to one play per Init, whether the
                            // shift timer or a chosen card gets there first.
                            _settleEffect.Play();
                            _played = true;
                        }
                    })
                .AddTo(_disposables);

            return;
        }

        if (_adjCount > 0)
        {
            _originalPosition = _collider.transform.position;
            _adjCount -= 1;
        }

        if (_controller.CardChosen != null)
        {
            if (_disposables != null)
            {
                // Disposing stops any running ease or pending timer so they cannot move the panel
                // away from the card.
                _disposables.Dispose();
                _disposables = null;
            }
      
            transform.position = _controller.CardChosen.transform.position;

            if (!_played)
            {
                _settleEffect.Play();
                _played = true;
            }

            return;
        }

        if (_isEasing)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0) && _collider.OverlapPoint(Input.mousePosition))
        {
            // Input.mousePosition is in screen pixels, so the offset and the drag treat the
            // panel's position as being in that space.
            _offsetFromCursor = transform.position - Input.mousePosition;
            _controller.PickedUp = true;
        }

        if (_controller.PickedUp)
        {
            transform.position = Input.mousePosition + _offsetFromCursor;

            if (Input.GetMouseButtonUp(0))
            {
                _controller.PickedUp = false;

                // A squared distance above 5000 is more than about 70.7 units from home; farther
                // drops ease back, nearer ones snap back at once.
                if ((transform.position - _originalPosition).sqrMagnitude > 5000)
                {
                    StartEasingToward(_originalPosition);
                }
                else
                {
                    transform.position = _originalPosition;
                }
            }
        }
    }

    private void StartEasingToward(Vector3 destination)
    {
        _isEasing = true;

        Vector3 cardPosition = transform.position;
        Easing
            .ObservableEase(Easing.Function.ExponentialEaseInOut, 0.3f)
            .Subscribe(t =>
                {
                    Vector3 result = Vector3.Lerp(cardPosition, destination, t);
                    transform.position = result;
                })
            .AddTo(_disposables);

        TimerManager
            .ObserveAfter(0.4f)
            .Subscribe(_ => _isEasing = false)
            .AddTo(_disposables);
    }

    private void Init()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }

        _disposables = new CompositeDisposable();

        _originalPosition = _collider.transform.position;

        _played = false;

        _isEasing = false;

        _offsetFromCursor = Vector3.zero;

        _adjCount = 2;

        _pendingReceived = false;
    }

    [Inject]
    void OnInject()
    {
        Init();
    }

    void OnDestroy()
    {
        if(_disposables != null)
        {
            _disposables.Dispose();
            _disposables = null;
        }
    }

    void Start()
    {
        Init();
    }
}
