/*
 * Caches prefabs by path or by reference, then instantiates them, destroys objects and adds
 * components through one object. Each Cache call returns an IObservable<Unit>. The single-prefab
 * forms take a preload count, which defaults to 1, and an optional nullable threshold.
 */
using System.Collections.Generic;
using Zenject;
using UniRx;
using UnityEngine;


public interface IUnityObjectManager
{
    void Init();

    //Cache by prefab
    IObservable<Unit> Cache(IEnumerable<string> prefabPaths);

    IObservable<Unit> Cache(IEnumerable<GameObject> prefabs);

    IObservable<Unit> Cache(string prefabPath, int preloadCount=1, int? threshold=null);

    IObservable<Unit> Cache(GameObject prefab, int preloadCount=1, int? threshold=null);

    //Instantiate
    GameObject Instantiate(Object asset);
	
	GameObject Instantiate(Object original, Transform parent);
	
	GameObject Instantiate(Object original, Vector3 position, Quaternion rotation);
	
	GameObject Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent);

	//Destroy
	void Destroy(Object asset);

	//AddComponent
	T AddComponent<T>(GameObject parent) where T : Component;
}
