/*
 * Hides a set of objects when the parent entity's health reports death, and shows them again in
 * BeforeReturn so a reused instance starts whole. The health component is found in parents on
 * Start, and its subscription is disposed on destruction.
 */
using UnityEngine;
using UniRx;

public class StructureDespawner : MonoBehaviour, IPoolable
{
  [SerializeField]
  private GameObject[] _objectsToDespawn;

  private IEntityHealth EntityHealth;
  private CompositeDisposable _disposables;

  private void Start()
  {
    EntityHealth = gameObject.GetComponentInParent<IEntityHealth>();
    _disposables = new CompositeDisposable();

    EntityHealth.GetHealthChangedObservable().Subscribe(EntityHealthChanged).AddTo(_disposables);
  }

  private void EntityHealthChanged(EntityHealthChangeMessage message)
  {
    // Changes that leave the entity alive, or an unset array, cause no change.
    if (!message.EntityHealth.IsDead || _objectsToDespawn == null)
    {
      return;
    }

    foreach (GameObject g in _objectsToDespawn)
    {
      g.SetActive(false);
    }
  }

  public void BeforeRent()
  {

  }

  /// <summary>
  /// Reverses the death handling by reactivating every listed object.
  /// </summary>
  public void BeforeReturn()
  {
    if (_objectsToDespawn == null)
    {
      return;
    }

    foreach (GameObject g in _objectsToDespawn)
    {
      g.SetActive(true);
    }
  }

  private void OnDestroy()
  {
    if (_disposables != null)
    {
      _disposables.Dispose();
    }
  }
}
