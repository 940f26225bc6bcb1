/*
 * Card slot for a card the player has not found. Setting CardId looks the card up in the card data
 * table and loads its icon. It then writes either a "not found" text or the medal rank at which
 * the card unlocks, and while the text exists it swaps the icon to the grayscale material. Most
 * other card controller members do nothing or return null or false. On injection it listens for a
 * "select_card" message on the required ObservableListener to open the card info menu, and it
 * plays a sound when a child tooltip is shown.
 */
using System;
using TMPro;
using TransformMessaging;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Zenject;

[RequireComponent(typeof(ObservableListener))]
public class NotFoundPanel : MonoBehaviour, ICardController
{
	[SerializeField]
	private Image _cardIcon;

	[SerializeField]
	private TextMeshProUGUI _cardText;

	[SerializeField]
	private Material _grayScale;

	[Header("Tooltip")]
	[SerializeField]
	private GameObject _tooltipInfo;

	[Header("Audio")]
	[SerializeField]
	private ResourceLink _showTooltipAudioBlock;

	/// <summary>
	/// Menu pushed with the current CardId when the panel receives "select_card".
	/// </summary>
	private const string kCardInfoPrefab = "Menus/CardInfoMenu";

	private string _cardId;

	[Inject]
	private IAudioManager AudioManager;

	[Inject]
	private IFortressDataCache FortressDataCache;

	[Inject]
	private ILocalizationManager LocalizationManager;

	[Inject]
	private IMenuStack MenuStack;

	[Inject]
	private IMedalsManager MedalsManager;

	[Inject]
	private IResourceManager ResourceManager;

	private CompositeDisposable _disposables = new CompositeDisposable();

	public string CardId
	{
		get
		{
			return this._cardId;
		}
		set
		{
			// The setter refreshes the panel at once, so the data cache, medals and localization
			// services must be usable whenever CardId is assigned.
			this._cardId = value;
			this.UpdateCard();
		}
	}

	public int CardCount
	{
		set
		{
		}
	}

	public bool CardIconOverride
	{
		set
		{
		}
	}

	public Image CardLevelBackground
	{
		get
		{
			return null;
		}
	}

	public Image LevelIcon
	{
		get
		{
			return null;
		}
	}

	public bool UpdateDisabled
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	public NotFoundPanel()
	{
	}

	private void OnDestroy()
	{
		this._disposables.Dispose();
	}

	[Inject]
	private void OnInject()
	{
		ObservableListener observableListener = this.RequireComponent<ObservableListener>();
		// The lambda reads CardId when the message arrives, so it opens the menu for the card
		// assigned most recently.
		observableListener.ObserveMessage("select_card").Subscribe<Unit>((Unit _) => this.MenuStack.PushMenu(kCardInfoPrefab, this.CardId, false)).AddTo(this._disposables);
		// The tooltip sound is wired only when the audio link is set and a child Tooltip exists.
		// Passing true also finds inactive children.
		if (this._showTooltipAudioBlock.IsAlive())
		{
			Tooltip componentInChildren = this.GetComponentInChildren<Tooltip>(true);
			if (componentInChildren.IsAlive())
			{
				componentInChildren.ObserveShow().Subscribe<Unit>((Unit _) => this.AudioManager.PlaySFX(this._showTooltipAudioBlock.Path, null, 1f));
			}
		}
	}

	private void UpdateCard()
	{
		CardData value = this.FortressDataCache.GetTable<CardDataTable>().GetValue<string, CardData>(this.CardId);
		if (this._cardIcon.IsAlive())
		{
			this._cardIcon.sprite = this.ResourceManager.LoadAsset<Sprite>(value.cardIconPath);
		}
		if (this._cardText.IsAlive())
		{
			CardUnlockDataTable table = this.FortressDataCache.GetTable<CardUnlockDataTable>();
			int medalsLevel = this.MedalsManager.MedalsLevel;
			// If the card's unlock medal level is at or below the player's medal level, the card
			// is obtainable and only shown as not found. Otherwise the text names the rank that
			// unlocks it.
			if (table.GetValue<string, int>(this.CardId) <= medalsLevel)
			{
				this._cardText.text = this.LocalizationManager.Localize("ui_cardinfo_notfound");
			}
			else
			{
				int value1 = this.FortressDataCache.GetTable<CardUnlockDataTable>().GetValue<string, int>(this.CardId);
				string str = this.LocalizationManager.Localize(this.MedalsManager.DescriptionKeyForMedalLevel(value1));
				string str1 = this.LocalizationManager.Localize("ui_cardinfo_unlocks_at_rank", new object[] { str });
				// Only the text before the first period is kept, so "A. B" becomes "A". A string
				// without a period is left unchanged.
				int num = str1.IndexOf('.');
				if (num >= 0)
				{
					str1 = str1.Substring(0, num);
				}
				this._cardText.text = str1;
			}
			if (this._cardIcon.IsAlive())
			{
				this._cardIcon.material = this._grayScale;
			}
		}
	}
}
