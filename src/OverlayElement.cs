/*
 * Keeps one instance of a prefab as a screen overlay tied to this object's transform, created
 * through the object manager and registered with the overlay panel. All of that instance's cleanup
 * sits in _prefabDisposables, so Despawn, a new Prefab or OnDestroy undo it in one step.
 * Visibility is the requested show state combined with whether this component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

public class OverlayElement : MonoBehaviour, IOverlayElement {
    [SerializeField] GameObject _prefab;
    public GameObject Prefab {
        private get { return _prefab; }
        // Rebuilds only when the value changes, so assigning the same prefab keeps the existing
        // instance.
        set { if(_prefab != value) { _prefab = value; RecreatePrefab(); } }
    }


    IActor Actor { get { return GetComponentInParent<IActor>(); } }


    [Inject] IUnityObjectManager UnityObjectManager;
    [Inject] IOverlayPanel OverlayPanel;
    CompositeDisposable _prefabDisposables;
    /// <summary>
    /// Holds the spawned instance; cleared by the dispose step in RecreatePrefab.
    /// </summary>
    GameObject _instantiatedPrefab;

    CanvasGroup _overlay;
    Image _overlayIndependent;
    bool _showOverlay;


    public void Enable() { enabled = true; }
    public void Disable() { enabled = false; }

    public void Show() { ShowOverlay(); }
    public void Hide() { HideOverlay(); }


    [Inject] void OnInject() {
		RecreatePrefab();
	}

	void RecreatePrefab() {
        Despawn();
        if(Prefab != null) {
            _prefabDisposables = new CompositeDisposable();

            UnityObjectManager.Cache(Prefab, preloadCount: 1).Subscribe().AddTo(_prefabDisposables);
            _instantiatedPrefab = UnityObjectManager.Instantiate(Prefab);
            _overlay = _instantiatedPrefab.GetComponent<CanvasGroup>();
            _overlayIndependent = _instantiatedPrefab.GetComponent<Image>();
            Disposable.Create(() => {
                UnityObjectManager.Destroy(_instantiatedPrefab);
                _instantiatedPrefab = null;
                _overlay = null;
                _overlayIndependent = null;
            })
            .AddTo(_prefabDisposables);
            
            // Starts every new instance hidden until Show is called.
            HideOverlay();

            OverlayPanel.AddOverlay(transform, (RectTransform)_instantiatedPrefab.transform).AddTo(_prefabDisposables);
            // Actor is looked up again on each access; for non-hero actors the overlay is torn
            // down on death.
            if(Actor != null && Actor.UnitData.unitType != UnitType.Hero) {
                Actor.GetOnDiedObservable().Subscribe(_ => Despawn()).AddTo(_prefabDisposables);
            }
        }
	}


	public void OnDestroy() {
        Despawn();
	}

    void Despawn() {
        if(_prefabDisposables != null) {
            _prefabDisposables.Dispose();
            _prefabDisposables = null;
        }
    }

    void ShowOverlay() {
        _showOverlay = true;
        UpdateOverlayVisibility();
    }
    void HideOverlay() {
        _showOverlay = false;
        UpdateOverlayVisibility();
    }

    void OnEnable() {
        if(_overlay != null || _overlayIndependent != null) UpdateOverlayVisibility();
    }
    void OnDisable() {
        if(_overlay != null || _overlayIndependent != null) UpdateOverlayVisibility();
    }

    void UpdateOverlayVisibility() {
        // Example: Show while disabled leaves alpha 0; a later Enable runs OnEnable and sets it to
        // 1.
        var visible = _showOverlay && enabled;
        if(_overlay != null) _overlay.alpha = visible ? 1f : 0f;
        if(_overlayIndependent != null) _overlayIndependent.enabled = visible;
    }
}
