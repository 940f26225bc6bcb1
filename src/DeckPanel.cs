/*
 * Shows the player's selected hero and weapon with level progress, plus three lists of deck cards:
 * owned but unequipped cards the current hero can use, unowned released cards that have unlock
 * data, and cards whose release time is still ahead of server time. After injection it creates its
 * decks manager, routes the "select_hero" and "select_weapon" messages to selection menus, and
 * waits until the fortress data cache, decks manager and medals manager ready streams have all
 * completed before subscribing to change streams. Those streams feed UpdateHero, UpdateWeapon and
 * UpdateCards, and UpdateHero ends by calling UpdateCards. Each list reuses a pool of panel
 * instances, grown or shrunk to match the filtered data, then schedules a layout rebuild. Every
 * subscription lands in one CompositeDisposable, released in OnDestroy together with the two
 * menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using TMPro;
using TransformMessaging;

/// <summary>
/// OnInject fetches this listener to receive the selection messages, so the attribute keeps it
/// present on the same object.
/// </summary>
[RequireComponent (typeof (ObservableListener))]
public class DeckPanel : MonoBehaviour {
    /// <summary>
    /// Resource paths for ResourceManager.LoadAsset. The two menu prefabs are instantiated at most
    /// once per live instance by the lazy properties below; the three panel prefabs are
    /// instantiated once per list entry through the private Instantiate helper.
    /// </summary>
    protected const string kHeroSelectPrefab = "Menus/HeroSelectMenu";
    protected const string kWeaponSelectPrefab = "Menus/WeaponSelectMenu";
    protected const string kDeckCardPanelPrefab = "Panels/DeckCardPanel";
    protected const string kNotFoundCardPanelPrefab = "Panels/NotFoundCardPanel";
    protected const string kComingSoonCardPanelPrefab = "Panels/ComingSoonCardPanel";

    /// <summary>
    /// UpdateHero null-checks every reference in this section, so any of them may be left
    /// unassigned in the inspector.
    /// </summary>
    [Header("Hero")]
    [SerializeField]
    private Image _heroPanelImage;
    #pragma warning disable 414
    /// <summary>
    /// Keeps a value serialized under the old field name when scenes and prefabs load.
    /// </summary>
    [FormerlySerializedAs("_tempHeroNameText")]
    [SerializeField]
    private TextMeshProUGUI _heroNameText;
    [SerializeField]
    private UnityEngine.UI.Slider _heroLevelSlider;
    [SerializeField]
    private TextMeshProUGUI _heroLevelText;
    [SerializeField]
    private TextMeshProUGUI _heroCardCountText;
    [SerializeField]
    private GameObject _heroCompleteBox;

    /// <summary>
    /// UpdateWeapon null-checks every reference in this section as well.
    /// </summary>
    [Header("Weapon")]
    [SerializeField]
    private Image _weaponImage;
    [SerializeField]
    private TextMeshProUGUI _weaponLevelText;
    [SerializeField]
    private UnityEngine.UI.Slider _weaponLevelSlider;
    [SerializeField]
    private Image _weaponRarityIcon;
    [SerializeField]
    private TextMeshProUGUI _weaponCardCountText;
    [SerializeField]
    private TextMeshProUGUI _weaponNameText;
    [SerializeField]
    private GameObject _weaponCompleteBox;

    /// <summary>
    /// UpdateAvailableCards null-checks these. The content parent is also the parent of every
    /// pooled available-card panel.
    /// </summary>
    [Header("Available Cards Section")]
    [SerializeField]
    private RectTransform _availableCardsHeader;
    [SerializeField]
    private RectTransform _availableCardsContentParent;
    [SerializeField]
    private RectTransform _availableCardsBottom;

    /// <summary>
    /// UpdateNotFoundCards dereferences these three without null checks, so they must be assigned.
    /// </summary>
    [Header("Not Found Cards Section")]
    [SerializeField]
    private RectTransform _notFoundCardsHeader;
    [SerializeField]
    private RectTransform _notFoundCardsContentParent;
    [SerializeField]
    private RectTransform _notFoundCardsBottom;

    /// <summary>
    /// UpdateComingSoonCards dereferences these three without null checks, so they must be
    /// assigned.
    /// </summary>
    [Header("Coming Soon Cards Section")]
    [SerializeField]
    private RectTransform _comingSoonCardsHeader;
    [SerializeField]
    private RectTransform _comingSoonCardsContentParent;
    [SerializeField]
    private RectTransform _comingSoonCardsBottom;

    #pragma warning restore 414

    /// <summary>
    /// Set in OnInject from DecksManagersFactory rather than injected directly; protected so
    /// subclasses can query deck state.
    /// </summary>
    protected IDecksManager DecksManager;

    [Inject]
    IFortressDataCache FortressDataCache;

    [Inject]
    ILocalizationManager LocalizationManager;

    [Inject]
    IMedalsManager MedalsManager;

    [Inject]
    IMenuStack MenuStack;

    [Inject]
    IResourceManager ResourceManager;

    [Inject]
    IUnityObjectManager UnityObjectManager;

    [Inject]
    protected ITimerManager TimerManager;

    [Inject]
    IServerTime ServerTime;

    [Inject]
    protected IUpdateManager UpdateManager;

    [Inject]
    ICardUtility CardUtility;

    /// <summary>
    /// Holds every subscription made by this panel, including the ones added each time a selection
    /// menu is opened; disposed in OnDestroy.
    /// </summary>
    protected UniRx.CompositeDisposable Disposables = new UniRx.CompositeDisposable();

    /// <summary>
    /// Pool of available-card controllers; after an update, entry i shows the i-th filtered card.
    /// Entries are cast to MonoBehaviour when removed, so controllers are expected to be components
    /// on the panel objects.
    /// </summary>
    private readonly List<IDeckCardController> _instantiatedCards = new List<IDeckCardController>();

    private readonly List<ICardController> _instantiatedNotFoundCards = new List<ICardController>();

    private readonly List<ICardController> _instantiatedComingSoonCards = new List<ICardController>();

    private GameObject _heroSelectMenu_instance;

    /// <summary>
    /// Loads and instantiates the hero menu under the menu stack parent on first access. Unity's
    /// overloaded null check also treats a destroyed instance as null, so a destroyed menu is
    /// recreated on the next access.
    /// </summary>
    protected GameObject HeroSelectMenu_instance
    {
        get
        {
            if (_heroSelectMenu_instance == null)
            {
                GameObject prefab = ResourceManager.LoadAsset<GameObject>(kHeroSelectPrefab);

                _heroSelectMenu_instance = UnityObjectManager.Instantiate(prefab, MenuStack.MenuStackParent.transform);
            }

            return _heroSelectMenu_instance;
        }
    }

    private GameObject _weaponSelectMenu_instance;

    /// <summary>
    /// Same lazy pattern as the hero menu, for the weapon menu.
    /// </summary>
    protected GameObject WeaponSelectMenu_instance
    {
        get
        {
            if (_weaponSelectMenu_instance == null)
            {
                GameObject prefab = ResourceManager.LoadAsset<GameObject>(kWeaponSelectPrefab);

                _weaponSelectMenu_instance = UnityObjectManager.Instantiate(prefab, MenuStack.MenuStackParent.transform);
            }

            return _weaponSelectMenu_instance;
        }
    }

    /// <summary>
    /// Zenject calls this after field injection, so the injected managers used here are already
    /// set.
    /// </summary>
    [Inject]
    private void OnInject(DecksManagersFactory decksManagersFactory)
    {
        DecksManager = decksManagersFactory.Create();

        var observableListener = this.RequireComponent<ObservableListener>();

        // The message routes are registered immediately and are not gated on the ready streams.
        observableListener.ObserveMessage("select_hero").Subscribe(_ => OpenHeroSelectPanel()).AddTo(Disposables);
        observableListener.ObserveMessage("select_weapon").Subscribe(_ => OpenWeaponSelectPanel()).AddTo(Disposables);

        // Merge completes only after all three ready streams complete, so the DoOnCompleted body
        // runs once everything is loaded. Emitted items are ignored by the empty Subscribe.
        Observable
            .Merge(
                FortressDataCache.WhenReady(),
                DecksManager.WhenReady(),
                MedalsManager.WhenReady()
            )
            .DoOnCompleted(() => {
                // Any change in medal count rebuilds all three card lists; the count itself is not
                // used.
                MedalsManager.ObserveMedalsCount().Subscribe((int medalsCount) => {
                    UpdateCards();
                }).AddTo(Disposables);

                DecksManager.ObserveHeroChanged().Subscribe(UpdateHero).AddTo(Disposables);
                DecksManager.ObserveHeroUpgraded().Subscribe(UpdateHero).AddTo(Disposables);
                DecksManager.ObserveCardUnlocked().Subscribe(cardId => {
                    UpdateCards();
                }).AddTo(Disposables);

                DecksManager.ObserveWeaponChanged().Subscribe(UpdateWeapon).AddTo(Disposables);
                // Refreshes the weapon display only when the changed card is a weapon and is the
                // currently selected one; a change to any other weapon is ignored here.
                DecksManager.ObserveAnyCardChanged().Subscribe(cardId => {
                    var cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);

                    if (cardData.cardType == CardType.Weapon && cardId == DecksManager.GetWeaponCardId())
                    {
                        UpdateWeapon(cardId);
                    }
                }).AddTo(Disposables);

                // One subscription per deck slot, 0 to DeckCardCount - 1. Equipping into any slot
                // rebuilds the lists because equipped cards drop out of the available list.
                for (int i = 0; i < DecksManager.DeckCardCount; i++)
                {
                    DecksManager.ObserveCardEquipped(i).Subscribe(cardId => {
                        UpdateCards();
                    }).AddTo(Disposables);
                }

                // Initial fill. UpdateHero also calls UpdateCards, so the lists are built here
                // too.
                UpdateHero(DecksManager.GetSelectedHero());
                UpdateWeapon(DecksManager.GetWeaponCardId());

                // Reading the properties creates both menus up front; they stay hidden until
                // pushed onto the menu stack.
                HeroSelectMenu_instance.SetActive(false);
                WeaponSelectMenu_instance.SetActive(false);
            })
            .Subscribe()
            .AddTo(Disposables);
    }

    /// <summary>
    /// Protected entry point for subclasses. UpdateHero ends with another UpdateCards call, so the
    /// lists are rebuilt once more after the first call here.
    /// </summary>
    protected void Refresh()
    {
        UpdateCards();
        UpdateHero(DecksManager.GetSelectedHero());
        UpdateWeapon(DecksManager.GetWeaponCardId());
    }

    /// <summary>
    /// Returns before touching any UI when the hero card is hidden, leaving the previous display.
    /// Level is zero-based and shown plus one. The slider shows owned cards divided by the cards
    /// the rarity table requires at the current level; a complete card shows a full slider and no
    /// count text.
    /// </summary>
    private void UpdateHero(string heroId)
    {
        var cardData = CardDataTable.GetValue(heroId);

        if (CardUtility.IsCardHidden(heroId))
        {
            return;
        }

        var heroData = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroId);

        if (_heroNameText != null)
        {
            _heroNameText.text = LocalizationManager.Localize(cardData.locTitle);
        }

        if (_heroPanelImage != null)
        {
            _heroPanelImage.sprite = ResourceManager.LoadAsset<Sprite>(heroData.deckPanelImage);
        }

        var rarityData = FortressDataCache.GetTable<RarityDataTable>().GetValue(cardData.cardRarity);
        var level = DecksManager.GetOwnedCardLevel(heroId);
        var cardCount = 0;
        // A null result is treated below as a requirement of one card, which keeps the division
        // away from an absent entry.
        var levelData = rarityData.levelData.TryGetValue(level, null);
        var levelCardCount = 0;
        var isComplete = DecksManager.IsCardComplete(heroId);

        if (_heroCompleteBox != null)
        {
            _heroCompleteBox.SetActive(isComplete);
        }

        if (_heroLevelSlider != null)
        {
            if (isComplete)
            {
                _heroLevelSlider.value = 1f;
            }
            else
            {
                cardCount = DecksManager.GetOwnedCardCount(heroId);
                // Example: 3 owned cards and a level requiring 10 give a slider of 0.3 and text
                // "3/10"; with no level data, 3 owned give 3/1, which the slider clamps to its
                // maximum.
                levelCardCount = (levelData == null) ? 1 : levelData.cardCount;
                _heroLevelSlider.value = ((float)cardCount / (float)levelCardCount);
            }
        }

        if (_heroLevelText != null)
        {
            // A stored level of 0 is displayed as "1".
            _heroLevelText.text = (level + 1).ToString();
        }

        if (_heroCardCountText != null)
        {
            if (isComplete)
            {
                _heroCardCountText.text = string.Empty;
            }
            else
            {
                _heroCardCountText.text = cardCount + "/" + levelCardCount;
            }
        }

        UpdateCards();
    }

    /// <summary>
    /// Same progress logic as UpdateHero, plus icon, rarity icon and name. Unlike UpdateHero it
    /// does not rebuild the card lists.
    /// </summary>
    private void UpdateWeapon(string weaponId)
    {
        var cardData = CardDataTable.GetValue(weaponId);

        if (CardUtility.IsCardHidden(weaponId))
        {
            return;
        }

        var rarityData = FortressDataCache.GetTable<RarityDataTable>().GetValue(cardData.cardRarity);
        var level = DecksManager.GetOwnedCardLevel(weaponId);
        if (_weaponImage != null)
        {
            string weapPath = cardData.cardIconPath;
            // A non-empty chest-only icon path takes priority over the normal icon path.
            if (!string.IsNullOrEmpty(cardData.cardIconPathChestOnly))
            {
                weapPath = cardData.cardIconPathChestOnly;
            }
            _weaponImage.sprite = ResourceManager.LoadAsset<Sprite>(weapPath);
        }

        var isComplete = DecksManager.IsCardComplete(weaponId);

        if (_weaponCompleteBox != null)
        {
            _weaponCompleteBox.SetActive(isComplete);
        }

        if (_weaponLevelText != null)
        {
            _weaponLevelText.text = (level + 1).ToString();
        }
        int cardCount = 0;
        var levelData = rarityData.levelData.TryGetValue(level, null);
        int levelCardCount = 0;

        if (_weaponLevelSlider != null)
        {
            if (isComplete)
            {
                _weaponLevelSlider.value = 1f;
            }
            else
            {
                cardCount = DecksManager.GetOwnedCardCount(weaponId);
                levelCardCount = (levelData == null) ? 1 : levelData.cardCount;
                _weaponLevelSlider.value = ((float)cardCount / (float)levelCardCount);
            }
        }

        if (_weaponRarityIcon != null)
        {
            string iconPath = rarityData.iconPath;

            // The rarity icon object is hidden when the rarity row has no icon path, and shown
            // again when one exists.
            if (string.IsNullOrEmpty(iconPath))
            {
                _weaponRarityIcon.gameObject.SetActive(false);
            }
            else
            {
                _weaponRarityIcon.gameObject.SetActive(true);
                _weaponRarityIcon.sprite = ResourceManager.LoadAsset<Sprite>(iconPath);
            }
        }

        if (_weaponCardCountText != null)
        {
            if (isComplete)
            {
                _weaponCardCountText.text = string.Empty;
            }
            else
            {
                _weaponCardCountText.text = cardCount + "/" + levelCardCount;
            }
        }

        if (_weaponNameText != null)
        {
            _weaponNameText.text = LocalizationManager.Localize(cardData.locTitle);
        }
    }

    /// <summary>
    /// Rebuilds all three sections in turn; each schedules its own deferred layout rebuild.
    /// </summary>
    private void UpdateCards()
    {
        UpdateAvailableCards();
        UpdateNotFoundCards();
        UpdateComingSoonCards();

        // When the panel is active, turning it off and on again fires OnDisable/OnEnable on this
        // object and its children after the lists are rebuilt.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps deck cards that are not hidden, already released, owned, not equipped in any slot, and
    /// usable by the selected hero, where a null or empty hero list means any hero may use the
    /// card. No sort is applied, so display order follows the card table's enumeration order.
    /// </summary>
    private void UpdateAvailableCards()
    {
        string currentHero = DecksManager.GetSelectedHero();

        var cardDataList = CardDataTable.Where(
            kvp => {
                string cardId = kvp.Key;
                CardData cardData = kvp.Value;

                if (CardUtility.IsCardHidden(cardId))
                {
                    return false;
                }

                // CompareTo greater than zero means the release time is still after server time;
                // such cards belong to the coming-soon list.
                if (!(cardData.comingDateTime == null)) {
                    if (cardData.comingDateTime.CompareTo(ServerTime.Time) > 0)
                    {
                        return false;
                    }
                }

                if (cardData.cardType != CardType.Deck)
                {
                    return false;
                }

                if (!DecksManager.IsCardOwned(cardId))
                {
                    return false;
                }

                if (DecksManager.IsDeckCardEquipped(cardId))
                {
                    return false;
                }

                if (cardData.usableByHeroes == null)
                {
                    return true;
                }
                if (cardData.usableByHeroes.Count == 0)
                {
                    return true;
                }
                if (cardData.usableByHeroes.Contains(currentHero))
                {
                    return true;
                }

                return false;
            }
        ).ToList();

        // Shrinks the pool from the front. A null entry is dropped from the list without a Destroy
        // call.
        while (_instantiatedCards.Count > cardDataList.Count)
        {
            var oldCard = (MonoBehaviour)_instantiatedCards[0];

            _instantiatedCards.RemoveAt(0);

            if (oldCard == null)
            {
                continue;
            }

            UnityObjectManager.Destroy(oldCard.gameObject);
        }

        // Each new panel is moved to sibling index 0 by the helper and inserted at list index 0,
        // so new panels lead in both orders. Example: 2 pooled and 4 cards gives two new panels at
        // the front.
        while (cardDataList.Count > _instantiatedCards.Count)
        {
            var newCard = Instantiate(kDeckCardPanelPrefab, _availableCardsContentParent);

            _instantiatedCards.Insert(0, newCard.GetComponent<IDeckCardController>());
        }

        for (int i = 0; i < cardDataList.Count; ++i)
        {
            // Skips slots where the prefab had no IDeckCardController, so GetComponent returned
            // null.
            if (_instantiatedCards[i] == null)
            {
                continue;
            }

            _instantiatedCards[i].CardId = cardDataList[i].Key;
        }

        // The header, content and bottom of the section are shown only when at least one card
        // passes the filter.
        var isHeaderNeeded = cardDataList.Count > 0;

        if (_availableCardsHeader != null)
        {
            _availableCardsHeader.gameObject.SetActive(isHeaderNeeded);
        }
        if (_availableCardsContentParent != null)
        {
            _availableCardsContentParent.gameObject.SetActive(isHeaderNeeded);
        }
        if (_availableCardsBottom != null)
        {
            _availableCardsBottom.gameObject.SetActive(isHeaderNeeded);
        }

        // The zero-delay invoke moves the rebuild out of the current call. GetComponentsInChildren
        // without includeInactive covers only active RectTransforms, so panels in hidden sections
        // are skipped.
        TimerManager.InvokeAfterDelay(0f, () => {
            foreach (var rectTransform in GetComponentsInChildren<RectTransform>())
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            }
        });
    }

    /// <summary>
    /// Pushes the menu, then calls Open_Superficial from a subscription on the UpdateManager
    /// observable built on the stack no longer pushing. That subscription stays in Disposables
    /// until OnDestroy; virtual so subclasses can change how the menu opens.
    /// </summary>
    protected virtual void OpenWeaponSelectPanel()
    {
        MenuStack.PushMenu(WeaponSelectMenu_instance, null, false);

        UpdateManager.WhenAsObservable(() => {
            return MenuStack.Pushing == false;
        }).Subscribe(_ => {
            WeaponSelectMenu_instance.GetComponent<WeaponSelectController>().Open_Superficial();
        })
        .AddTo(Disposables);
    }

    /// <summary>
    /// Hero counterpart of OpenWeaponSelectPanel, with the same push, wait and open sequence.
    /// </summary>
    protected virtual void OpenHeroSelectPanel()
    {
        MenuStack.PushMenu(HeroSelectMenu_instance, null, false);

        UpdateManager.WhenAsObservable(() => {
            return MenuStack.Pushing == false;
        }).Subscribe(_ => {
            HeroSelectMenu_instance.GetComponent<HeroSelectController>().Open_Superficial();
        })
        .AddTo(Disposables);
    }

    /// <summary>
    /// Keeps deck cards that are not hidden, already released, not owned, and listed in the unlock
    /// table, then orders them by unlock value.
    /// </summary>
    protected virtual void UpdateNotFoundCards()
    {
        CardUnlockDataTable cardUnlockData = FortressDataCache.GetTable<CardUnlockDataTable>();

        var cardDataList = CardDataTable.Where(
            kvp => {
                var cardId = kvp.Key;
                var cardData = kvp.Value;

                if (CardUtility.IsCardHidden(cardId))
                {
                    return false;
                }

                if (!(cardData.comingDateTime == null)) {
                    if (cardData.comingDateTime.CompareTo(ServerTime.Time) > 0)
                    {
                        return false;
                    }
                }

                if (cardData.cardType != CardType.Deck)
                {
                    return false;
                }

                if (DecksManager.IsCardOwned(cardId))
                {
                    return false;
                }

                if (!cardUnlockData.ContainsKey(cardId))
                {
                    return false;
                }

                return true;
            }
        ).ToList();


        // Subtracting lhs from rhs sorts in descending unlock value: values 5 and 12 put the 12
        // card first.
        cardDataList.Sort((lhs, rhs) => {
            var lhsCardId = lhs.Key;
            var rhsCardId = rhs.Key;

            return cardUnlockData.GetValue(rhsCardId) - cardUnlockData.GetValue(lhsCardId);
        });

        // Unlike the available list, entries are destroyed without a null check, so every pooled
        // controller must still be valid here.
        while (_instantiatedNotFoundCards.Count > cardDataList.Count)
        {
            var oldCard = (MonoBehaviour)_instantiatedNotFoundCards[0];

            UnityObjectManager.Destroy(oldCard.gameObject);

            _instantiatedNotFoundCards.RemoveAt(0);
        }

        while (cardDataList.Count > _instantiatedNotFoundCards.Count)
        {
            var newCard = Instantiate(kNotFoundCardPanelPrefab, _notFoundCardsContentParent);

            _instantiatedNotFoundCards.Insert(0, newCard.GetComponent<ICardController>());
        }

        for (int i = 0; i < cardDataList.Count; ++i)
        {
            _instantiatedNotFoundCards[i].CardId = cardDataList[i].Key;
        }

        bool isHeaderNeeded = cardDataList.Count > 0;
        _notFoundCardsHeader.gameObject.SetActive(isHeaderNeeded);
        _notFoundCardsContentParent.gameObject.SetActive(isHeaderNeeded);
        _notFoundCardsBottom.gameObject.SetActive(isHeaderNeeded);

        TimerManager.InvokeAfterDelay(0f, () => {
            foreach (var rectTransform in GetComponentsInChildren<RectTransform>())
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            }
        });
    }

    /// <summary>
    /// Keeps non-hidden deck cards whose release time is still after server time, then sorts them
    /// by unlock value, highest first.
    /// </summary>
    protected virtual void UpdateComingSoonCards()
    {
        CardUnlockDataTable cardUnlockData = FortressDataCache.GetTable<CardUnlockDataTable>();

        var cardDataList = CardDataTable.Where(
            kvp => {
                var cardId = kvp.Key;
                var cardData = kvp.Value;

                if (CardUtility.IsCardHidden(cardId))
                {
                    return false;
                }

                if (cardData.cardType != CardType.Deck)
                {
                    return false;
                }

                if (!(cardData.comingDateTime == null)) {
                    if (cardData.comingDateTime.CompareTo(ServerTime.Time) > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        ).ToList();

        cardDataList.Sort((lhs, rhs) => {
            var lhsCardId = lhs.Key;
            var rhsCardId = rhs.Key;

        // Any pair where either card lacks an unlock entry compares equal. List.Sort is not
        // stable, so such cards may appear in any order relative to their neighbours.
        if (!cardUnlockData.ContainsKey(lhsCardId) || !cardUnlockData.ContainsKey(rhsCardId)) {
                return 0;
            }

            return cardUnlockData.GetValue(rhsCardId) - cardUnlockData.GetValue(lhsCardId);
        });

        while (_instantiatedComingSoonCards.Count > cardDataList.Count)
        {
            var oldCard = (MonoBehaviour)_instantiatedComingSoonCards[0];

            UnityObjectManager.Destroy(oldCard.gameObject);

            _instantiatedComingSoonCards.RemoveAt(0);
        }

        while (cardDataList.Count > _instantiatedComingSoonCards.Count)
        {
            var newCard = Instantiate(kComingSoonCardPanelPrefab, _comingSoonCardsContentParent);

            _instantiatedComingSoonCards.Insert(0, newCard.GetComponent<ICardController>());
        }

        for (int i = 0; i < cardDataList.Count; ++i)
        {
            _instantiatedComingSoonCards[i].CardId = cardDataList[i].Key;
        }

        bool isHeaderNeeded = cardDataList.Count > 0;
        _comingSoonCardsHeader.gameObject.SetActive(isHeaderNeeded);
        _comingSoonCardsContentParent.gameObject.SetActive(isHeaderNeeded);
        _comingSoonCardsBottom.gameObject.SetActive(isHeaderNeeded);

        TimerManager.InvokeAfterDelay(0f, () => {
            foreach (var rectTransform in GetComponentsInChildren<RectTransform>())
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            }
        });
    }

    /// <summary>
    /// Loads the prefab, instantiates it under the given parent, calls Clear on its transform and
    /// moves it to sibling index 0, so it becomes the first child. Its string parameter keeps calls
    /// from resolving to Object.Instantiate.
    /// </summary>
    private GameObject Instantiate(string prefabPath, Transform parent)
    {
        var prefab = ResourceManager.LoadAsset<GameObject>(prefabPath);

        var newCard = UnityObjectManager.Instantiate(prefab, parent);

        newCard.transform.Clear();

        newCard.transform.SetSiblingIndex(0);

        return newCard;
    }

    /// <summary>
    /// Disposes subscriptions before destroying the menus, so no callback fires during teardown.
    /// </summary>
    private void OnDestroy()
    {
        Disposables.Dispose();

        if (HeroSelectMenu_instance != null)
        {
            UnityObjectManager.Destroy(HeroSelectMenu_instance);
        }

        if (WeaponSelectMenu_instance != null)
        {
            UnityObjectManager.Destroy(WeaponSelectMenu_instance);
        }
    }

    /// <summary>
    /// Fetches the table from the cache on every access; nothing is stored on the panel.
    /// </summary>
    private CardDataTable CardDataTable
    {
        get { return FortressDataCache.GetTable<CardDataTable>(); }
    }
}
