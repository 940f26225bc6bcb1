/*
 * Shows stats for one display-stat value id, or for a current and a next id on level-up, after a
 * readiness stream; isEquipped is required and isLoyal defaults to false.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public interface IDisplayStatsPanel
{
	IObservable<Unit> WhenReady();
	void ShowStats(string displayStatValueId, bool isEquipped, bool isLoyal = false);
	void ShowLevelUpStats(string currentDisplayStatValueId, string nextDisplayStatValueId, bool isEquipped, bool isLoyal = false);
}
