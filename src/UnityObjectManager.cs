/*
 * Creates and destroys GameObjects, reusing instances of prefabs that carry an IPoolable component
 * through one pool per prefab. Instantiate rents from the prefab's pool, creating that pool on
 * first use, and records which prefab each rented transform came from; other assets fall back to
 * plain instantiation. Destroy only queues objects, and the late-update subscription made in Init
 * flushes the queue, returning rented instances to their pools and destroying the rest. Init runs
 * on injection and resets the pools, the pool parent object and the subscriptions. Dispose flushes
 * the queue before it tears those down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Toolkit;
using UnityEngine;
using Zenject;


public class UnityObjectManager : IUnityObjectManager, IDisposable
{
	[Inject(Id = "LateUpdate")]
	private IUpdateManager LateUpdateManager;
	[Inject]
	private IInstanceProvider InstanceProvider;
	[Inject]
	private IInstantiator Instantiator;
	[Inject]
	private IResourceManager ResourceManager;
	[Inject]
	private IDebug Debug;
	

	private GameObject _poolParent;
	private HashSet<UnityEngine.Object> _pendingDestroyedObjects = new HashSet<UnityEngine.Object>();
	/// <summary>
	/// Shared by Cache and Rent: one pool per prefab asset.
	/// </summary>
	private readonly Dictionary<GameObject, PrefabPool> _pools = new Dictionary<GameObject, PrefabPool>();
	private CompositeDisposable _disposables = new CompositeDisposable();
	/// <summary>
	/// Maps each rented instance back to its prefab. Rent adds an entry and Return removes it, so
	/// an instance is returned only once per rental.
	/// </summary>
	private readonly Dictionary<Transform, GameObject> _instanceTransformToPrefab = new Dictionary<Transform, GameObject>();


	public void Init()
	{
		_pools.Clear();
		_instanceTransformToPrefab.Clear();

		if (_poolParent != null)
		{
			UnityEngine.Object.Destroy(_poolParent);
		}
		
		if (_disposables != null)
		{
			_disposables.Dispose();
		}
		_disposables = new CompositeDisposable();

		LateUpdateManager.UpdateAsObservable()
			.Subscribe(_ => OnLateUpdate())
			.AddTo(_disposables);

		InstanceProvider.Register<IUnityObjectManager>(this)
			.AddTo(_disposables);
			
		_poolParent = new GameObject("UnityObjectPool");
		// Destroying the pool parent is tied to the disposables, so the next Init or Dispose also
		// removes the returned instances parked under it.
		Disposable.Create(() => UnityEngine.Object.Destroy(_poolParent))
			.AddTo(_disposables);
	}

	public IObservable<Unit> Cache(IEnumerable<string> prefabPaths)
	{
		return Observable.Merge(prefabPaths.Select(path => Cache(path)));
	}

	public IObservable<Unit> Cache(IEnumerable<GameObject> prefabs)
	{
		return Observable.Merge(prefabs.Select(prefab => Cache(prefab)));
	}

	/// <summary>
	/// Loads the prefab asynchronously and then caches it like a GameObject. An empty path throws
	/// before anything loads.
	/// </summary>
	public IObservable<Unit> Cache(string prefabPath, int preloadCount = 1, int? threshold = null)
	{
		if (String.IsNullOrEmpty(prefabPath))
		{
			throw new ArgumentNullException("prefabPath", prefabPath);
		}
		return ResourceManager.LoadAssetAsync(prefabPath)
			.SelectMany(asset =>
			{
				Debug.Assert(asset != null, "prefabPath [" + prefabPath + "] invalid.");
				return Cache((GameObject)asset, preloadCount, threshold);
			});
	}

	public IObservable<Unit> Cache(GameObject prefab, int preloadCount = 1, int? threshold = null)
	{
		if (prefab == null)
		{
			throw new NullReferenceException("prefab");
		}
		if (prefab.GetComponent<IPoolable>() == null)
		{
			Debug.LogWarning("Non-poolable prefab in use: " + prefab.name, prefab);
			return Observable.ReturnUnit();
		}
		
		PrefabPool pool;
		if (!_pools.TryGetValue(prefab, out pool))
		{
			pool = Instantiator.Instantiate<PrefabPool>(new object[] { prefab });
			pool.Parent = _poolParent;
			_pools[prefab] = pool;
		}

		// The threshold is the per-frame creation limit of UniRx's PreloadAsync and defaults to
		// preloadCount, so Cache(prefab, 5) creates all five instances in the same frame.
		return pool.PreloadAsync(preloadCount, threshold.HasValue ? threshold.Value : preloadCount);
	}


	public GameObject Instantiate(UnityEngine.Object asset)
	{
		// Rent returns null for non-GameObject assets and for prefabs without IPoolable, and these
		// get a plain instantiation instead.
		return Rent(asset)
			?? Instantiator.InstantiatePrefab(asset);
	}

	public GameObject Instantiate(UnityEngine.Object original, Transform parent)
	{
		var clone = Instantiate(original);
		clone.transform.SetParent(parent);

		return clone;
	}

	public GameObject Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation)
	{
		var clone = Instantiate(original);
		clone.transform.position = position;
		clone.transform.rotation = rotation;

		return clone;
	}

	public GameObject Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation, Transform parent)
	{
		GameObject clone = Instantiate(original, position, rotation);
		clone.transform.SetParent(parent);

		return clone;
	}
	
	public void Destroy(UnityEngine.Object asset)
	{
		if (asset.IsNull())
		{
			return;
		}
		
		// The queue is a set, so destroying the same object twice before the next late update acts
		// on it once.
		_pendingDestroyedObjects.Add(asset);
	}


	public T AddComponent<T>(GameObject parent) where T : Component
	{
		return Instantiator.InstantiateComponent<T>(parent);
	}
		

	public void Dispose()
	{
		// flush pending deletions
		OnLateUpdate();
		
		_disposables.Dispose();
	}



	private void OnDestroy()
	{
		Dispose();
	}

	[Inject]
	private void OnInject()
	{
		Init();
	}

	private void OnLateUpdate()
	{
		// Loops until the queue stays empty, because BeforeReturn callbacks or destruction may
		// call Destroy again. The queue is copied and cleared first, so such calls land in the
		// next round and do not change the set being iterated.
		while (_pendingDestroyedObjects.Count > 0)
		{
			var toDestroy = new HashSet<UnityEngine.Object>(_pendingDestroyedObjects);
			_pendingDestroyedObjects.Clear();
			
			foreach (var unityObject in toDestroy)
			{
				// Any queued object that is not a GameObject, such as a component, is destroyed
				// directly.
				if (!(unityObject is GameObject))
				{
					UnityEngine.Object.Destroy(unityObject);
					continue;
				}
				var component = (GameObject)unityObject;
				// Rented poolable instances go back to their pool. Anything else, including a
				// poolable that was never rented, is destroyed.
				if (Return(component))
				{
					continue;
				}
				
				component.SafeDestroy();
			}
		}
	}


	private GameObject Rent(UnityEngine.Object asset)
	{
		var prefab = asset as GameObject;
		if (prefab == null)
		{
			return null;
		}


		if (prefab.GetComponent<IPoolable>() == null)
		{
			return null;
		}


		PrefabPool pool;
		if (!_pools.TryGetValue(prefab, out pool))
		{
			pool = Instantiator.Instantiate<PrefabPool>(Enumerable.Repeat<object>(prefab, 1));
			pool.Parent = _poolParent;
			_pools[prefab] = pool;
		}
		
		var instance = pool.Rent();
		_instanceTransformToPrefab[instance] = prefab;

		return instance.gameObject;
	}

	private bool Return(UnityEngine.Object asset)
	{
		var component = asset as GameObject;
		if (component == null)
		{
			return false;
		}

		var poolable = component.GetComponent<IPoolable>();
		if (poolable == null)
		{
			return false;
		}

		// A poolable object not found here was not rented or was already returned, so it is logged
		// and reported as not returned.
		var prefab = _instanceTransformToPrefab.TryGetValue(component.transform, null);
		if (prefab == null)
		{
			Debug.LogError("Poolable object has not been rented: " + component.name, component);
			return false;
		}
		
		
		_instanceTransformToPrefab.Remove(component.transform);
		_pools[prefab].Return(component.transform);
		return true;
	}


	private class PrefabPool : ObjectPool<Transform>
	{
		public GameObject Parent { get; set; }
		
		[Inject]
		private GameObject Prefab;
		
		[Inject]
		private IInstantiator Instantiator;
		
		
		
		protected override Transform CreateInstance()
		{
			return Instantiator.InstantiatePrefab(Prefab).transform;
		}

		/// <summary>
		/// Activates the instance and detaches it from the pool parent before its IPoolable
		/// components are told it is being rented.
		/// </summary>
		protected override void OnBeforeRent(Transform instance)
		{
			instance.gameObject.SetActive(true);
			instance.SetParent(null);

			var components = InterfaceFinder.GetInterfaceComponents<IPoolable>(instance, false);
			foreach (var poolable in components)
			{
				poolable.BeforeRent();
			}
		}
		
		protected override void OnBeforeReturn(Transform instance)
		{
			// Components are notified while the instance is still active. It is then deactivated
			// and parked under the pool parent if that object is still alive.
			var components = InterfaceFinder.GetInterfaceComponents<IPoolable>(instance, false);
			foreach (var poolable in components)
			{
				poolable.BeforeReturn();
			}
			
			instance.gameObject.SetActive(false);
			if (Parent.IsAlive())
			{
				instance.SetParent(Parent.transform);
			}
		}
	}
}
