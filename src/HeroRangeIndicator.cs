/*
 * Shows a circle of the given radius that follows the local team's hero: Show sets the circle mesh
 * radius and activates the object, and a late-update subscription, made on the first Show that
 * finds a hero, moves the object to the hero each frame. The object starts hidden, and Hide only
 * deactivates it.
 */
using System;
using UnityEngine;
using Zenject;
using UniRx;

[RequireComponent(typeof(CircleMeshGenerator))]
public class HeroRangeIndicator : MonoBehaviour, IHeroRangeIndicator
{
    private IDisposable _updateDisposable;

    [Inject(Id = "FromComponent")]
    private ICircleMeshGenerator CircleMeshGenerator;

    [Inject]
    private IBattleState BattleState;

    [Inject]
    private IBattleGameState BattleGameState;

    [Inject(Id = "LateUpdate")]
    private IUpdateManager LateUpdateManager;

    private IHero LocalHero
    {
        get
        {
            return BattleState.HeroForTeam(BattleGameState.LocalTeam);
        }
    }

    public void Show(float range)
    {
        // With no local hero, Show does nothing, so the indicator stays hidden.
        if (LocalHero == null)
        {
            return;
        }

        if (_updateDisposable == null)
        {
            _updateDisposable = LateUpdateManager.UpdateAsObservable().Subscribe(_ =>
            {
                OnLateUpdate();
            });
        }

        // Lifts the object to at least 0.1 on y: a y of 0 becomes 0.1, a y of 2 stays.
        if (transform.position.y < 0.1f)
        {
            transform.position = new Vector3(transform.position.x,
                0.1f, transform.position.z);
        }

        CircleMeshGenerator.Radius = range;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        Hide();
    }

    void OnDestroy()
    {
        if (_updateDisposable != null)
        {
            _updateDisposable.Dispose();
        }
    }

    void OnLateUpdate()
    {
        // Keeps the last position when there is no local hero.
        if (LocalHero != null)
        {
            transform.position = LocalHero.GetPosition();
        }
    }
}
