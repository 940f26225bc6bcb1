/*
 * Collects front-end messages for medal level increments, quest completions and opened chests, and
 * streams soft and hard currency, XP and level changes as Change values, plus a combined
 * XP-or-level stream. HasPending reports whether any are outstanding; the manager is IDisposable,
 * so its owner disposes it.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

public interface IFrontEndMessageManager : IDisposable
{
	IObservable<Change<int>> ObserveSoftCurrencyChange();

	IObservable<Change<int>> ObserveHardCurrencyChange();

	IObservable<Change<int>> ObservePlayerXPChange();

	IObservable<Change<int>> ObservePlayerLevelChange();

	IObservable<Change_XPOrLevel> ObservePlayerXPOrLevelChange();

	void AddMedalLevelIncrement(int newLevel);

	void AddQuestCompletion(string questId);

	/// <summary>
	/// forcedLevelText defaults to an empty string.
	/// </summary>
	void AddOpenChest(string chestId, IObservable<OpenChest> openChestObservable, string forcedLevelText = "");

	bool HasPending { get; }

	void PushNameMenu();
}
