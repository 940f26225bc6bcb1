/*
 * Loads JSON data tables through the injected file manager and keeps each deserialized table in a
 * dictionary keyed by its path, so later requests reuse the same object. Every observable method
 * funnels into GetTable(Type, string). GetCachedTable reads the dictionary synchronously, so a
 * CacheTable or GetTable call for that path must have completed first.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class DataTableManager : IDataTableManager
{
    [Inject] IDataFileManager DataFileManager;

    readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

    public IObservable<Unit> CacheTables(Dictionary<Type, string> tablePaths)
    {
        // Completes only after every table in the map has been loaded and cached.
        return Observable.WhenAll(tablePaths.Select(kvp => CacheTable(kvp.Key, kvp.Value)));
    }

    public IObservable<Unit> CacheTable<T>(string tablePath)
    {
        return CacheTable(typeof(T), tablePath);
    }

    public IObservable<Unit> CacheTable(Type type, string tablePath)
    {
        return GetTable(type, tablePath).Select( _ => Unit.Default );
    }

    public IObservable<T> GetTable<T>(string key)
    {
        return GetTable(typeof(T), key).Select(table => (T)table);
    }

    public IObservable<object> GetTable(Type type, string key)
    {
        return DataFileManager.GetDataFile(key).Select(data =>
        {
            object result;
            // The file is still requested on each call, but deserialization happens once per key,
            // and the type used on that first load is the one stored.
            if (!_cache.TryGetValue(key, out result))
            {
                result = JsonConvert.DeserializeObject(data, type);
                _cache[key] = result;
            }
            return result;
        });
    }

    public void GetTable<T>(string key, Action<T> whenDone)
    {
        GetTable<T>(key).Subscribe(whenDone);
    }

    public T GetCachedTable<T>(string key)
    {
        return (T)_cache.GetValue(key);
    }

    [Conditional("DEBUG_LOG")]
    void DebugLog(string method, object msg)
    {
        UnityEngine.Debug.LogFormat("DataTableManager.{0}: {1}", method, msg);
    }
}
