/*
 * Pools cards and abilities from sequences of ids, and an audio block from a path, each call
 * returning a Unit stream.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Zenject;

public interface IFortressPoolManager
{
	IObservable<Unit> PoolCards(IEnumerable<string> cards);
	IObservable<Unit> PoolAbilities(IEnumerable<string> abilities);
	IObservable<Unit> PoolAudioBlock(string audioBlockPath);
}
