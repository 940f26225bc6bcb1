/*
 * Drives a weapon selection panel for the hero chosen in a decks manager, listing owned weapons,
 * weapons not yet found and weapons with a future release time in three sections. Injection builds
 * the decks manager, subscribes to its hero, unlock, upgrade and weapon events plus a cancel
 * message, and runs Refresh, which sets the backgrounds and title and then rebuilds each section.
 * Each section reuses a list of card controllers, growing or shrinking it to the filtered card
 * count before assigning card ids. Open_Superficial and Close_Superficial animate the panel's
 * scale and, outside leagues mode, pop the menu stack on close.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using TransformMessaging;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(ObservableListener))]
public class WeaponSelectController : MonoBehaviour {
	[Header("Title")]
	[SerializeField] TextMeshProUGUI _titleText;
	[SerializeField] Image _titleImage;

	[Header("Available Weapons Section")]
	[SerializeField] RectTransform _availableWeaponsHeader;
	[SerializeField] RectTransform _availableWeaponsContentParent;
	[SerializeField] Image _availableWeaponsBackground;

	[Header("Not Found Weapons Section")]
	[SerializeField] RectTransform _notFoundWeaponsHeader;
	[SerializeField] RectTransform _notFoundWeaponsContentParent;
	[SerializeField] Image _notFoundWeaponsBackground;

	[Header("Coming Soon Weapons Section")]
	[SerializeField] RectTransform _comingSoonWeaponsHeader;
	[SerializeField] RectTransform _comingSoonWeaponsContentParent;
	[SerializeField] Image _comingSoonWeaponsBackground;

	[Header("Panel")]
	[SerializeField] RectTransform _contents;
	[SerializeField] GameObject _backdropInner;


	[Header("Source Images")]
	[SerializeField] Sprite _wldSourceImage;
	[SerializeField] Sprite _spdSourceImage;
	[SerializeField] Sprite _dedSourceImage;

    [Header("Copies of Bottom Button Images")]
    [SerializeField] GameObject _checkmMrksHolder;
    [SerializeField] GameObject _checkMark1;
    [SerializeField] GameObject _checkMark2;
    [SerializeField] GameObject _checkMark3;
    [SerializeField] GameObject _checkMark4;
    [SerializeField] GameObject _checkMark5;

    const string kWeaponCardPanelPrefab = "Panels/WeaponCardPanel";
	const string kNotFoundWeaponCardPanelPrefab = "Panels/NotFoundWeaponCardPanel";
	const string kComingSoonWeaponCardPanelPrefab = "Panels/ComingSoonWeaponCardPanel";
	const float kInitialScrollUpAmount = 1000f; // intentionally a big number so it scrolls all the way up

	/// <summary>
	/// Card controllers per section, kept in the same order as the panels' sibling order under
	/// their content parent, since new panels go to index 0 in both.
	/// </summary>
	readonly List<IWeaponCardController> _instantiatedWeapons = new List<IWeaponCardController>();
	readonly List<IWeaponCardController> _instantiatedNotFoundWeapons = new List<IWeaponCardController>();
	readonly List<IWeaponCardController> _instantiatedComingSoonWeapons = new List<IWeaponCardController>();

	[Inject] IInstanceProvider InstanceProvider;
	[Inject] IFortressDataCache FortressDataCache;
	[Inject] IMenuStack MenuStack;
	[Inject] IResourceManager ResourceManager;
	[Inject] IUnityObjectManager UnityObjectManager;
	[Inject] ITimerManager TimerManager;
	[Inject] IServerTime ServerTime;
	[Inject] ILocalizationManager LocalizationManager;
	[Inject] ICardUtility CardUtility;

	IDecksManager DecksManager;

	CardDataTable CardDataTable {
		get { return FortressDataCache.GetTable<CardDataTable> (); }
	}

	bool _isForLeagues = false;
	/// <summary>
	/// Set while a close animation runs, so repeated close requests during it are ignored.
	/// </summary>
	bool _isClosing = false;

	/// <summary>
	/// Holds every subscription and animation of this panel; disposed only in OnDestroy.
	/// </summary>
	CompositeDisposable _disposables = new CompositeDisposable();

	#region Hide/Show Panel

	/// <summary>
	/// Hides the panel and backdrop, scrolls content back to the top, then shows it again; the
	/// backdrop and a scale-up from 0.9 to 1.0 over 0.2 seconds start only after two zero-delay
	/// timer steps toggle the object off and on.
	/// </summary>
	public void Open_Superficial() {
		gameObject.SetActive(false);
		_backdropInner.SetActive(false);

		var scrollRect = GetComponentInChildren<ScrollRect>(true);
		// Without a scroll rect with content the panel is not opened at all and stays inactive.
		if(scrollRect == null || scrollRect.content == null) return;

		RectTransform content = scrollRect.content;
		content.SetY(0f);

		gameObject.SetActive(true);

		TimerManager.InvokeAfterDelay(0f, () => {
			// I have no idea why, but the scroll rect breaks if we don't disable and enable it.
			gameObject.SetActive(false);
			TimerManager.InvokeAfterDelay(0f, () => {
				gameObject.SetActive(true);
				_backdropInner.SetActive(true);
				if (_contents.IsAlive()) {
					_contents.SetLocalScale (0.9f);
					// Each eased value is applied only while _contents is still alive.
					Easing.ObservableEase (Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f)
					.Subscribe (f => {
						if (_contents.IsAlive ()) {
							_contents.SetLocalScale (f);
						}
					}).AddTo (_disposables);
				}
			});
		});
	}

    public void Close_Superficial(bool instant = false) {
		// GetComponentInChildren without includeInactive finds no scroll rect on an inactive
		// panel, so closing an already hidden panel returns here.
		var scrollRect = GetComponentInChildren<ScrollRect>();
		if(scrollRect == null || scrollRect.content == null) return;

		RectTransform content = scrollRect.content;

		if(!gameObject.activeSelf || _isClosing) return;

		// An instant close skips the animation and pops the menu without waiting.
		if(instant) {
			gameObject.SetActive(false);
			MenuStack.PopMenu(false);
			return;
		}

		// In leagues mode the panel scales down and hides but the menu stack is not popped.
		if(_isForLeagues) {
			_isClosing = true;
			Easing.ObservableEase (Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f)
			.Subscribe (f => {
				if (_contents.IsAlive ()) {
					_contents.SetLocalScale (f);
				}
				// The close completes on the eased step that reaches the 0.9 end value.
				if(f <= 0.9f) {
					_isClosing = false;
					gameObject.SetActive (false);
				}
			}).AddTo (_disposables);
		}
		else {
			if (_contents.IsAlive()) {
				_isClosing = true;
				Easing.ObservableEase (Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f)
				.Subscribe (f => {
					if (_contents.IsAlive ()) {
						_contents.SetLocalScale (f);
					}
					if(f <= 0.9f) {
						_isClosing = false;
						gameObject.SetActive (false);
						MenuStack.PopMenu (false);
					}
				}).AddTo (_disposables);
			}
			else {
				// With no contents to animate, the panel closes and pops at once.
				gameObject.SetActive (false);
				MenuStack.PopMenu (false);
			}
		}
	}

	/// <summary>
	/// Chooses one background sprite for all three sections by substring of the hero's faction id,
	/// falling back to the third sprite when neither substring matches.
	/// </summary>
	void Refresh () {
		string currentHero = DecksManager.GetSelectedHero ();
		var heroInfo = FortressDataCache.GetTable<HeroDataTable> ().GetValue (currentHero);
		if (heroInfo.factionId.Contains ("wld")) {
			_availableWeaponsBackground.sprite = _wldSourceImage;
			_notFoundWeaponsBackground.sprite = _wldSourceImage;
			_comingSoonWeaponsBackground.sprite = _wldSourceImage;
		} else if (heroInfo.factionId.Contains ("spd")) {
			_availableWeaponsBackground.sprite = _spdSourceImage;
			_notFoundWeaponsBackground.sprite = _spdSourceImage;
			_comingSoonWeaponsBackground.sprite = _spdSourceImage;
		} else {
			_availableWeaponsBackground.sprite = _dedSourceImage;
			_notFoundWeaponsBackground.sprite = _dedSourceImage;
			_comingSoonWeaponsBackground.sprite = _dedSourceImage;
		}

		_titleImage.sprite = ResourceManager.LoadAsset<Sprite> (heroInfo.weaponSelectMenuImagePath);

		// Needs at least one unit id on the hero; the first one supplies the localized name put
		// into the header.
		UnitData unitData = FortressDataCache.GetTable<UnitDataTable> ().GetValue (heroInfo.unitId [0]);
		string heroName = LocalizationManager.Localize (unitData.locName);

		_titleText.text = LocalizationManager.Localize("weapon_header_heroSpecific", heroName);

		UpdateWeapons ();
	}

	#endregion

	#region Card Instantiation

	/// <summary>
	/// Runs once on injection: the panel starts inactive and every later Refresh is driven by decks
	/// manager events.
	/// </summary>
	[Inject]
	void OnInject (DecksManagersFactory decksManagersFactory) {
		gameObject.SetActive (false);
		
		DecksManager = decksManagersFactory.Create ();

		var observableListener = this.RequireComponent<ObservableListener>();
		var gameState = InstanceProvider.Get<IFrontEndGameState>();
		// On front end page 3 only, the decks manager's clear signal closes the panel instantly
		// without animation.
		if(gameState != null && FrontEndGameState.Exists && gameState.CurrentPage == 3)	{
			var manager = DecksManager as DecksManager;
			manager.GetClearWeaponSelectMenuObservable().Subscribe(x => {
				Close_Superficial(true);
			}).AddTo(_disposables);
		}

		observableListener.ObserveMessage("cancel").Subscribe(x => {
			Close_Superficial ();
		}).AddTo (_disposables);

		// Fills the sections before any event arrives, so the panel has content on first open.
		Refresh ();

		DecksManager.ObserveHeroChanged().Subscribe(x => {
			Refresh();
		}).AddTo(_disposables);
		DecksManager.ObserveCardUnlocked().Subscribe(x => {
			Refresh();
		}).AddTo(_disposables);
		DecksManager.ObserveAnyCardUpgraded().Subscribe(x => {
			Refresh();
		}).AddTo(_disposables);
		// Picking a weapon refreshes the lists and then closes the panel with the animation.
		DecksManager.ObserveWeaponChanged().Subscribe(x => {
			Refresh();
			Close_Superficial (false);
		}).AddTo(_disposables);

        _checkMark4.SetActive(true);

        // Leagues decks hide the checkmark holder and switch Close_Superficial to not popping the
        // menu.
        if (DecksManager is LeaguesDeckManager) {
			SetupForLeagues ();
		}
	}

	void UpdateWeapons () {
		UpdateAvailableWeapons ();
		UpdateNotFoundWeapons ();
		UpdateComingSoonWeapons ();
	}

	/// <summary>
	/// Keeps weapons that are not hidden, already released or with no release time, owned, and
	/// usable by the current hero, where a null or empty hero list means any hero.
	/// </summary>
	void UpdateAvailableWeapons () {
		string currentHero = DecksManager.GetSelectedHero ();
		List<KeyValuePair<string,CardData>> cards = CardDataTable
			.Where (kvp => {
				var id = kvp.Key;
				var cardData = kvp.Value;
				if(CardUtility.IsCardHidden (id) || (!cardData.comingDateTime.IsNull() && cardData.comingDateTime.CompareTo (ServerTime.Time) > 0) || cardData.cardType != CardType.Weapon || !DecksManager.IsCardOwned (id)) {	// Not time to unlock or not a weapon or not owned
					return false;
				}
				if(cardData.usableByHeroes == null || cardData.usableByHeroes.Count == 0 || cardData.usableByHeroes.Contains (currentHero)) {	// Either this weapon card doesn't expect heroes or expects 'currentHero'
					return true;
				}
				return false;
			})
			.ToList ();

		// Shrinks from the front, destroying the topmost panels first; then grows by adding new
		// panels at the front. Example: 2 panels and 5 cards adds 3 panels, then ids are written
		// in card order over all 5.
		while(_instantiatedWeapons.Count > cards.Count) {
			var instantiatedCard = (MonoBehaviour)_instantiatedWeapons[0];
			UnityObjectManager.Destroy(instantiatedCard.gameObject);
			_instantiatedWeapons.RemoveAt(0);
		}

		while(cards.Count > _instantiatedWeapons.Count) {
			var instantiatedCard = Instantiate(kWeaponCardPanelPrefab, _availableWeaponsContentParent);
			_instantiatedWeapons.Insert(0, instantiatedCard.GetComponent<IWeaponCardController>());

		}

		// Cards come in the table's enumeration order, with no sort in this section.
		for(int i = 0; i < cards.Count; ++i) {
			_instantiatedWeapons[i].WeaponCardId = cards[i].Key;
		}
		var shouldBeActive = cards.Count > 0;
		_availableWeaponsHeader.gameObject.SetActive(shouldBeActive);
		_availableWeaponsContentParent.gameObject.SetActive(shouldBeActive);

		// Deferred through a zero-delay timer rather than run inline; each of the three sections
		// schedules its own full pass over every RectTransform child.
		TimerManager.InvokeAfterDelay(0f, () => {
			// force rebuild everything (stupid layouts)
			var rectTransforms = GetComponentsInChildren<RectTransform>();
			foreach(var rt in rectTransforms) {
				LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
			}
		});

	}

	/// <summary>
	/// Keeps weapons that are not hidden, with no future release time, not owned, allowed for the
	/// current hero and present in the unlock table.
	/// </summary>
	void UpdateNotFoundWeapons () {
		string currentHero = DecksManager.GetSelectedHero ();
		var cardUnlockData = FortressDataCache.GetTable<CardUnlockDataTable> ();
		List<KeyValuePair<string,CardData>> cards = CardDataTable
			.Where (kvp => {
				var id = kvp.Key;
				var cardData = kvp.Value;
			if(CardUtility.IsCardHidden (id) || (!cardData.comingDateTime.IsNull() && cardData.comingDateTime.CompareTo (ServerTime.Time) > 0) || cardData.cardType != CardType.Weapon || DecksManager.IsCardOwned (id) || (cardData.usableByHeroes != null && cardData.usableByHeroes.Count > 0 && !cardData.usableByHeroes.Contains (currentHero)) || !cardUnlockData.ContainsKey (id)) {	// Has coming date or not a weapon or owned or expects different heroes or no unlock data
					return false;
				}
				return true;
			})
			.ToList ();
		// Compares rhs minus lhs, so higher unlock values come first: values 300 and 100 give 100
		// - 300 = -200, placing the 300 card ahead.
		cards.Sort ((lhs, rhs) => {
			string lhsId = lhs.Key;
			string rhsId = rhs.Key;
			return cardUnlockData.GetValue (rhsId) - cardUnlockData.GetValue (lhsId); // Sort them by the cost
		});

		while(_instantiatedNotFoundWeapons.Count > cards.Count) {
			var instantiatedCard = (MonoBehaviour)_instantiatedNotFoundWeapons[0];
			UnityObjectManager.Destroy(instantiatedCard.gameObject);
			_instantiatedNotFoundWeapons.RemoveAt(0);
		}

		while(cards.Count > _instantiatedNotFoundWeapons.Count) {
			var instantiatedCard = Instantiate(kNotFoundWeaponCardPanelPrefab, _notFoundWeaponsContentParent);
			_instantiatedNotFoundWeapons.Insert(0, instantiatedCard.GetComponent<IWeaponCardController>());
			
		}

		for(int i = 0; i < cards.Count; ++i) {
			_instantiatedNotFoundWeapons[i].WeaponCardId = cards[i].Key;
		}
		var shouldBeActive = cards.Count > 0;
		_notFoundWeaponsHeader.gameObject.SetActive(shouldBeActive);
		_notFoundWeaponsContentParent.gameObject.SetActive(shouldBeActive);

		TimerManager.InvokeAfterDelay(0f, () => {
			// force rebuild everything (stupid layouts)
			var rectTransforms = GetComponentsInChildren<RectTransform>();
			foreach(var rt in rectTransforms) {
				LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
			}
		});

	}

	/// <summary>
	/// Keeps non-hidden weapons for the current hero whose release time is still ahead of server
	/// time, owned or not.
	/// </summary>
	void UpdateComingSoonWeapons () {
		string currentHero = DecksManager.GetSelectedHero ();
		var cardUnlockData = FortressDataCache.GetTable<CardUnlockDataTable> ();
		List<KeyValuePair<string,CardData>> cards = CardDataTable
			.Where (kvp => {
				var id = kvp.Key;
				var cardData = kvp.Value;
			if(CardUtility.IsCardHidden (id) || cardData.cardType != CardType.Weapon) {	// Not a weapon or hidden
					return false;
				}
				if(cardData.usableByHeroes != null && cardData.usableByHeroes.Count > 0 && !cardData.usableByHeroes.Contains (currentHero)) {	// Expects a different hero
					return false;
				}
				if(!cardData.comingDateTime.IsNull()) {
					if(cardData.comingDateTime.CompareTo (ServerTime.Time) > 0) {	// Coming soon
						return true;
					}
				}
				return false;
			})
			.ToList ();
		cards.Sort ((lhs, rhs) => {
			string lhsId = lhs.Key;
			string rhsId = rhs.Key;
			// Cards missing from the unlock table compare as equal to anything; the rest sort by
			// descending unlock value as in UpdateNotFoundWeapons.
			if(!cardUnlockData.ContainsKey (lhsId) || !cardUnlockData.ContainsKey (rhsId)) {
				return 0;
			}
			return cardUnlockData.GetValue (rhsId) - cardUnlockData.GetValue (lhsId); // Sort them by the cost
		});

		while(_instantiatedComingSoonWeapons.Count > cards.Count) {
			var instantiatedCard = (MonoBehaviour)_instantiatedComingSoonWeapons[0];
			UnityObjectManager.Destroy(instantiatedCard.gameObject);
			_instantiatedComingSoonWeapons.RemoveAt(0);
		}

		while(cards.Count > _instantiatedComingSoonWeapons.Count) {
			var instantiatedCard = Instantiate(kComingSoonWeaponCardPanelPrefab, _comingSoonWeaponsContentParent);
			_instantiatedComingSoonWeapons.Insert(0, instantiatedCard.GetComponent<IWeaponCardController>());
			
		}

		for(int i = 0; i < cards.Count; ++i) {
			_instantiatedComingSoonWeapons[i].WeaponCardId = cards[i].Key;
		}
		var shouldBeActive = cards.Count > 0;
		_comingSoonWeaponsHeader.gameObject.SetActive(shouldBeActive);
		_comingSoonWeaponsContentParent.gameObject.SetActive(shouldBeActive);

		TimerManager.InvokeAfterDelay(0f, () => {
			// force rebuild everything (stupid layouts)
			var rectTransforms = GetComponentsInChildren<RectTransform>();
			foreach(var rt in rectTransforms) {
				LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
			}
		});
	}

	void SetupForLeagues () {
		_checkmMrksHolder.SetActive (false);
		_isForLeagues = true;
	}

	/// <summary>
	/// Places each new panel as the first child of parent, matching the Insert(0) calls in the
	/// update methods.
	/// </summary>
	GameObject Instantiate(string prefabPath, Transform parent) {
		var prefab = ResourceManager.LoadAsset<GameObject>(prefabPath);
		var instance = UnityObjectManager.Instantiate(prefab, parent);
		instance.transform.Clear();
		instance.transform.SetSiblingIndex(0);
		return instance;
	}
	#endregion

	#region Cleanup

	/// <summary>
	/// Disposing stops events and any running scale tween after the panel is gone.
	/// </summary>
	void OnDestroy() {
		_disposables.Dispose();
	}

	#endregion
}
