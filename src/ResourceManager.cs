/*
 * Loads Unity assets through the injected IResources wrapper and keeps each result in one
 * dictionary keyed by path, so a path already seen is answered from memory without a new load. The
 * synchronous, observable and callback forms all share that cache through UpdateCache. The text
 * form unwraps a TextAsset loaded through the observable path.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

public class ResourceManager : IResourceManager
{
    /// <summary>
    /// Keyed by the exact path string; entries stay until ClearCache, whatever their type.
    /// </summary>
    readonly Dictionary<string, Object> _prefabCache = new Dictionary<string, Object>();

    [Zenject.Inject]
    IUpdateManager UpdateManager { get; set; }

    [Zenject.Inject]
    IResources Resources { get; set; }

    public void ClearCache()
    {
        _prefabCache.Clear();
    }

    public IObservable<T> LoadAssetAsync<T>(string filePath) where T : Object
    {
        if (string.IsNullOrEmpty(filePath))
        {
            // A null or empty path yields a single null value instead of a load.
            return Observable.Return((T)null);
        }

        if (_prefabCache.ContainsKey(filePath))
        {
            return Observable.Return((T)_prefabCache.GetValue(filePath));
        }
        // The cache is filled only when the request's result arrives, so two calls for the same
        // path before then each start a load.
        return Resources.LoadAsync<T>(filePath).AsObservable().Select(asyncOperation =>
        {
            var asset = ((ResourceRequest)asyncOperation).asset;
            UpdateCache(filePath, asset);
            return (T)asset;
        });
    }

    public IObservable<Object> LoadAssetAsync(string filePath)
    {
        return LoadAssetAsync<Object>(filePath);
    }

    public IObservable<string> LoadTextAsync(string filePath)
    {
        return LoadAssetAsync<TextAsset>(filePath).Select(textAsset =>
        {
            if (textAsset == null)
            {
                return null;
            }
            return textAsset.text;
        });
    }

    public T LoadAsset<T>(string filePath) where T : Object
    {
        if (_prefabCache.ContainsKey(filePath))
        {
            return (T)_prefabCache.GetValue(filePath);
        }

        T result = Resources.Load<T>(filePath);

        // Unlike the observable forms, which pass a missing asset on as null, this form throws.
        if (result == null)
        {
            throw new System.IO.FileNotFoundException(filePath);
        }

        UpdateCache(filePath, result);

        return result;
    }

    public Object LoadAsset(string filePath)
    {
        return LoadAsset<Object>(filePath);
    }

    public void LoadAsset(string filePath, Action<Object> callback)
    {
        if (callback == null)
        {
            throw new ArgumentNullException("successCallback");
        }

        if (_prefabCache.ContainsKey(filePath))
        {
            callback(_prefabCache.GetValue(filePath));
            return;
        }

        var resourceRequest = Resources.LoadAsync(filePath);
        // The completion work is handed to UpdateManager.When with the request's isDone as the
        // condition, so a missing asset throws from inside that deferred step rather than from
        // this method.
        UpdateManager.When(() => { return resourceRequest.isDone; }, () =>
        {
            if (resourceRequest.asset == null)
            {
                throw new System.IO.FileNotFoundException(filePath);
            }

            UpdateCache(filePath, resourceRequest.asset);

            callback(resourceRequest.asset);
        });
    }

    void UpdateCache(string filePath, Object asset)
    {
        _prefabCache[filePath] = asset;
    }
}
