/*
 * Exposes a stream of strings, one per opponent disconnect, through ObserveOppenentDisconnected.
 */
using System;
using UniRx;

public interface IConnectionObserver
{
	IObservable<string> ObserveOppenentDisconnected();
}
