/*
 * Keeps reusable copies of one prefab: idle copies wait inactive in a stack, parented under the
 * pool, and handed-out copies are tracked by instance id. Setup runs either from the serialized
 * fields in Awake or through Create, which adds the component and then calls Initialize.
 * Initialize must run before GetInstance or FreeInstance, because it creates both collections.
 * GetInstance pops an idle copy or makes a new one, activates it and records its id. FreeInstance
 * takes back only ids it recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrefabPool : MonoBehaviour
{
    private class PoolObject
    {
        public GameObject GameObject = null;
        public bool Free = true;
    }

    [SerializeField]
    private GameObject _Prefab = default(GameObject);

    [SerializeField]
    private int _InitialSize = default(int);

    [SerializeField]
    private bool _Instantiate = false;

    private Stack<GameObject> _FreePool = null;

    private List<int> _ActiveIds = null;

    private bool _Initialized = false;

    /// <summary>
    /// Sets up from the serialized fields; Initialize does its work only once per component once a
    /// prefab is set.
    /// </summary>
    private void Awake()
    {
        Initialize(_Prefab, _InitialSize, _Instantiate);
    }

    public static PrefabPool Create(GameObject owner, GameObject prefab, int initialSize, bool instantiate)
    {
        PrefabPool pool = owner.AddComponent<PrefabPool>();
        pool.Initialize(prefab, initialSize, instantiate);

        return pool;
    }

    public GameObject GetInstance()
    {
        GameObject instance = null;

        if (_FreePool.Count > 0)
        {
            instance = _FreePool.Pop();
        }
        else
        {
            instance = CreatePoolObject();
        }

        instance.SetActive(true);

        // A list rather than a set, so each GetInstance adds exactly one entry and each successful
        // FreeInstance removes exactly one.
        _ActiveIds.Add(instance.GetInstanceID());

        return instance;
    }

    public void FreeInstance(GameObject instance)
    {
        if (instance == null)
        {
            return;
        }

        // Remove returns false for objects this pool never handed out or has already taken back,
        // so a double free logs an error instead of pushing the same object twice.
        if (_ActiveIds.Remove(instance.GetInstanceID()))
        {
            _FreePool.Push(instance);

            instance.transform.parent = this.transform;
            instance.SetActive(false);
        }
        else
        {
            Debug.LogError(string.Format("Attempted to free an instance ({0}) not belonging to this PrefabPool.", instance));
        }
    }

    private void Initialize(GameObject prefab, int initialSize, bool instantiate = false)
    {
        // When Create adds the component to an active object, Awake has already run with a null
        // prefab; the null check lets this second call replace that setup.
        if (_Initialized && _Prefab != null)
        {
            return;
        }

        _Prefab = prefab;

        _FreePool = new Stack<GameObject>();
        _ActiveIds = new List<int>();

        // With instantiate false no copies are made up front and initialSize is ignored; copies
        // are then created on demand in GetInstance.
        if (instantiate)
        {
            for (int i = 0; i < initialSize; ++i)
            {
                _FreePool.Push(CreatePoolObject());
            }
        }

        _Initialized = true;
    }

    private GameObject CreatePoolObject()
    {
        // Needs _Prefab set; each new copy starts inactive under the pool, matching the state of
        // freed copies.
        var gameObject = Instantiate(_Prefab);
        gameObject.SetActive(false);
        gameObject.transform.parent = transform;

        return gameObject;
    }
}
