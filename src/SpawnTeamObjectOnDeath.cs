/*
 * Spawns a one-off object when the entity's health reports death. The prefab is picked by whether
 * the entity belongs to the local player's team, and the object is placed using this object's
 * transform. The health subscription is made on each initialization and disposed on despawn, while
 * the prefab cache subscription lasts from injection to destruction.
 */
using UnityEngine;
using Zenject;
using System;
using UniRx;

[RequireComponent(typeof(EntityTeam))]
[RequireComponent(typeof(EntityHealth))]
public class SpawnTeamObjectOnDeath : MonoBehaviour
{
  [SerializeField]
  private GameObject _localPrefab;

  [SerializeField]
  private GameObject _opponentPrefab;

  [Inject(Id = FromComponent.Identifier)]
  private IEntity Entity;

  [Inject(Id = FromComponent.Identifier)]
  private IEntityHealth EntityHealth;

  [Inject(Id = FromComponent.Identifier)]
  private EntityTeam EntityTeam;

  [Inject]
  private IBattleGameState BattleGameState;

  [Inject]
  private IUnityObjectManager UnityObjectManager;

  [Inject]
  private void OnInject()
  {
    Entity.OnInitialized += Initialize;
    Entity.OnDespawn += Despawn;

    _cacheDisposable = UnityObjectManager.Cache(new GameObject[] { _localPrefab, _opponentPrefab }).Subscribe();
  }

  private void Initialize(object parameters)
  {
    _disposable = EntityHealth.GetHealthChangedObservable().Subscribe(HealthChanged);
  }

  private void Despawn()
  {
    if (_disposable != null)
    {
      _disposable.Dispose();
    }
  }

  private void OnDestroy()
  {
    _cacheDisposable.Dispose();
  }

  private void HealthChanged(EntityHealthChangeMessage message)
  {
    // Health changes that leave the entity alive are ignored.
    if (!message.EntityHealth.IsDead)
    {
      return;
    }

    Team team = EntityTeam.Team;

    GameObject particeFXPrefab = team == BattleGameState.LocalTeam ? _localPrefab : _opponentPrefab;
    // The object is instantiated without a parent and then placed from this object's transform.
    GameObject particleFX = UnityObjectManager.Instantiate(particeFXPrefab);

    particleFX.transform.SetTransform(transform);
  } 

  private IDisposable _disposable;
  private IDisposable _cacheDisposable;
}
