/*
 * Displays one inbox reward message as a table cell. Assigning Message refreshes the title, date,
 * summary, currency amounts, chest names and icon, the cover image and the claim button. A claim
 * sends the reward request and marks the message type as read, and the read reply triggers another
 * refresh. _obtainInProgress blocks repeat clicks until a successful reward reply or the next
 * refresh clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ModestTree;
using TMPro;
using Tacticsoft;
using UniRx;

public class EventMessageEntry : TableViewCell, IEventsMessageEntry {
	[SerializeField]
	private TextMeshProUGUI _titleText;
	[SerializeField]
	private TextMeshProUGUI _dateText;
	[SerializeField]
	private TextMeshProUGUI _descriptionText;
	[SerializeField]
	private Button _claimButton;
	[SerializeField]
	private Image _eventCoverImage;
	[SerializeField]
	private TextMeshProUGUI _hcText;
	[SerializeField]
	private TextMeshProUGUI _scText;
	[SerializeField]
	private TextMeshProUGUI _chestText;
	[SerializeField]
	private Image _chestIcon;

	[Inject]
	private IInboxManager InboxManager;
	[Inject]
	private IWebImageManager WebImageManager;
	[Inject]
	private IResourceManager ResourceManager;
	[Inject]
	private IFortressDataCache FortressDataCache;
	[Inject]
	private ILocalizationManager LocalizationManager;

	/// <summary>
	/// The flag is set when a claim starts, is cleared by a true reward result, and is always
	/// cleared by UpdateData.
	/// </summary>
	private bool _obtainInProgress;
	private RewardMessage _message;
	private readonly CompositeDisposable _disposables = new CompositeDisposable();
	private readonly SerialDisposable _coverLoad = new SerialDisposable();

	/// <summary>
	/// Every assignment triggers a full refresh, and null leaves the cell unchanged.
	/// </summary>
	public RewardMessage Message { get { return _message; } set { _message = value; UpdateData(); } }

	[Inject]
	private void OnInject() {
		// The button is wired once at injection, and the subscription is released with
		// _disposables in OnDestroy.
		_claimButton.OnClickAsObservable().Subscribe(_ => OnClaimClick()).AddTo(_disposables);
	}

	public void OnClaimClick() {
		if (_obtainInProgress) {
			return;
		}

		_obtainInProgress = true;
		// Both requests start together, and nothing here orders their replies.
		InboxManager.ObtainReward(_message.Id).Subscribe(OnObtained).AddTo(_disposables);
		// The refresh after marking read hides the claim button if the message now reports
		// RewardObtained, and it clears the in-progress flag.
		InboxManager.MarkAsRead(_message.MessageType).Subscribe(_ => { UpdateData(); }).AddTo(_disposables);
	}

	public void OnObtained(bool result) {
		// A true result clears the flag, while false keeps clicks blocked until the next
		// UpdateData.
		_obtainInProgress = !result;
	}

	private void UpdateData() {
		if (_message == null) {
			return;
		}

		// Each chest id is localized, so two chests give two names that are shown on separate
		// lines below.
		var chestName = new string[_message.ChestIds.Count];
		for (int index = 0; index < _message.ChestIds.Count; ++index) {
			chestName[index] = LocalizationManager.Localize(_message.ChestIds[index]);
		}

		// The title key is localized with the sender passed as an argument.
		_titleText.SetText(LocalizationManager.Localize(_message.Title, _message.Sender));
		// SendTime is read as Unix milliseconds and shown in the "g" format, which is the
		// culture's short date followed by its short time.
		_dateText.SetText(_message.SendTime.FromUnixMiliseconds().ToString("g"));
		_descriptionText.SetText(_message.Summary);
		_hcText.SetText(_message.HardCurrency.ToString());
		_scText.SetText(_message.SoftCurrency.ToString());
		// Only the first chest's icon is loaded. With no chests the text reads "0" and the icon
		// keeps whatever sprite it already had.
		if (_message.ChestIds.Count > 0) {
			_chestText.SetText(chestName.Join("\n"));

			var iconPath = FortressDataCache.GetTable<ChestDataTable>().GetValue(_message.ChestIds[0]).iconPath;
			_chestIcon.sprite = ResourceManager.LoadAsset<Sprite>(iconPath);
		} else {
			_chestText.SetText("0");
		}

		AssignCover();
		_claimButton.gameObject.SetActive(!_message.RewardObtained);
		_obtainInProgress = false;
	}

	private void AssignCover() {
		if (_eventCoverImage.IsNull()) {
			return;
		}

		// A web URL wins over a local resource path; with neither, the cover is left empty.
		_coverLoad.Disposable = null;
		_eventCoverImage.sprite = null;
		if (!string.IsNullOrEmpty(Message.ImageUrl)) {
			_coverLoad.Disposable = WebImageManager.GetImage(Message.ImageUrl).Subscribe(
				delegate(Texture2D texture) {
					Rect parentRect = _eventCoverImage.gameObject.GetRectTransform().rect;
					// The sprite rect is clipped to the smaller of the texture and the cell size,
					// starting at the bottom-left corner. For example, a 1024x512 texture in a
					// 600x300 cell uses the 600x300 area from (0,0).
					var rect = new Rect(0, 0, Mathf.Min(texture.width, parentRect.size.x), Mathf.Min(texture.height, parentRect.size.y));
					_eventCoverImage.sprite = Sprite.Create(texture, rect, Vector2.zero);
				});
		} else if (!string.IsNullOrEmpty(Message.ImagePath)) {
			_coverLoad.Disposable = ResourceManager.LoadAssetAsync<Sprite>(Message.ImagePath).Subscribe(
				delegate(Sprite sprite) {
					_eventCoverImage.sprite = sprite;
				});
		}
	}

	private void OnDestroy() {
		if (_disposables != null) {
			_disposables.Dispose();
		}
		// The cover load is not part of _disposables, so it is released separately.
		_coverLoad.Dispose();
	}
}
