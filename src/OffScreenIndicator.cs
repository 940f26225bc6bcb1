/*
 * Gives an actor an indicator overlay and lets the follow camera switch to the actor's view target
 * and back to the local team's hero. On entity initialize, for the local team or in single player,
 * it creates the indicator prefab, registers it with the overlay panel and listens for health
 * changes. All of this goes into one disposable group that despawn or destruction tears down.
 * Damage shows the overlay and restarts a three-second timer that hides it again, and the overlay
 * calls back into Activate and Deactivate.
 */
using System;
using UnityEngine;
using Zenject;
using UniRx;

[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(Entity))]
public class OffscreenIndicator : MonoBehaviour
{
	[SerializeField] private GameObject _indicatorPrefab;

    [Inject] private CurrentMatchParameters CurrentMatchParameters;
    [Inject] private IBattleState BattleState;
    [Inject] private IBattleGameState BattleGameState;
    [Inject] private IFollowCameraController FollowCameraController;
    [Inject] private IOverlayPanel OverlayPanel;
    [Inject(Id = "FromComponent")] private IActor Actor;
    [Inject] private IUnityObjectManager UnityObjectManager;
    [Inject(Id = "FromComponent")] private IEntity Entity;
    [Inject] private IUpdateManager UpdateManager;
    [Inject] private ITimerManager TimerManager;

    [Inject(Id = "FromComponent")] private IEntityHealth EntityHealth;

    /// <summary>
    /// Set to this object's ITransform on initialize; SetViewTarget can point the camera somewhere
    /// else.
    /// </summary>
    private ITransform _viewTarget;
    private IDisposable _timerDisposable;
    private CompositeDisposable _disposables;
    private GameObject _instantiatedPrefab;
    private OffscreenIndicatorOverlay _overlay;

    private const float kHideTime = 3f;

    private bool Activated
    {
        get
        {
            // Counts as active while the camera follows this actor.
            return FollowCameraController.FollowTarget == Actor;
        }
    }

    public void Activate()
    {
        if (_viewTarget.IsNull())
        {
            return;
        }

        FollowCameraController.FollowTarget = _viewTarget;
    }

    public void Deactivate()
    {
        // Returns the camera to the local team's hero.
        FollowCameraController.FollowTarget = BattleState.HeroForTeam(BattleGameState.LocalTeam);
    }

    public void Show()
    {
        _overlay.Show();
    }

    public void Hide()
    {
        _overlay.Hide();
    }

    public void SetViewTarget(ITransform viewTarget)
    {
        _viewTarget = viewTarget;
    }

    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    private void Initialize(object parameters)
    {
        _viewTarget = gameObject.GetComponent<ITransform>();

        Team team = EntityParametersUtility.GetTeam(parameters);

        // Other-team units in PvP get no overlay, and _disposables stays null, so Despawn skips
        // it.
        if (team != BattleGameState.LocalTeam && !CurrentMatchParameters.SinglePlayer)
        {
            // Disable for other team in PvP
            return;
        }

        _disposables = new CompositeDisposable();
        _instantiatedPrefab = UnityObjectManager.Instantiate(_indicatorPrefab);
        _overlay = _instantiatedPrefab.GetComponent<OffscreenIndicatorOverlay>();
        _overlay.Owner = this;

        // When the group is disposed, this destroys the prefab instance and clears both
        // references.
        Disposable.Create(() =>
        {
            UnityObjectManager.Destroy(_instantiatedPrefab);
            _instantiatedPrefab = null;
            _overlay = null;
        }).AddTo(_disposables);

        OverlayPanel.AddOverlay(transform, (RectTransform)_instantiatedPrefab.transform).AddTo(_disposables);
        EntityHealth.GetHealthChangedObservable().Subscribe(OnHealthChanged).AddTo(_disposables);
        
        // The overlay starts hidden until damage arrives.
        Hide();
    }

    private void Despawn()
    {
        if (Activated)
        {
            Deactivate();
        }
        if (_timerDisposable != null)
        {
            _timerDisposable.Dispose();
        }
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
    }

    private void OnHealthChanged(EntityHealthChangeMessage msg)
    {
        // Heals and zero changes are ignored; only a negative attempted change shows the
        // indicator.
        if (msg.AttemptedChange >= 0f)
        {
            return;
        }
        Show();
        // Cancelling the earlier timer makes each hit extend the display: hits at 0 s and 2 s hide
        // it at 5 s, not at 3 s.
        if (_timerDisposable != null)
        {
            _timerDisposable.Dispose();
        }
        _timerDisposable = TimerManager.ObserveAfter(kHideTime).Subscribe(_ => Hide());
    }
    
	private void OnDestroy()
	{
        // Destruction runs the same teardown as despawn.
        Despawn();
	}
}
