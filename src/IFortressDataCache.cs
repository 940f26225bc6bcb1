/*
 * Offers a readiness stream and a table lookup chosen by type alone, with no key.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using Zenject;
using ModestTree;
using Zenject.Identifier;

public interface IFortressDataCache
{
	IObservable<UniRx.Unit> WhenReady();
	T GetTable<T>();
}
