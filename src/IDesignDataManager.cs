/*
 * Caches design values and reads them by key, as observables or from the cache, with overloads
 * that take a valueIfMissing to return for an absent key.
 */
using System;
using UniRx;

public interface IDesignDataManager
{
	IObservable<Unit> WhenReady();
	IObservable<Unit> CacheData();
	IObservable<T> GetValue<T> (string key);
	T GetCachedValue<T> (string key);
	IObservable<T> GetValue<T> (string key, T valueIfMissing);
	T GetCachedValue<T> (string key, T valueIfMissing);
}
