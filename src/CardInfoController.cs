/*
 * Shows one card's details in a menu panel and turns the panel's "cancel", "use" and "upgrade"
 * messages into actions. The menu stack hands in a card id through MenuParams. The setter stores
 * it, renders the panel once through UpdateCard, and renders it again each time the decks manager
 * reports a change to that card. OnInject, which Zenject calls after injection, plays an opening
 * scale ease and subscribes to the three messages from the ObservableListener. Every subscription
 * goes into one CompositeDisposable that OnDestroy disposes, and card, rarity and ability data are
 * read again from the fortress data cache on each render.
 */
using System;
using TransformMessaging;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The "cancel", "use" and "upgrade" messages handled in OnInject come from this component, so
/// Unity is made to add it alongside this one.
/// </summary>
[RequireComponent(typeof(ObservableListener))]
public class CardInfoController : MonoBehaviour, IMenuControllerParameters
{
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _levelText;

    [Header("Icon")]
    [SerializeField] private Image _cardIcon;
    [SerializeField] private Image _countImage;
    [SerializeField] private TextMeshProUGUI _countText;
    [SerializeField] private TextMeshProUGUI _energyCostText;
    [SerializeField] private GameObject _energyCostObject;
    [SerializeField] private Image _completeBox;
    [SerializeField] private TMPro.TextMeshProUGUI _xpRewardText;
    [SerializeField] private GameObject _xpRewardObject;
    [SerializeField] private Image _upgradeArrow;

    [Header("Description")]
    [SerializeField] private GameObject _rarityContainer;
    [SerializeField] private TextMeshProUGUI _typeText;
    [SerializeField] private TextMeshProUGUI _rarityText;
    [SerializeField] private TextMeshProUGUI _flavorText;

    [Header("Stat Panel")]
    [SerializeField] private DisplayStatsPanel _displayStatsPanel;

    [Header("Buttons")]
    [SerializeField] private Button _useButton;
    [SerializeField] private GameObject _upgradeButton;
    [SerializeField] private TextMeshProUGUI _upgradeText;

    [Header("Button Substitute")]
    [SerializeField] private TextMeshProUGUI _substituteText;

    [Header("Audio")]
    [SerializeField] private ResourceLink _upgradeAudioBlock;

    [Header("Main Panel")]
    [SerializeField] private RectTransform _contents;

    [Header("Source Images")]
    [SerializeField] private Sprite _wldSourceImage;
    [SerializeField] private Sprite _spdSourceImage;
    [SerializeField] private Sprite _dedSourceImage;

    [Header("To Hide On Complete")]
    [SerializeField] private GameObject[] _objectsToHideOnComplete;
    
    /// <summary>
    /// For deck cards, "use" swaps this panel for this menu and passes the card id as its
    /// parameter.
    /// </summary>
    const string kUseCardPrefab = "Menus/UseCardMenu";

    [Inject] IAudioManager AudioManager;
    [Inject] DecksManagersFactory DecksManagersFactory;
    [Inject] ICardUtility CardUtility;
    [Inject] IFortressDataCache FortressDataCache;
    [Inject] ILocalizationManager LocalizationManager;
    [Inject] IMenuStack MenuStack;
    [Inject(Id = "PopupStack")] IMenuStack PopupStack;
    [Inject] IResourceManager ResourceManager;
    
    /// <summary>
    /// Set only by the MenuParams setter; all other code reads it through CardId.
    /// </summary>
    string _cardId;
    const int kRenderTextureSize = 512;

    /// <summary>
    /// Collects the easing, message and card-change subscriptions so they all end together in
    /// OnDestroy.
    /// </summary>
    UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable();

    public object MenuParams
    {
        get { return _cardId; }

        set
        {
            // Uses an injected factory, so MenuParams must be assigned only after Zenject has
            // injected this component.
            var decksManager = DecksManagersFactory.Create();
            _cardId = (string)value;
        
            // Ownership is read once here, and the change subscription below renders with this
            // same captured value.
            var isOwned = true;
            if (!decksManager.IsCardOwned(_cardId))
            {
                isOwned = false;   
            }
            UpdateCard(isOwned);
            
            // Every assignment adds another subscription, and earlier ones stay active until the
            // component is destroyed.
            decksManager.ObserveCardChanged(_cardId)
            .Subscribe(_ =>
            {
                UpdateCard(isOwned);
            })
            .AddTo(_disposables);
        }
    }

    public string CardId
    {
        get { return _cardId; }
    }

    [Inject]
    void OnInject()
    {
        var observableListener = this.RequireComponent<ObservableListener>();
        
        if (_contents.IsAlive())
        {
            // Starts the panel at 90% scale and eases it to 100% with a back-out curve that
            // slightly overshoots before settling.
            _contents.SetLocalScale(0.9f);
            Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f)
                .Subscribe(f =>
                {
                    // The ease can outlive the panel's contents, so each frame checks again before
                    // scaling.
                    if (_contents.IsAlive())
                    {
                        _contents.SetLocalScale(f);
                    }
                })
                .AddTo(_disposables);
        }

        observableListener
        .ObserveMessage("cancel")
        .Subscribe(_ =>
        {
            Exit();
        })
        .AddTo(_disposables);

        observableListener
        .ObserveMessage("use")
        .Subscribe(_ =>
        {
            var decksManager = DecksManagersFactory.Create();
            // Using a deck card that is already equipped only closes the panel.
            if (decksManager.IsDeckCardEquipped(CardId))
            {
                Exit();
            }
            else
            {
                // Hero and weapon cards are applied at once and the whole menu stack is cleared.
                // Deck cards open the use-card menu in this menu's place, and any other type
                // throws.
                if (CardData.cardType == CardType.Hero)
                {
                    decksManager.SetSelectedHero(CardId, false);
                    MenuStack.Clear();
                }
                else if (CardData.cardType == CardType.Deck)
                {
                    MenuStack.ReplaceMenu(kUseCardPrefab, CardId);

                }
                else if (CardData.cardType == CardType.Weapon)
                {
                    decksManager.SetWeaponCardId(CardId);
                    MenuStack.Clear();
                }
                else
                {
                    throw new NotSupportedException("CardData.cardType " + CardData.cardType + " invalid");      
                }
            }
        })
        .AddTo(_disposables);

        observableListener
        .ObserveMessage("upgrade")
        .Subscribe(_ =>
        {
            UpgradeCard();
        })
        .AddTo(_disposables);
    }

    /// <summary>
    /// Plays the opening ease in reverse, from 1.0 down to 0.9, and pops the menu once the value
    /// reaches 0.9. With no contents it pops at once.
    /// </summary>
    void Exit()
    {
        if (_contents.IsAlive())
        {
            Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f)
                .Subscribe(f =>
                {
                    if (_contents.IsAlive())
                    {
                        _contents.SetLocalScale(f);
                    }

                    if (f <= 0.9f)
                    {
                        MenuStack.PopMenu(false);
                    }
                })
                .AddTo(_disposables);
        }
        else
        {
            MenuStack.PopMenu(false);
        }
    }

    void OnDestroy()
    {
        // Stops all subscriptions, so no callbacks reach this component after it is destroyed.
        _disposables.Dispose();
    }

    /// <summary>
    /// Does not call UpdateCard itself. Any refresh comes from the card-change subscription set up
    /// in MenuParams.
    /// </summary>
    void UpgradeCard()
    {
        var decksManager = DecksManagersFactory.Create();
        if (_upgradeAudioBlock.IsAlive())
        {
            AudioManager.PlaySFX(_upgradeAudioBlock.Path, null, 1f);
        }
        decksManager.UpgradeCard(CardId);
    }

    /// <summary>
    /// When not owned, the use button is hidden and "locked" text takes its place. Levels fall back
    /// to 0 and the level label shows "1".
    /// </summary>
    void UpdateCard(bool owned = true)
    {
        if (!owned)
        {
            _useButton.gameObject.SetActive(false);
            _substituteText.gameObject.SetActive(true);
            _substituteText.text = LocalizationManager.Localize("cardPanel_locked");
        }

        var decksManager = DecksManagersFactory.Create();
        // Zero-indexed levels select entries in the card's stat id array and in the rarity level
        // data further down.
        var ownedLevelZeroIndexed = owned ? CardUtility.GetLevel(CardId) : 0;
        var loyalLevelZeroIndexed = owned ? CardUtility.GetLoyaltyLevel(CardId) : 0;
        var isLoyal = CardUtility.HasLoyaltyBonus(CardId);
        // Only deck cards count as equipped, so heroes and weapons always get false here.
        var isEquipped = CardData.cardType == CardType.Deck && 
        	decksManager.IsDeckCardEquipped(CardId);

		var cardDataTable = FortressDataCache.GetTable<CardDataTable>();
		CardData cardData = cardDataTable.GetValue(CardId);
        
        var rarityDataTable = FortressDataCache.GetTable<RarityDataTable>();
        RarityData rarityData = rarityDataTable.GetValue(cardData.cardRarity);
      
        if (_contents.IsAlive())
        {
            // The faction string picks the background sprite. A faction containing "wld" wins
            // first, then "spd", and any other faction gets the third sprite.
            if (cardData.faction.Contains("wld"))
            {
                Image i = _contents.transform.GetComponent<Image>();
                if (i != null)
                    i.sprite = _wldSourceImage;
            }else if (cardData.faction.Contains("spd"))
            {
                Image i = _contents.transform.GetComponent<Image>();
                if (i != null)
                    i.sprite = _spdSourceImage;
            }else
            {
                Image i = _contents.transform.GetComponent<Image>();
                if (i != null)
                    i.sprite = _dedSourceImage;
            }
        }
        
        var level = owned ? CardUtility.GetLevelString(CardId) : "1";
        string locTitle = LocalizationManager.Localize(CardData.locTitle);
        if (_titleText.IsAlive())
        {
        	_titleText.text = LocalizationManager.Localize("cardinfopanel_title", level, locTitle);
        }

        if (_levelText.IsAlive())
        {
        	_levelText.text = LocalizationManager.Localize("cardpanel_level", level);
        }

        if (_typeText.IsAlive())
        {
        	_typeText.text = LocalizationManager.Localize(cardData.cardDisplayTypeLocKey);
		}

        // The rarity block is hidden when the rarity text is empty.
        bool hasRarity = !string.IsNullOrEmpty(rarityData.rarityText);
        if (_rarityContainer.IsAlive())
        {
        	_rarityContainer.SetActive(hasRarity);
	        if (hasRarity && _rarityText != null && !string.IsNullOrEmpty(rarityData.rarityText))
        	{
    	        _rarityText.text = LocalizationManager.Localize(rarityData.rarityText);
				Color color;
	            // The color is applied only if textColor parses as an HTML color string. Otherwise
	            // the text keeps its current color.
	            if (ColorUtility.TryParseHtmlString(rarityData.textColor, out color))
    	        {
        	        _rarityText.color = color;
        	    }
        	}
        }
        
        if (_flavorText.IsAlive())
        {
        	_flavorText.text = LocalizationManager.Localize(cardData.flavorText);
        }

		if (_cardIcon.IsAlive())
        {
            var cardIconPath = cardData.cardIconPath;
            // A non-empty chest-only icon path replaces the normal icon path.
            if (!string.IsNullOrEmpty(cardData.cardIconPathChestOnly))
            {
                cardIconPath = cardData.cardIconPathChestOnly;
            }
        	_cardIcon.sprite = ResourceManager.LoadAsset<Sprite>(cardIconPath);
    	}

        if (cardData.cardType != CardType.Hero)
        {
            // Owned cards show the ability of their owned level. Unowned cards show the ability of
            // the zero-level card.
            var abilityData = owned ?
            	FortressDataCache.GetTable<AbilityDataTable>().GetValue(decksManager.GetOwnedCardAbilityId(CardId)) :
                FortressDataCache.GetTable<AbilityDataTable>().GetValue(decksManager.GetZeroLevelAbilityId(CardId));

			int energyCost = abilityData.energyCost;
            
            if (_energyCostText.IsAlive())
            {
            	_energyCostText.text = energyCost.ToString();
            }

            if (_energyCostObject.IsAlive())
            {                
            	// The energy badge is hidden for abilities that cost 0.
            	_energyCostObject.SetActive(energyCost != 0);
            }
        }
        else if (_energyCostObject.IsAlive())
        {
        	_energyCostObject.SetActive(false);
        }

		int CardOwnedNumInInventory = decksManager.GetOwnedCardCount(CardId);

		if (_countText.IsAlive())
		{
			string upgradeText = CardUtility.CardCountToUpgradeText(CardId, ownedLevelZeroIndexed);
			_countText.text = CardUtility.FormatCountText(CardOwnedNumInInventory, upgradeText);
		}

		if (_countImage.IsAlive())
		{
			// Unowned cards always show an empty progress fill.
			_countImage.fillAmount = owned ? CardUtility.GetCountRatio(CardId) : 0;
		}

        if (_completeBox != null)
        {
            // A complete card shows the box, sets its first child's text, and hides the listed
            // sections. The else branch does not show those sections again.
            if (owned && decksManager.IsCardComplete(CardId))
            {
                _completeBox.gameObject.SetActive(true);
                _completeBox.transform.GetChild(0).GetComponent<TextMeshProUGUI>()
                    .SetText(LocalizationManager.Localize("cardPanel_complete"));

                foreach (var section in _objectsToHideOnComplete)
                {
                    if (section != null)
                    {
                        section.SetActive(false);
                    }
                }
            }
            else
            {
                _completeBox.gameObject.SetActive(false);
            }
        }

        // Unowned cards can never be upgraded from this panel.
        var canUpgrade = owned ? decksManager.CanUpgradeCard(CardId) : false;
        if (owned && isEquipped)
        {
            _useButton.gameObject.SetActive(false);
        }

        // The "equipped" text replaces the use button only when the card is equipped and cannot be
        // upgraded.
        if (!canUpgrade && isEquipped)
        {
            _substituteText.gameObject.SetActive(true);
            _substituteText.text = LocalizationManager.Localize("cardPanel_equipped");
        }

        if (_displayStatsPanel.IsAlive())
        {
            // Stats are filled in once the panel reports it is ready, using values captured at
            // render time.
            _displayStatsPanel.WhenReady()
            .Subscribe(_ =>
            {
                // A card with the loyalty bonus uses its loyalty level instead of its owned level.
                // For example, with index 2 and an upgrade available, entries 2 and 3 of
                // displayStatValueId are compared, so the array needs an entry beyond the current
                // index.
                var levelZeroIndex = isLoyal ? loyalLevelZeroIndexed : ownedLevelZeroIndexed;
                var levelStatValueId = cardData.displayStatValueId[levelZeroIndex];
                if (canUpgrade)
                {
                	var upgradeStatValueId = cardData.displayStatValueId[levelZeroIndex + 1];
                    _displayStatsPanel.ShowLevelUpStats(levelStatValueId, upgradeStatValueId, isEquipped, isLoyal);
                }
                else
                {
                    _displayStatsPanel.ShowStats(levelStatValueId, isEquipped, isLoyal);
                }
            })
            .AddTo(_disposables);
        }

	    if (_upgradeButton.IsAlive())
    	{
        	_upgradeButton.SetActive(canUpgrade);
        }

        if (_upgradeArrow.IsAlive())
        {
            _upgradeArrow.gameObject.SetActive(canUpgrade);
        }

		if (canUpgrade && _upgradeText.IsAlive())
		{
			// The owned level is what gets passed to CostToUpgrade as the next level.
			int nextCardLevel = decksManager.GetOwnedCardLevel(CardId);
			int cost = CardUtility.CostToUpgrade(CardId, nextCardLevel).Value;
			_upgradeText.text = CardUtility.GetGoldCostString(cost);
		}

	    if(canUpgrade)
	    { 
		    _xpRewardObject.SetActive(true);
		    var levelsArray = rarityData.levelData;
		    // The XP reward comes from the rarity's level data at the current zero-indexed level.
		    // For example, index 1 reads levelData[1].playerXPReward.
		    var xpAmount = levelsArray[ownedLevelZeroIndexed].playerXPReward;
		    _xpRewardText.SetText(xpAmount.ToString());
	    }
	    else
	    {
		    _xpRewardObject.SetActive(false);
	    }
    }

    /// <summary>
    /// Looks up the card in the data table again on every access, using the current CardId.
    /// </summary>
    CardData CardData
    {
        get
        {
        	var cardDataTable = FortressDataCache.GetTable<CardDataTable>();
			return cardDataTable.GetValue(CardId);	
        }
    }
}
