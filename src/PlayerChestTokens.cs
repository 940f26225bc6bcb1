/*
 * Shows the player's chest tokens next to a button that opens a chest. Start waits until the token
 * manager is ready, then subscribes to update ticks and button clicks. Each tick shows either the
 * token count with a fill ratio or, during a cooldown, the time remaining. It also swaps the
 * button sprite when chest availability changes.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PlayerChestTokens : MonoBehaviour
{
	[SerializeField]
	private Image _buttonImage;

	[SerializeField]
	private Image _image;

	[SerializeField]
	private TextMeshProUGUI _text;

	[SerializeField]
	private Button _button;

	[SerializeField]
	private Sprite _onImageSource;

	[SerializeField]
	private Sprite _offImageSource;

	/// <summary>
	/// Records which sprite the button currently has, so the sprite is assigned only when
	/// CanOpenChest flips.
	/// </summary>
	private bool _on;

	[Inject]
	private IChestTokensManager ChestTokensManager;

	[Inject]
	private ILocalizationManager LocalizationManager;

	[Inject]
	private IUpdateManager UpdateManager;

	[Inject]
	private ICardUtility CardUtility;

	private CompositeDisposable _disposables = new CompositeDisposable();

	public PlayerChestTokens()
	{
	}

	private void OnDestroy()
	{
		this._disposables.Dispose();
	}

	private void OnUpdate()
	{
		TimeSpan? cooldownRemaining = this.ChestTokensManager.CooldownRemaining;
		if (!cooldownRemaining.HasValue)
		{
			int tokensCount = this.ChestTokensManager.TokensCount;
			int maxTokensCount = this.ChestTokensManager.MaxTokensCount;
			this._text.text = this.CardUtility.FormatCountText(tokensCount, maxTokensCount);
			// The fill is the token ratio, so 2 of 4 tokens fills the image halfway.
			this._image.fillAmount = (float)tokensCount / (float)maxTokensCount;
		}
		else
		{
			this._text.text = this.LocalizationManager.ToReadableString(cooldownRemaining.Value);
			// During a cooldown the fill is empty and the text shows the remaining time.
			this._image.fillAmount = 0f;
		}
		if (this.ChestTokensManager.CanOpenChest)
		{
			if (!this._on)
			{
				this._on = true;
				this._buttonImage.sprite = this._onImageSource;
				return;
			}
		}
		else if (this._on)
		{
			this._on = false;
			this._buttonImage.sprite = this._offImageSource;
			return;
		}
	}

	private void Start()
	{
		// The button starts with the off sprite until a tick after readiness reports that a chest
		// can be opened.
		this._on = false;
		this._buttonImage.sprite = this._offImageSource;
		this.ChestTokensManager.WhenReady().Subscribe<Unit>((Unit _) => {
			this.UpdateManager.UpdateAsObservable().Subscribe<Unit>((Unit __) => this.OnUpdate()).AddTo(this._disposables);
			this._button.OnClickAsObservable().Subscribe<Unit>((Unit __) => {
				// CanOpenChest is checked again at click time, so a click made after the state
				// changed opens nothing.
				if (this.ChestTokensManager.CanOpenChest)
				{
					this.ChestTokensManager.OpenChest();
				}
			}).AddTo(this._disposables);
		}).AddTo(this._disposables);
	}
}
