/*
 * Creates one copy of a serialized prefab under this transform when the injector calls OnInject,
 * and publishes it through a reactive property so subscribers are told when it appears.
 */
using UnityEngine;
using UniRx;
using Zenject;

[ExecuteInEditMode]
public class PrefabReference : MonoBehaviour, IPrefabReference
{
    [SerializeField]
    private GameObject _prefab = null;

    private readonly ReactiveProperty<GameObject> _instantiated = new ReactiveProperty<GameObject>();

    public ReactiveProperty<GameObject> Instantiated { get { return _instantiated; } }

    [Inject]
    void OnInject(IUnityObjectManager unityObjectManager)
    {
        // With no prefab set, Instantiated keeps its default value and nothing is created.
        if (_prefab != null)
        {
            InstantiatedInternal = unityObjectManager.Instantiate(_prefab, this.transform);
            InstantiatedInternal.transform.Clear();
        }
    }

    private GameObject InstantiatedInternal
    {
        get { return _instantiated.Value; }
        set { _instantiated.Value = value; }
    }
}
