/*
 * Fills a detail panel for one card and handles its hero, deck or weapon actions. Setting
 * MenuParams stores the id, checks ownership once, fills every widget through UpdateCard, and
 * re-runs UpdateCard on each change notification for that card. OnInject plays the opening ease
 * and wires "cancel", "use" and "upgrade" messages to closing, type-specific use, or UpgradeCard.
 * All subscriptions share _disposables, which OnDestroy disposes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using Zenject;

[RequireComponent (typeof (TransformMessaging.ObservableListener) )]
public class WeaponInfoController : MonoBehaviour, IMenuControllerParameters
{
	[SerializeField]
	private TextMeshProUGUI _titleText = null;

	[SerializeField]
	private TextMeshProUGUI _levelText = null;
	
	[Header("Icon")]
	[SerializeField]
	private Image _cardIcon = null;
	
	[SerializeField]
	private Image _countImage = null;

	[SerializeField]
	private TextMeshProUGUI _countText = null;
	
	[SerializeField]
	private Image _completeBox = null;

	[SerializeField]
	private TextMeshProUGUI _xpRewardText = null;

	[SerializeField]
	private GameObject _xpRewardObject = null;

	[SerializeField]
	private Image _upgradeArrow = null;

	[Header ("Description")]
	[SerializeField]
	private TextMeshProUGUI _flavorText = null;

	[Header ("Stat Panel")]
	[SerializeField]
	private DisplayStatsPanel _displayStatsPanel = null;

	[Header ("Buttons")]
	[SerializeField]
	private Button _useButton = null;
	
	[SerializeField]
	private GameObject _upgradeButton = null;

	[SerializeField]
	private TextMeshProUGUI _upgradeText = null;

	[Header ("Button Substitute")]
	[SerializeField]
	private TextMeshProUGUI _substituteText = null;

	[Header ("Audio")]
	[SerializeField]
	private ResourceLink _upgradeAudioBlock;

	[Header ("Main Panel")]
	[SerializeField]
	private RectTransform _contents;

	[Header ("Source Images")]
	[SerializeField]
	private Sprite _wldSourceImage = null;
	
	[SerializeField]
	private Sprite _spdSourceImage = null;
	
	[SerializeField]
	private Sprite _dedSourceImage = null;
	
	[Header ("To Hide On Complete")]
	[SerializeField]
	private GameObject[] _objectsToHideOnComplete = null;

	/// <summary>
	/// Menu that replaces this one when a deck card is used; it receives the card id as its
	/// parameters.
	/// </summary>
	private const string kUseCardPrefab = "Menus/UseCardMenu";
	
	[Inject]
	private IAudioManager AudioManager = null
	;
	
	[Inject]
	private ICardUtility CardUtility = null;

	[Inject]
	private DecksManagersFactory DecksManagersFactory = null;

	[Inject]
	private IFortressDataCache FortressDataCache = null;

	[Inject]
	private ILocalizationManager LocalizationManager = null;

	[Inject]
	private IMenuStack MenuStack = null
	;

	[Inject]
	private IResourceManager ResourceManager = null;

	[Inject (Id = "PopupStack")]
	private IMenuStack PopupStack = null
	;

	private CompositeDisposable _disposables = new CompositeDisposable();
	
    private string _cardId;
	/// <summary>
	/// Each assignment adds another change subscription. The owned flag is captured at set time, so
	/// a card acquired later keeps the locked layout until MenuParams is set again.
	/// </summary>
	public object MenuParams
	{
		get { return (object)_cardId; }
		set
		{
			var decksManager = DecksManagersFactory.Create();

			_cardId = (string)value;
			bool owned = true;

			if (!decksManager.IsCardOwned(_cardId))
            {
				owned = false;
            }

			UpdateCard(owned);

			decksManager.ObserveCardChanged(_cardId).Subscribe(_ => {
				UpdateCard(owned);
			}).AddTo(_disposables);
		}
	}
    
    public string CardId
    {
        get { return _cardId; }
    }
    
    const int kRenderTextureSize = 512;
    
    [Inject]
    void OnInject()
    {
    	var listener = this.RequireComponent<TransformMessaging.ObservableListener>();

		if (_contents.IsAlive())
		{
			_contents.SetLocalScale(0.9f);
			Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f).
				Subscribe((float f) => {
					if (_contents.IsAlive())
					{
						_contents.SetLocalScale(f);
					}
				}).AddTo(_disposables);
		}
		
		// Shrinks _contents from 1.0 to 0.9 over 0.2 s and pops on reaching 0.9, or pops at once
		// when _contents is gone.
		listener.ObserveMessage("cancel").
			Subscribe(() =>
			{
				if (_contents.IsAlive())
				{
					Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).
						Subscribe((float f) => {
							if (_contents.IsAlive())
							{
								_contents.SetLocalScale(f);
							}
							if (f <= 0.9f)
							{
								MenuStack.PopMenu(false);
							}
						}).AddTo(_disposables);
				}
				else
				{
					MenuStack.PopMenu(false);
				}
			}).AddTo (_disposables);
		
		// Hero cards become the selected hero and close; deck cards swap this menu for the slot
		// picker; weapon cards are equipped and close; any other type throws
		// NotSupportedException.
		listener.ObserveMessage("use").
			Subscribe(() =>
			{
				var decksManager = DecksManagersFactory.Create();
				if (CardData.cardType == CardType.Hero)
				{
					decksManager.SetSelectedHero(CardId);
					MenuStack.PopMenu(false);
				}
				else if (CardData.cardType == CardType.Deck)
				{
					MenuStack.ReplaceMenu(kUseCardPrefab, CardId);
				}
				else if (CardData.cardType == CardType.Weapon)
				{
					decksManager.SetWeaponCardId(CardId);
					MenuStack.PopMenu(false);
				}
				else
				{
					throw new System.NotSupportedException("CardData.cardType " + CardData.cardType + " invalid");
				}
			}).AddTo (_disposables);

		listener.ObserveMessage("upgrade").
			Subscribe(_ => {
				UpgradeCard();
			}).AddTo (_disposables);
	}

    private void OnDestroy()
    {
    	_disposables.Dispose ();
    }
	
	/// <summary>
	/// The sound plays before the upgrade request is made, whatever that request returns.
	/// </summary>
	private void UpgradeCard()
	{
		var decksManager = DecksManagersFactory.Create();
		if (_upgradeAudioBlock.IsAlive())
		{
			AudioManager.PlaySFX (_upgradeAudioBlock.Path);
		}
		decksManager.UpgradeCard(CardId);
	}
    
	/// <summary>
	/// For an unowned card, the locked text replaces the use button, the level reads "1", both
	/// level indices are 0, the count fill is 0, and upgrading is off.
	/// </summary>
	private void UpdateCard(bool owned = true)
	{
		if (!owned)
		{
            _useButton.gameObject.SetActive(false);
			_substituteText.gameObject.SetActive(true);
			_substituteText.text = LocalizationManager.Localize("cardPanel_locked");
        }
        
		var decksManager = DecksManagersFactory.Create();
		
		var ownedLevelZeroIndexed = owned ? CardUtility.GetLevel(CardId) : 0;
		var loyalLevelZeroIndexed = owned ? CardUtility.GetLoyaltyLevel(CardId) : 0;
		// Unlike the two levels above, the loyalty flag is read even when the card is not owned.
		var isLoyal = CardUtility.HasLoyaltyBonus(CardId);

		// Only weapon cards can count as equipped here, compared against the current weapon slot.
		var isEquipped = CardData.cardType == CardType.Weapon && decksManager.GetWeaponCardId() == CardId;

		var cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(CardId);
		var rarityData = FortressDataCache.GetTable<RarityDataTable>().GetValue(cardData.cardRarity);

        if (_contents.IsAlive())
        {
			// Faction is matched by substring in order: "wld", then "spd", with any other faction
			// getting the third sprite; a faction containing both gets the "wld" sprite.
			if (cardData.faction.Contains("wld"))
			{
				var image = _contents.transform.GetComponent<Image>();
				if (image != null)
				{
					image.sprite = _wldSourceImage;
				}
			}
			else if (cardData.faction.Contains("spd"))
			{
				var image = _contents.transform.GetComponent<Image>();
				if (image != null)
				{
					image.sprite = _spdSourceImage;
				}
			}
			else 
			{
				var image = _contents.transform.GetComponent<Image>();
				if (image != null)
				{
					image.sprite = _dedSourceImage;
				}
			}
        }

		if (_titleText.IsAlive())
		{
			var level = owned ? CardUtility.GetLevelString(CardId) : "1";
			var title = LocalizationManager.Localize(CardData.locTitle);
			_titleText.text = LocalizationManager.Localize("cardinfopanel_title", level, title);
		}

		if (_levelText.IsAlive())
		{
			var level = owned ? CardUtility.GetLevelString(CardId) : "1";
			_levelText.text = LocalizationManager.Localize("cardpanel_level", level);
		}

		if (_flavorText.IsAlive())
		{
			_flavorText.text = LocalizationManager.Localize(cardData.flavorText);
		}

		if (_cardIcon.IsAlive())
		{
			var cardIconPath = cardData.cardIconPath;
			// A non-empty chest-only icon path overrides the regular icon path.
			if (!string.IsNullOrEmpty(cardData.cardIconPathChestOnly))
			{
				cardIconPath = cardData.cardIconPathChestOnly;
			}
			_cardIcon.sprite = ResourceManager.LoadAsset<Sprite>(cardIconPath);
        }

		{
			var ownedCount = decksManager.GetOwnedCardCount(CardId);

			if (_countText.IsAlive())
			{
				// The upgrade target text is computed from the zero-indexed owned level, which is
				// 0 for unowned cards.
				var countNeededStr = CardUtility.CardCountToUpgradeText(CardId, ownedLevelZeroIndexed);
				_countText.text = CardUtility.FormatCountText(ownedCount, countNeededStr);
			}

			if (_countImage.IsAlive())
			{
				_countImage.fillAmount = owned ? CardUtility.GetCountRatio(CardId) : 0;
			}
		}
		
		if (_completeBox != null)
		{
			// Complete cards show the badge with its first child's localized label and deactivate
			// each non-null entry in _objectsToHideOnComplete.
			if (decksManager.IsCardComplete(CardId))
			{
				_completeBox.gameObject.SetActive(true);
				_completeBox.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(LocalizationManager.Localize("cardPanel_complete"));
				foreach (var obj in _objectsToHideOnComplete)
				{
					if (obj != null)
					{
						obj.SetActive (false);
					}
				}
			}
			else
			{
				_completeBox.gameObject.SetActive(false);
			}
		}

		var canUpgrade = owned ? decksManager.CanUpgradeCard(CardId) : false;

		if (owned && isEquipped)
        {
			_useButton.gameObject.SetActive(false);
        }

		// "Equipped" text appears only when the card is equipped and cannot be upgraded; an
		// equipped card that can be upgraded keeps the upgrade button instead.
		if (!canUpgrade && isEquipped)
		{
			_substituteText.gameObject.SetActive(true);
			_substituteText.text = LocalizationManager.Localize("cardPanel_equipped");
		}

		// show/hide stats
		if (_displayStatsPanel.IsAlive())
		{
			_displayStatsPanel.WhenReady().
				Subscribe(_ =>
				{
					// Loyal cards index stats by loyalty level, others by owned level. Example:
					// level 2 with an upgrade available shows entries 2 and 3, so
					// displayStatValueId needs an entry at level + 1 whenever canUpgrade is true.
					var level = isLoyal ? loyalLevelZeroIndexed : ownedLevelZeroIndexed;
					var currentDisplayStatValueId = cardData.displayStatValueId[level];

					if (canUpgrade)
					{
						var nextDisplayStatValueId = cardData.displayStatValueId[level + 1];
						_displayStatsPanel.ShowLevelUpStats(currentDisplayStatValueId, nextDisplayStatValueId, isEquipped, isLoyal);
					}
					else 
					{
						_displayStatsPanel.ShowStats(currentDisplayStatValueId, isEquipped, isLoyal);
					}
				}).AddTo (_disposables);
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
			// The cost uses GetOwnedCardLevel rather than the zero-indexed level, and reads .Value
			// from the returned cost directly.
			var ownedLevel = decksManager.GetOwnedCardLevel(CardId);
			var goldCost = CardUtility.CostToUpgrade(CardId, ownedLevel).Value;
			_upgradeText.text = CardUtility.GetGoldCostString(goldCost);
		}

		// xp reward
		if (canUpgrade)
		{
			_xpRewardObject.SetActive(true);
			_xpRewardText.SetText(rarityData.levelData[ownedLevelZeroIndexed].playerXPReward.ToString());
		}
		else
		{
			_xpRewardObject.SetActive(false);
		}
    }

	/// <summary>
	/// Looks up the card data table again on every access; both the "use" handler and UpdateCard
	/// read it.
	/// </summary>
	private CardData CardData
	{
		get { return FortressDataCache.GetTable<CardDataTable>().GetValue(CardId); }
	}
}
