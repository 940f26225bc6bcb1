/*
 * Shows an entity's health as a slider in a UI overlay. After injection it hooks the entity's
 * initialize and despawn events and warms a one-instance cache of the prefab. Each spawn
 * instantiates the prefab, registers it with the overlay panel and follows health changes. All of
 * this goes into _disposables, so despawn undoes it. The overlay shows only when it was shown and
 * the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;
using UniRx;

public class HealthBar : MonoBehaviour, IHealthBar, ITransform
{
    [SerializeField]
    GameObject _prefab;
    /// <summary>
    /// Kept so a color set before the prefab exists is applied during Initialize.
    /// </summary>
    Color _fillColor;

    // Injected fields

    [Inject(Id = "FromParents")]
    IEntity Entity;
    [Inject(Id="FromParents")]
    IEntityHealth EntityHealth;
    [Inject]
    IInstanceProvider InstanceProvider;
    [Inject]
    IResourceManager ResourceManager;
    [Inject]
    IUnityObjectManager UnityObjectManager;
    [Inject]
    ITimerManager TimerManager;
    [Inject]
    IBattleGameState BattleGameState;

    // State

    CompositeDisposable _disposables;
    /// <summary>
    /// Held for the component's whole life, unlike the per-spawn _disposables.
    /// </summary>
    IDisposable _cacheDisposable;

    GameObject _instantiatedPrefab;
    CanvasGroup _overlay;
    Slider _slider;

    bool _showOverlay;

    // IHealthBar

    public void Enable()
    {
        enabled = true;

        // Unity also runs OnEnable when enabled turns true. That method only reactivates the
        // instance and recomputes alpha, so a second run gives the same state.
        OnEnable();
    }

    public void Disable()
    {
        enabled = false;

        OnDisable();
    }

    public void Show()
    {
        ShowOverlay();
        UpdateSlider();
    }

    public void Hide()
    {
        HideOverlay();
    }

    public Color FillColor
    {
        set
        {
            _fillColor = value;
            UpdateFillColor();
        }
    }

    void UpdateFillColor()
    {
        // The slider exists only between Initialize and despawn, so earlier calls just store the
        // color.
        if (_slider == null || _slider.fillRect == null)
        {
            return;
        }

        var fillImage = _slider.fillRect.GetComponent<Image>();
        if (fillImage == null)
        {
            return;
        }

        fillImage.color = _fillColor;
    }

    [Inject]
    void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
        
        _cacheDisposable = UnityObjectManager.Cache(_prefab, 1).Subscribe();
    }

    void Initialize(object parameters)
    {
        // A new composite for each spawn, since the previous one was disposed at despawn.
        _disposables = new CompositeDisposable();

        EntityHealth.GetHealthChangedObservable().Subscribe(OnHealthChanged).AddTo(_disposables);

        _instantiatedPrefab = UnityObjectManager.Instantiate(_prefab);
        _overlay = _instantiatedPrefab.GetComponent<CanvasGroup>();
        _slider = _instantiatedPrefab.GetComponentInChildren<Slider>();

        // Runs at despawn and destroys this spawn's instance, clearing the cached component
        // references.
        Disposable.Create(() => {
            UnityObjectManager.Destroy(_instantiatedPrefab);
            _instantiatedPrefab = null;
            _overlay = null;
            _slider = null;
        }).AddTo(_disposables);

        UpdateFillColor();
        // Each spawn starts with the overlay hidden until Show is called.
        HideOverlay();

        var overlayPanel = InstanceProvider.Get<IOverlayPanel>();
        if(overlayPanel != null)
        {
            // Registration is tied to this spawn and removed at despawn.
            overlayPanel.AddOverlay(transform, _instantiatedPrefab.transform as RectTransform).AddTo(_disposables);
        }else{
            Debug.LogError("OverlayPanel is null");
        }
    }

    void Despawn()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
    }

    void OnDestroy()
    {
        // Also tears down any live spawn if the object is destroyed before despawning.
        _cacheDisposable.Dispose();
        Despawn();
    }

    void OnHealthChanged(EntityHealthChangeMessage m)
    {
        UpdateSlider();
    }

    void UpdateSlider()
    {
        // Slider value is the current/max health ratio, e.g. 30 of 120 gives 0.25.
        _slider.value = EntityHealth.CurrentHealth / EntityHealth.MaxHealth;
    }

    void ShowOverlay()
    {
        _showOverlay = true;
        UpdateOverlayVisibility();
    }

    void HideOverlay()
    {
        _showOverlay = false;
        UpdateOverlayVisibility();
    }

    void OnEnable()
    {
        if (_instantiatedPrefab != null)
        {
            _instantiatedPrefab.SetActive(true);
        }

        if (_overlay != null)
        {
            UpdateOverlayVisibility();
        }
    }

    void OnDisable()
    {
        if (_instantiatedPrefab != null)
        {
            _instantiatedPrefab.SetActive(false);
        }
        
        if (_overlay != null)
        {
            UpdateOverlayVisibility();
        }
    }

    void UpdateOverlayVisibility()
    {
        var showOverlay = _showOverlay && enabled;

        // Hides through alpha, so the object stays active.
        _overlay.alpha = showOverlay ? 1f : 0f;
    }
}
