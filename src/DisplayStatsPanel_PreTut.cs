/*
 * Shows the same stats as the prefab-based panel, but its stat panels are serialized references,
 * so readiness waits only for the fortress data cache and the decks manager. ShowStats looks up
 * one list of values by id, and ShowLevelUpStats pairs the current and next lists panel by panel.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class DisplayStatsPanel_PreTut : MonoBehaviour, IDisplayStatsPanel {

	[SerializeField]
	private StatPanel[] _statPanels;

	[Inject]
	private IFortressDataCache FortressDataCache;
	[Inject]
	private IDecksManager DecksManager;

	public IObservable<Unit> WhenReady() {
		// There is nothing to instantiate here, so only the data sources need to be ready before
		// stats are shown.
		return Observable.WhenAll(FortressDataCache.WhenReady(), DecksManager.WhenReady());
	}

	public void ShowStats(string displayStatValueId, bool isEquipped, bool isLoyal = false) {
		ShowStats(DisplayStatsForId(displayStatValueId), null, isEquipped, isLoyal);
	}

	public void ShowLevelUpStats(string currentDisplayStatValueId, string nextDisplayStatValueId, bool isEquipped, bool isLoyal = false) {
		IList<DisplayStatValue> first = DisplayStatsForId(currentDisplayStatValueId);
		IList<DisplayStatValue> second = DisplayStatsForId(nextDisplayStatValueId);
		ShowStats(first, second, isEquipped, isLoyal);
	}

	private void ShowStats(IList<DisplayStatValue> first, IList<DisplayStatValue> second, bool isEquipped, bool isLoyal = false) {
		int index = 0;
		// A null list, such as the one returned for an empty id, counts as zero values, so each
		// panel still receives a call.
		int firstCount = first.IsNull() ? 0 : first.Count;
		int secondCount = second.IsNull() ? 0 : second.Count;

		// Values beyond the length of the panel array are not shown, and panels beyond the end of
		// a list receive null for that side.
		for (; index < _statPanels.Length; ++index) {
			DisplayStatValue firstValue = index >= firstCount ? null : first[index];
			DisplayStatValue secondValue = index >= secondCount ? null : second[index];
			_statPanels[index].ShowStats(firstValue, secondValue, isEquipped, isLoyal);
		}
	}

	private IList<DisplayStatValue> DisplayStatsForId(string displayStatValueId) {
		// A null or empty id skips the table and returns null.
		if (string.IsNullOrEmpty(displayStatValueId)) {
			return null;
		}

		return DisplayStatValueTable.GetValue(displayStatValueId);
	}

	private CardDataTable CardDataTable { get { return FortressDataCache.GetTable<CardDataTable>(); } }

	private DisplayStatValueTable DisplayStatValueTable { get { return FortressDataCache.GetTable<DisplayStatValueTable>(); } }
}
