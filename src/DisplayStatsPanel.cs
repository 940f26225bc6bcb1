/*
 * Fills a row of stat panels from lists of display stat values looked up by id, either one list
 * alone or a current list beside a next-level list. The panels come from prefab references that
 * are instantiated asynchronously, so WhenReady waits for every reference to hold a non-null
 * instance and for the data cache and decks manager to be ready. ShowStats and ShowLevelUpStats
 * should run only after that, because the StatPanels property reads each instance directly and
 * caches the components.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class DisplayStatsPanel : MonoBehaviour, IDisplayStatsPanel {

	[SerializeField]
	private PrefabReference[] _statPanels;
	private IList<IStatPanel> _cachedStatPanels;

	[Inject]
	private IFortressDataCache FortressDataCache;
	[Inject]
	private IDecksManager DecksManager;

	public IObservable<Unit> WhenReady() {
		// Each reference yields one emission once its instance is non-null, and Take(1) makes each
		// stream complete so that WhenAll can finish.
		IObservable<Unit> instantiatedObservable = _statPanels.Select(p => p.Instantiated.Where(i => !i.IsNull()).Take(1)).WhenAll().AsUnitObservable();
		return Observable.WhenAll(instantiatedObservable, FortressDataCache.WhenReady(), DecksManager.WhenReady());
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
		// A null list, such as the one returned for an empty id, counts as zero values, so every
		// panel is still called and cleared.
		int firstCount = first.IsNull() ? 0 : first.Count;
		int secondCount = second.IsNull() ? 0 : second.Count;

		// The panel count drives the loop and missing values arrive as null; for example, three
		// panels with two current values and no next list get (v0, null), (v1, null) and (null,
		// null).
		for (; index < StatPanels.Count; ++index) {
			DisplayStatValue firstValue = index >= firstCount ? null : first[index];
			DisplayStatValue secondValue = index >= secondCount ? null : second[index];
			StatPanels[index].ShowStats(firstValue, secondValue, isEquipped, isLoyal);
		}
	}

	private IList<DisplayStatValue> DisplayStatsForId(string displayStatValueId) {
		// A null or empty id gives null instead of a table lookup, and ShowStats treats null as an
		// empty list.
		if (string.IsNullOrEmpty(displayStatValueId)) {
			return null;
		}

		return DisplayStatValueTable.GetValue(displayStatValueId);
	}

	private IList<IStatPanel> StatPanels {
		get {
			// The list is built on the first read and is never rebuilt, and it dereferences each
			// Instantiated.Value, so the first read must come after WhenReady has fired.
			if (_cachedStatPanels.IsNull()) {
				_cachedStatPanels = _statPanels.Select(r => {
					return r.Instantiated.Value.GetComponent<IStatPanel>();
				}).ToList();
			}
			return _cachedStatPanels;
		}
	}

	private CardDataTable CardDataTable { get { return FortressDataCache.GetTable<CardDataTable>(); } }

	private DisplayStatValueTable DisplayStatValueTable { get { return FortressDataCache.GetTable<DisplayStatValueTable>(); } }
}
