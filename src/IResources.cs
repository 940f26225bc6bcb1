/*
 * Declares the asset calls of Unity's static Resources class as instance members, so code can
 * find, load and unload assets through an injected object. Load returns the asset at once, while
 * LoadAsync returns a ResourceRequest to poll or yield on.
 */
using UnityEngine;

public interface IResources
{
	Object[] FindObjectsOfTypeAll(System.Type type);

	T[] FindObjectsOfTypeAll<T>() where T : Object;

	Object Load(string path);

	T Load<T>(string path) where T : Object;

	Object Load(string path, System.Type systemTypeInstance);

	ResourceRequest LoadAsync(string path);

	ResourceRequest LoadAsync<T>(string path) where T : Object;

	ResourceRequest LoadAsync(string path, System.Type type);

	Object[] LoadAll(string path, System.Type systemTypeInstance);

	Object[] LoadAll(string path);

	T[] LoadAll<T>(string path) where T : Object;
        
	Object GetBuiltinResource(System.Type type, string path);

	T GetBuiltinResource<T>(string path) where T : Object;

	void UnloadAsset(Object assetToUnload);

	AsyncOperation UnloadUnusedAssets();
}
