/*
 * Declares a chest-token store: current and maximum count, an optional cooldown, a count stream, a
 * readiness signal, opening a chest and awarding tokens.
 */
using System;
using UnityEngine;
using UniRx;

public interface IChestTokensManager
{
	IObservable<Unit> WhenReady();
	int TokensCount { get; }
	int MaxTokensCount { get; }
	TimeSpan? CooldownRemaining { get; }
	IObservable<int> ObserveTokensCount();
	bool CanOpenChest { get; }
	void OpenChest();
	void AwardTokens(int amount);
}
