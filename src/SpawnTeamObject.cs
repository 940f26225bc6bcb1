/*
 * Attaches team-specific objects to an entity each time it spawns. One object is chosen by whether
 * the entity is on the local player's team, and one by team A versus team B. Prefabs are cached on
 * injection, and that cache subscription is held until destruction. Spawned objects are parented
 * to this transform and destroyed together when the entity despawns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(EntityTeam))]
[RequireComponent(typeof(Entity))]
public class SpawnTeamObject : MonoBehaviour
{
  [SerializeField]
  private GameObject _localPrefab;

  [SerializeField]
  private GameObject _opponentPrefab;

  [SerializeField]
  private GameObject _teamAPrefab;

  [SerializeField]
  private GameObject _teamBPrefab;

  [Inject(Id = FromComponent.Identifier)]
  private IEntity Entity;

  [Inject]
  private IBattleGameState BattleGameState;

  [Inject]
  private IUnityObjectManager UnityObjectManager;

  [Inject]
  private void OnInject()
  {
    Entity.OnInitialized += Initialize;
    Entity.OnDespawn += Despawn;

    // Unset prefab slots are filtered out so only assigned prefabs are cached.
    IEnumerable<GameObject> prefabs = new GameObject[] { _localPrefab, _opponentPrefab, _teamAPrefab, _teamBPrefab }.Where(prefab => prefab != null);
    _cacheDisposable = UnityObjectManager.Cache(prefabs).Subscribe();
  }

  private void Initialize(object parameters)
  {
    // A disposed CompositeDisposable disposes anything added to it later straight away, so each
    // spawn needs a new container.
    _disposables = new CompositeDisposable();

    Team team = EntityParametersUtility.GetTeam(parameters);

    CreatePrefab(team == BattleGameState.LocalTeam ? _localPrefab : _opponentPrefab);
    CreatePrefab(team == Team.TeamA ? _teamAPrefab : _teamBPrefab);
  }

  private void CreatePrefab(GameObject prefab)
  {
    if (prefab == null)
    {
      return;
    }

    GameObject spawned = UnityObjectManager.Instantiate(prefab, transform.position, transform.rotation);
    spawned.transform.SetParent(transform);

    // Registering the destroy here lets Despawn remove every object created for this spawn.
    Disposable.Create(() => UnityObjectManager.Destroy(spawned)).AddTo(_disposables);
  }

  private void Despawn()
  {
    if (_disposables != null)
    {
      _disposables.Dispose();
    }
  }

  private void OnDestroy()
  {
    _cacheDisposable.Dispose();
  }

  private CompositeDisposable _disposables;
  private IDisposable _cacheDisposable;
}
