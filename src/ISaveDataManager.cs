/*
 * Gives saved data as JSON strings by key, with WhenReady as an observable readiness signal.
 */
using System;
using UniRx;

public interface ISaveDataManager
{
	IObservable<Unit> WhenReady();

	string GetJSON(string key);

	string TryGetJSON(string key);
}
