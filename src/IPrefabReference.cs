/*
 * Publishes a prefab's instantiated GameObject as a reactive property.
 */
using UnityEngine;
using UniRx;

public interface IPrefabReference
{
    ReactiveProperty<GameObject> Instantiated { get; }
}
