/*
 * Draws a card panel from the cached data tables and the player's deck state. Assigning CardId
 * redraws the whole panel and resubscribes to the decks manager, so later changes to that card
 * redraw it again. Assigning CardCount switches the panel to a reward layout: the stat widgets are
 * hidden, a "+N" count is shown and the faction's reward background is used. Messages from the
 * required ObservableListener open an info menu chosen by card type, or forward "use_card".
 * Listener subscriptions and material instances go into one composite disposable, and the per-card
 * subscription is held separately; OnDestroy releases both.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TransformMessaging;
using Zenject;
using UniRx;

[RequireComponent(typeof(ObservableListener))]
public class CardController : MonoBehaviour, ICardController
{
    #region Inspector
    [SerializeField] GameObject _energyCostObject = null;
    [SerializeField] Image _cardIcon = null;
    [SerializeField] Image _rarityIcon = null;
    [SerializeField] Image _levelIcon = null;
    [SerializeField] Image _countImage = null;
    [SerializeField] TextMeshProUGUI _nameText = null;
    [SerializeField] TextMeshProUGUI _countText = null;
    [SerializeField] TextMeshProUGUI _levelText = null;
    [SerializeField] TextMeshProUGUI _levelLoyaltyText = null;
    [SerializeField] Image _cardBackground = null;
    [SerializeField] Image _cardLevelBackground = null;
    [SerializeField] Image _fillArea = null;
    [SerializeField] Image _upgradeArrow = null;
    [Header("Card Count")]
    [SerializeField] TextMeshProUGUI _cardCountText = null;
    [SerializeField] Image _completeBox = null;
    [Header("Tooltip")]
    [SerializeField] GameObject _tooltipUpgrade = null;
    [SerializeField] TextMeshProUGUI _tooltipUpgradeText = null;
    [SerializeField] GameObject _tooltipInfo = null;
    [SerializeField] public GameObject _tooltipUse = null;
    [Header("Materials")]
    [SerializeField] Material _pulse = null;
    [SerializeField] Material _grayScale = null;
    [Header("Colors")]
    [SerializeField] Color _spdColor;
    [SerializeField] Color _dedColor;
    [SerializeField] Color _wldColor;
    [Header("Audio")]
    [SerializeField] ResourceLink _showTooltipAudioBlock = null;

    [Header("Source Images")]
    [SerializeField] Sprite _wldSourceImage = null;
    [SerializeField] Sprite _spdSourceImage = null;
    [SerializeField] Sprite _dedSourceImage = null;
    #endregion

    #region Prefabs
    const string kCardInfoPrefab = "Menus/CardInfoMenu";
    const string kHeroInfoPrefab = "Menus/HeroInfoMenu";
    const string kWeaponInfoPrefab = "Menus/WeaponInfoMenu";
    #endregion

    #region Privates
    /// <summary>
    /// Subscription to change events for the current CardId only. It is kept apart from
    /// _disposables so it can be replaced on every CardId change without dropping the listener
    /// subscriptions.
    /// </summary>
    IDisposable _cardChangedDisposable;
    bool _cardIconOverride = false;
    string _cardId = null;
    /// <summary>
    /// Null means no reward count has been set, and UpdateCardCount then shows the normal layout.
    /// The public setter only ever stores a value, so once assigned it does not return to null
    /// through the property.
    /// </summary>
    int? _cardCount = null;
    #endregion

    #region Injects
    [Inject] IAudioManager AudioManager = null;
    [Inject] ICardUtility CardUtility = null;
    [Inject] IFortressDataCache FortressDataCache = null;
    [Inject] ILocalizationManager LocalizationManager = null;
    [Inject] IMenuStack MenuStack = null;
    [Inject] IResourceManager ResourceManager = null;
    [Inject] IUpdateManager UpdateManager = null;
    [Inject] IDecksManagerExchanger DecksManagerExchanger = null;

    /// <summary>
    /// Not injected directly: OnInject creates it from the factory, and every ownership, level and
    /// card-changed query in this class goes through that instance.
    /// </summary>
    IDecksManager DecksManager;
    #endregion

    #region Inputs
    /// <summary>
    /// When true, UpdateCard returns before touching any widget. Only the hidden-card check, which
    /// runs first, still happens.
    /// </summary>
    public bool UpdateDisabled { get; set; } = false;

    // If true, card is never seen to be 'hidden', even when it is.
    public bool CardIconOverride { private get { return _cardIconOverride; } set { _cardIconOverride = value; } }
    /// <summary>
    /// The setter redraws first and then moves the change subscription to the new id. Reassigning
    /// the same id still redraws and resubscribes.
    /// </summary>
    public string CardId
    {
        get
        {
            return _cardId;
        }
        set
        {
            _cardId = value;
            UpdateCard();
            UpdateCardChangedDisposable();
        }
    }
    /// <summary>
    /// The getter reports -1 while no count has been set.
    /// </summary>
    public int CardCount
    {
        private get
        {
            return _cardCount ?? -1;
        }
        set
        {
            _cardCount = value;
            UpdateCardCount();
        }
    }
    #endregion

    private CompositeDisposable _disposables = new CompositeDisposable();

    #region Inject and destroy.
    [Zenject.Inject]
    void OnInject(DecksManagersFactory decksManagersFactory)
    {
        UpdateDisabled = false;

        // Must happen before the UpdateCardChangedDisposable call at the end of this method, which
        // subscribes through this manager.
        DecksManager = decksManagersFactory.Create();

        var listener = this.RequireComponent<ObservableListener>();
        listener.ObserveMessage("select_card")
            .Subscribe(_ =>
            {
                // Picks the menu by card type: hero and weapon cards get their own info menus, and
                // every other type gets the generic card menu. The current CardId is passed to
                // whichever menu is pushed.
                var cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(CardId);
                if (cardData.cardType == CardType.Hero)
                    MenuStack.PushMenu(kHeroInfoPrefab, CardId);
                else if (cardData.cardType == CardType.Weapon)
                    MenuStack.PushMenu(kWeaponInfoPrefab, CardId);
                else
                    MenuStack.PushMenu(kCardInfoPrefab, CardId);
            })
            .AddTo(_disposables);
        // "use_card" is not handled here. It is passed on through the listener, and the forwarding
        // ends when _disposables is disposed.
        listener.ForwardMessage("use_card").AddTo(_disposables);

        // Tooltip sound is wired only when an audio link is assigned and a Tooltip exists among
        // the children. The true argument means inactive children are searched too.
        if (_showTooltipAudioBlock.IsAlive() == true)
        {
            var tooltip = GetComponentInChildren<Tooltip>(true);
            if (tooltip.IsAlive() == true)
            {
                tooltip
                    .ObserveShow()
                    .Subscribe(_ => AudioManager.PlaySFX(_showTooltipAudioBlock.Path, volumeMultiplier: 1.0f));
            }
        }

        // Subscribes for a CardId that is already set. With no id yet, nothing is subscribed until
        // the CardId setter runs.
        UpdateCardChangedDisposable();
        _cardIconOverride = false;
    }

    /// <summary>
    /// Disposes the previous card's subscription before subscribing for the current id, so a reused
    /// panel reacts only to its current card. A null or empty id leaves it unsubscribed.
    /// </summary>
    void UpdateCardChangedDisposable()
    {
        if (_cardChangedDisposable != null)
        {
            _cardChangedDisposable.Dispose();
        }

        _cardChangedDisposable = null;

        if (string.IsNullOrEmpty(CardId) == false)
        {
            _cardChangedDisposable = DecksManager
                .ObserveCardChanged(CardId)
                .Subscribe(_ => UpdateCard());
        }
    }

    void OnDestroy()
    {
        if (_cardChangedDisposable != null)
        {
            _cardChangedDisposable.Dispose();
        }

        // Disposing the shared set also runs the callbacks registered in UpdateCard, which destroy
        // the pulse material instances.
        _disposables.Dispose();
    }
    #endregion
    
    /// <summary>
    /// Hidden cards are never drawn. The hidden check comes before the UpdateDisabled check, so the
    /// error is logged only when the current decks manager is the Leagues type, whether or not
    /// updating is disabled.
    /// </summary>
    void UpdateCard()
    {
        // Check if this card id is hidden.
        if (CardUtility.IsCardHidden(CardId))
        {
            if (DecksManagerExchanger.CurrentManagerType == Zenject.Identifier.DecksManagersType.Leagues)
            {
                Debug.LogError($"Card with id = {CardId} is HIDDEN! Please, check field faction in description of card in cardData table.");
            }
            return;
        }

        // Check if we've disabled updating.
        if (UpdateDisabled)
            return;

        // Cache data.
        bool isOwned = DecksManager.IsCardOwned(CardId);
        // The rarity lookup depends on the card row, so CardId must exist in the card table.
        var cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(CardId);
        var cardRarityData = FortressDataCache.GetTable<RarityDataTable>().GetValue(cardData.cardRarity);

        // Rarity icon
        if (_rarityIcon != null)
        {
            string rarityPath = cardRarityData.iconPath;
            // An empty rarity icon path hides the icon instead of loading a sprite.
            if (string.IsNullOrEmpty(rarityPath) == true)
            {
                _rarityIcon.gameObject.SetActive(false);
            }
            else
            {
                _rarityIcon.gameObject.SetActive(true);
                _rarityIcon.sprite = ResourceManager.LoadAsset<Sprite>(rarityPath);
            }
        }

        //Card lvl
        string levelText = CardUtility.GetLevelString(CardId);
        if (_levelLoyaltyText != null)
        {
            if (CardUtility.HasLoyaltyBonus(CardId))
            {
                _levelLoyaltyText.text = "+";
            }
            else
            {
                _levelLoyaltyText.text = string.Empty;
            }
        }
        if (_levelText != null)
        {
            _levelText.color = Color.white;
            _levelText.text = LocalizationManager.Localize( "cardpanel_level", levelText);
        }

        // Card count
        if (_countText != null)
        {
            // Unowned cards show count 0 with the upgrade text for level 0. For example, an owned
            // card with 3 copies shows "3/" followed by the utility's text for its owned level.
            int count = 0;
            int owned_level = 0;
            if (isOwned == true)
            {
                count = DecksManager.GetOwnedCardCount(CardId);
                owned_level = DecksManager.GetOwnedCardLevel(CardId);
            }
            string upgradeText = CardUtility.CardCountToUpgradeText(CardId, owned_level);
            _countText.text = string.Format("{0}/{1}", count, upgradeText);
        }

        // Count progress.
        if (_countImage != null)
        {
            if (isOwned == true)
                _countImage.fillAmount = CardUtility.GetCountRatio(CardId);
            else
                _countImage.fillAmount = 0.0f;
        }

        // Card complete display
        if (_completeBox != null)
        {
            // A complete owned card shows the localized complete label and hides the level, rarity
            // and count widgets. The else branch shows those widgets again.
            if (isOwned && DecksManager.IsCardComplete(CardId))
            {
                _completeBox.gameObject.SetActive(true);
                // Expects the complete box's first child to carry a TextMeshProUGUI.
                _completeBox.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(LocalizationManager.Localize("cardPanel_complete"));
                SafeSetActive(_levelLoyaltyText, false);
                SafeSetActive(_rarityIcon, false);
                SafeSetActive(_levelIcon, false);
                SafeSetActive(_levelText, false);
                SafeSetActive(_cardLevelBackground, false);
                SafeSetActive(_countText, false);
            }
            else
            {
                _completeBox.gameObject.SetActive(false);                
                SafeSetActive(_rarityIcon, true);
                SafeSetActive(_levelIcon, true);
                SafeSetActive(_levelText, true);
                SafeSetActive(_cardLevelBackground, true);
                SafeSetActive(_countText, true);
            }
        }
        // Energy cost
        if (_energyCostObject.IsAlive() == true)
        {
            // Heroes never show an energy cost. Owned non-hero cards show the energy cost of their
            // owned ability, and unowned cards hide the cost.
            if (cardData.cardType == CardType.Hero)
            {
                SafeSetActive(_energyCostObject, false);
            }
            else if (isOwned == true)
            {
                var abilityData = FortressDataCache.GetTable<AbilityDataTable>().GetValue(DecksManager.GetOwnedCardAbilityId(CardId));
                SafeSetActive(_energyCostObject, true);
                var energyCostText = _energyCostObject.GetComponentInChildren<TextMeshProUGUI>();
                if (energyCostText.IsAlive() == true)
                {
                    energyCostText.text = abilityData.energyCost.ToString();
                }
            }
            else
            {
                SafeSetActive(_energyCostObject, false);
            }
        }

        // Title
        if ((_nameText != null) && (cardData.cardType == CardType.Hero))
        {
            string cardTitle = LocalizationManager.Localize(cardData.locTitle);
            _nameText.text = cardTitle;
        }

        // Card icon
        // Figure out the sprite path to load, whether to use a default when locked, and whether to use progression or chest only.
        if (_cardIcon != null)
        {
            string spritePath = cardData.cardIconPath;
            // The chest-only icon is used only when the override is on and that path is non-empty.
            // Otherwise the regular icon path is loaded.
            if (CardIconOverride == true && string.IsNullOrEmpty(cardData.cardIconPathChestOnly) == false)
            {
                spritePath = cardData.cardIconPathChestOnly;
            }

            _cardIcon.sprite = ResourceManager.LoadAsset<Sprite>(spritePath);
            if (_cardBackground.IsAlive() == true)
            {
                // The pulse effect applies only to deck-type cards that have a loyalty bonus, and
                // only when a pulse material is assigned. Every redraw that takes this branch
                // creates a new instance and registers its destruction in _disposables, so
                // instances are freed at OnDestroy rather than when replaced.
                if (cardData.cardType == CardType.Deck && this._pulse.IsAlive() == true && CardUtility.HasLoyaltyBonus(CardId) == true)
                {
                    // since we cannot use a shared material for the render target,
                    // we have to create an instance and manage its lifetime.
                    Material flashEffect = new Material(_pulse);
                    _cardBackground.material = flashEffect;
                    _disposables.Add(UniRx.Disposable.Create(() =>
                    {
                        DestroyImmediate(flashEffect);
                    }));

                    // Factions are matched exactly. Any faction other than these three keeps the
                    // pulse colour of the copied material.
                    if (cardData.faction == "spd") _cardBackground.material.SetColor("_PulseColor", this._spdColor);
                    if (cardData.faction == "ded") _cardBackground.material.SetColor("_PulseColor", this._dedColor);
                    if (cardData.faction == "wld") _cardBackground.material.SetColor("_PulseColor", this._wldColor);
                }
                else
                {
                    _cardBackground.material = null;
                }

                if (cardData.cardType == CardType.Hero)
                {
                    // Matches by substring, checking "wld" before "spd". Any other hero faction
                    // falls through to the ded image.
                    if (cardData.faction.Contains("wld")) _cardBackground.sprite = _wldSourceImage;
                    else if (cardData.faction.Contains("spd")) _cardBackground.sprite = _spdSourceImage;
                    else _cardBackground.sprite = _dedSourceImage;
                }
            }
        }
        // Card faction - if not a hero card
        if (cardData.cardType != CardType.Hero && _cardBackground != null && !cardData.faction.StartsWith("_"))
        {
            // Set the card background.
            var factionData = FortressDataCache.GetTable<FactionDataTable>().GetValue(cardData.faction);
            _cardBackground.sprite = ResourceManager.LoadAsset<Sprite>(factionData.cardBackPath);
        }

        // How can we upgrade this card?
        if (isOwned == true)
        {
            // Enable the display if we can upgrade.
            bool canUpgrade = DecksManager.CanUpgradeCard(CardId);
            if (_tooltipUpgrade != null)
            {
                _tooltipUpgrade.SetActive(canUpgrade);
                if (canUpgrade && _tooltipUpgradeText != null)
                {
                    int currentLevel = DecksManager.GetOwnedCardLevel(CardId);
                    // Calls .Value on the cost, which relies on CostToUpgrade returning a cost
                    // whenever CanUpgradeCard was true.
                    int requiredGoldAmount = CardUtility.CostToUpgrade(CardId, currentLevel).Value;
                    _tooltipUpgradeText.text = CardUtility.GetGoldCostString(requiredGoldAmount);
                    if (_upgradeArrow != null)
                        _upgradeArrow.gameObject.SetActive(true);
                }
                else if (_upgradeArrow != null)
                {
                    _upgradeArrow.gameObject.SetActive(false);
                }
            }

            // Enable info display if we cannot upgrade.
            if (_tooltipInfo != null)
            {
                // The info prompt is the exact inverse of the upgrade prompt, so an owned card
                // shows one of the two.
                _tooltipInfo.SetActive(!canUpgrade);
            }

            // Enable "use" prompt if the card is not equipped
            if (_tooltipUse != null)
            {
                // Heroes can always be equipped
                if (cardData.cardType == CardType.Hero)
                {
                    _tooltipUse.gameObject.SetActive(true);
                }
                else
                {
                    // Non-hero cards show the use prompt only while they are not already equipped
                    // in the deck.
                    _tooltipUse.gameObject.SetActive(!DecksManager.IsDeckCardEquipped(CardId));
                }
            }
        }
        else
        {
            // Disable all if we do not own the card.
            if (_tooltipUpgrade != null)
                _tooltipUpgrade.SetActive(false);

            // The upgrade arrow is hidden here even when the upgrade tooltip field is empty,
            // unlike the owned branch, which handles the arrow only inside the tooltip check.
            if (_upgradeArrow != null)
            {
                _upgradeArrow.gameObject.SetActive(false);
            }

            if (_tooltipInfo != null)
            {
                _tooltipInfo.SetActive(false);
            }

            if (_tooltipUse != null)
            {
                _tooltipUse.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Updates the card count reward.
    /// </summary>
    void UpdateCardCount()
    {
        // With no count, the normal widgets are switched back on and the reward background is left
        // untouched.
        bool hasCardCount = _cardCount.HasValue;
        if (hasCardCount == false)
        {
            SetCardCountActive(false);
            return;
        }

        SetCardCountActive(true);

        if (_cardCountText != null)
        {
            // A count of 5 shows "+5".
            _cardCountText.text = string.Format("+{0}", _cardCount);
        }

        // Set the card background.
        if (_cardBackground != null)
        {
            var cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(CardId);
            // Factions starting with "_" keep the current background; otherwise the faction table
            // supplies the sprite, which requires CardId to be set.
            if (!cardData.faction.StartsWith("_"))
            {
                var factionData = FortressDataCache.GetTable<FactionDataTable>().GetValue(cardData.faction);
                if (hasCardCount == true)
                {
                    _cardBackground.sprite = ResourceManager.LoadAsset<Sprite>(factionData.cardRewardBackPath);
                }
                else
                {
                    _cardBackground.sprite = ResourceManager.LoadAsset<Sprite>(factionData.cardBackPath);
                }
            }
        }
    }

    /// <summary>
    /// Reward mode (true) hides the level, count, cost and tooltip widgets and shows the reward
    /// count text. False reverses every one of these, including the tooltips.
    /// </summary>
    void SetCardCountActive(bool active)
    {
        SafeSetActive(_rarityIcon, !active);
        SafeSetActive(_levelText, !active);
        SafeSetActive(_levelLoyaltyText, !active);
        SafeSetActive(_countText, !active);
        SafeSetActive(_countImage, !active);
        SafeSetActive(_energyCostObject, !active);
        SafeSetActive(_tooltipUpgrade, !active);
        SafeSetActive(_tooltipInfo, !active);
        SafeSetActive(_tooltipUse, !active);
        SafeSetActive(_cardCountText, active);
    }

    public Image CardLevelBackground
    {
        get { return _cardLevelBackground; }
    }

    public Image LevelIcon
    {
        get { return _levelIcon; }
    }

    /// <summary>
    /// Checks the component with IsAlive before reading gameObject, then defers to the GameObject
    /// overload.
    /// </summary>
    static void SafeSetActive<T>(T c, bool active) where T : Component
    {
        if (c.IsAlive() == true)
        {
            SafeSetActive(c.gameObject, active);
        }
    }

    static void SafeSetActive(GameObject go, bool active)
    {
        if (go.IsAlive() == true)
        {
            // SetActive is called only when the state actually differs, so repeated redraws do not
            // re-toggle objects that are already in the requested state.
            if (go.activeSelf != active)
            {
                go.SetActive(active);
            }
        }
    }
}
