using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComingSoonPanel : MonoBehaviour, ICardController
{
	[SerializeField] private Image _cardIcon;
	[SerializeField] private TextMeshProUGUI _cardText;
	[SerializeField] private Material _grayScale;

	private string _cardId;

	[Inject] private IFortressDataCache FortressDataCache;
	[Inject] private IResourceManager ResourceManager;

	#region ICardController
	/// <summary>
	/// Ignores writes and always reads false.
	/// </summary>
	public bool UpdateDisabled { get { return false; } set { return; } }

	public bool CardIconOverride { set { return; } }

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
		}
	}

	public int CardCount { set { return; } }

	public Image LevelIcon
	{
		get
		{
			return null;
		}
	}

	public Image CardLevelBackground
	{
		get
		{
			return null;
		}
	}

	#endregion

	private void UpdateCard()
	{
		CardData cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(CardId);

		// Each part is updated only when IsAlive is true for it. The grayscale material is applied
		// only when both the text and the icon are alive.
		if (_cardIcon.IsAlive())
		{
			_cardIcon.sprite = ResourceManager.LoadAsset<Sprite>(cardData.cardIconPath);
		}

		if (_cardText.IsAlive())
		{
			_cardText.text = "?";
			if (_cardIcon.IsAlive())
			{
				_cardIcon.material = _grayScale;
			}
		}
	}
}
