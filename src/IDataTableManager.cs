/*
 * Caches tables keyed by type and path, singly or from a type-to-path dictionary, then serves them
 * by key as observables, through a callback, or directly from the cache.
 */
using System;
using UniRx;
using System.Collections.Generic;
using UnityEngine;

public interface IDataTableManager
{
	IObservable<Unit> CacheTables(Dictionary<Type, string> tablePaths);

	IObservable<Unit> CacheTable<T>(string tablePath);
	IObservable<Unit> CacheTable(Type type, string tablePath);
	IObservable<object> GetTable(Type type, string key);
	IObservable<T> GetTable<T>(string key);

	void GetTable<T>(string key, Action<T> whenDone);
	T GetCachedTable<T>(string key);
}
