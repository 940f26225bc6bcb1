/*
 * Fills one reward-summary row for a rarity: the rarity's card icon, an "x" count, and a localized
 * rarity label tinted with the rarity table's colour. Each field is optional and skipped when
 * unassigned.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ChestInfoContains : MonoBehaviour
{
	[SerializeField] private Image _cardIcon;
	[SerializeField] private TextMeshProUGUI _countText;
	[SerializeField] private TextMeshProUGUI _rarityText;

	[Inject] private IFortressDataCache FortressDataCache;
	[Inject] private ILocalizationManager LocalizationManager;
	[Inject] private IResourceManager ResourceManager;

	/// <summary>
	/// Only Uncommon, Rare and Legendary have label keys and icon paths here.
	/// </summary>
	private static Dictionary<RarityType, string> kRarityToText = new Dictionary<RarityType, string>()
	{
		{ RarityType.Uncommon, "ui_chestinfo_contains_uncommon" },
		{ RarityType.Rare, "ui_chestinfo_contains_rare" },
		{ RarityType.Legendary, "ui_chestinfo_contains_legendary" },
	};

	private static Dictionary<RarityType, string> kRarityToIcon = new Dictionary<RarityType, string>()
	{		
		{ RarityType.Uncommon, "Content/UI/Card/UI_cards_uncommon" },
		{ RarityType.Rare, "Content/UI/Card/UI_cards_rare" },
		{ RarityType.Legendary, "Content/UI/Card/UI_cards_legendary" },
	};

	public void SetInfo(int count, RarityType rarity)
	{
		if(_cardIcon != null)
		{
			_cardIcon.sprite = ResourceManager.LoadAsset<Sprite>(kRarityToIcon.GetValue(rarity));
		}
		
		if(_countText != null)
		{
			// For example, 4 becomes "x4".
			_countText.text = string.Format("x{0}", count);
		}

		if(_rarityText != null)
		{
			_rarityText.text = LocalizationManager.Localize(kRarityToText.GetValue(rarity));

			RarityData rarityData = FortressDataCache.GetTable<RarityDataTable>().GetValue(rarity);

			Color color;
			// If the colour string does not parse, the label keeps its current colour.
			if(ColorUtility.TryParseHtmlString(rarityData.textColor, out color))
			{
				_rarityText.color = color;
			}
		}
	}
}
