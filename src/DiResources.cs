/*
 * Passes each call to the static Resources class. Paths are relative to a Resources folder and
 * have no extension: Load("Prefabs/Hero") finds Resources/Prefabs/Hero.prefab.
 */
using UnityEngine;

/// <summary>
/// Forwards to the engine's Resources, which loads assets by path from Resources folders.
/// </summary>
public class DiResources : IResources {
    /// <summary>
    /// Returns loaded objects of the type, including assets and inactive or hidden objects, not
    /// only scene objects.
    /// </summary>
    public Object[] FindObjectsOfTypeAll(System.Type type) { return Resources.FindObjectsOfTypeAll(type); }
    public T[] FindObjectsOfTypeAll<T>() where T : Object { return Resources.FindObjectsOfTypeAll<T>(); }
    /// <summary>
    /// Returns null when nothing is at path, or when nothing there is of the requested type.
    /// </summary>
    public Object Load(string path) { return Resources.Load(path); }
    public T Load<T>(string path) where T : Object { return Resources.Load<T>(path); }
    public Object Load(string path, System.Type systemTypeInstance) { return Resources.Load(path, systemTypeInstance); }
    /// <summary>
    /// Returns at once; the asset is on the ResourceRequest once isDone is true.
    /// </summary>
    public ResourceRequest LoadAsync(string path) { return Resources.LoadAsync(path); }
    public ResourceRequest LoadAsync<T>(string path) where T : Object { return Resources.LoadAsync<T>(path); }
    public ResourceRequest LoadAsync(string path, System.Type type) { return Resources.LoadAsync(path, type); }
    /// <summary>
    /// Treats path as a folder or a file and returns every asset found there, or an empty array.
    /// </summary>
    public Object[] LoadAll(string path, System.Type systemTypeInstance) { return Resources.LoadAll(path, systemTypeInstance); }
    public Object[] LoadAll(string path) { return Resources.LoadAll(path); }
    public T[] LoadAll<T>(string path) where T : Object { return Resources.LoadAll<T>(path); }
    public Object GetBuiltinResource(System.Type type, string path) { return Resources.GetBuiltinResource(type, path); }
    public T GetBuiltinResource<T>(string path) where T : Object { return Resources.GetBuiltinResource<T>(path); }
    public void UnloadAsset(Object assetToUnload) { Resources.UnloadAsset(assetToUnload); }
    /// <summary>
    /// Frees assets nothing references any more; the returned operation completes over later
    /// frames.
    /// </summary>
    public AsyncOperation UnloadUnusedAssets() { return Resources.UnloadUnusedAssets(); }
}
