/*
 * Loads assets or text by file path, as observables, synchronously or with a callback, and can
 * clear a cache.
 */
using UniRx;
using UnityEngine;

public interface IResourceManager
{
    #region Public Methods

    void ClearCache();

    /// <summary>
    /// With only UnityEngine imported, Object here resolves to UnityEngine.Object, not
    /// System.Object.
    /// </summary>
    IObservable<T> LoadAssetAsync<T>(string filePath) where T : Object;

    IObservable<Object> LoadAssetAsync(string filePath);

    IObservable<string> LoadTextAsync(string filePath);

    T LoadAsset<T>(string filePath) where T : Object;

    Object LoadAsset(string filePath);

    void LoadAsset(string filePath, System.Action<Object> successCallback);
    #endregion
}
