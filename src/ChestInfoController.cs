/*
 * A Unity info panel for one chest, shown either for a locked-chest slot or for a store chest,
 * chosen by the MenuParameters object placed in MenuParams. OnInject scales the content in, polls
 * once per throttled tick and maps the "cancel", "unlock", "open" and "buy" messages to handlers.
 * UpdateChest fills the title, rewards and odds, works out a ChestState and switches panels and
 * buttons to match it. Every action first eases the content back down, then pops the menu and only
 * afterwards calls the chest or store manager. All subscriptions share one CompositeDisposable,
 * which OnDestroy disposes.
 */
using System;
using System.Runtime.InteropServices;
using TMPro;
using TransformMessaging;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ChestInfoController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize {
	/// <summary>
	/// Display modes picked by GetChestState; each mode turns on its own set of panels and buttons
	/// in ApplyChestState.
	/// </summary>
	private enum ChestState {
		OnSale,
		Unlockable,
		SelfUnlocking,
		OtherUnlocking,
		CanOpen,
	}

	[Serializable]
	public class MenuParameters {
		/// <summary>
		/// For a locked slot; StoreChestId stays null.
		/// </summary>
		public MenuParameters(int lockedChestIndex) {
			LockedChestIndex = lockedChestIndex;

			IsLockedChest = true;
		}

		/// <summary>
		/// For a store chest; LockedChestIndex stays 0, and the controller's LockedChestIndex
		/// property throws rather than read it.
		/// </summary>
		public MenuParameters(string storeChestId) {
			StoreChestId = storeChestId;

			IsLockedChest = false;
		}

		public int LockedChestIndex { get; private set; }
		public string StoreChestId { get; private set; }
		public bool IsLockedChest { get; private set; }
	}

	[Header("Title Bar")]
	[SerializeField]
	private Image _chestIcon;

	[SerializeField]
	private TextMeshProUGUI _medalLevel;

	[SerializeField]
	private TextMeshProUGUI _chestName;

	[Header("Gold Reward")]
	[SerializeField]
	private TextMeshProUGUI _goldText;

	[Header("Card Reward")]
	[SerializeField]
	private TextMeshProUGUI _cardText;

	[Header("Contains Panel")]
	[SerializeField]
	private ChestInfoContains[] _chestInfoContains;

	[Header("Unlock Panel")]
	[SerializeField]
	private TextMeshProUGUI _unlockNowCostText;

	[SerializeField]
	private TextMeshProUGUI _buyCostText;

	[SerializeField]
	private GameObject _startUnlockPanel;

	[SerializeField]
	private TextMeshProUGUI _startUnlockTimeText;

	[SerializeField]
	private TextMeshProUGUI _unlockInProgressTimeText;

	[SerializeField]
	private Image _unlockInProgressClock;

	[SerializeField]
	private Image _unlockInProgressClockHand;

	[Header("Panel Layout Group")]
	[SerializeField]
	private GameObject _panelLayoutGroup;

	[Header("Layout Panels")]
	[SerializeField]
	private GameObject _cardPanel;

	[SerializeField]
	private GameObject _containsPanel;

	[SerializeField]
	private GameObject _anotherAnlockInProgressPanel;

	[SerializeField]
	private GameObject _unlockInProgressPanel;

	[Header("Button Layout Group")]
	[SerializeField]
	private GameObject _buttonLayoutGroup;

	[Header("Layout Buttons")]
	[SerializeField]
	private GameObject _buyButton;

	[SerializeField]
	private GameObject _openButton;

	[SerializeField]
	private GameObject _startUnlockButton;

	[SerializeField]
	private GameObject _unlockNowButton;

	[Header("Pointers")]
	[SerializeField]
	private GameObject[] _pointers;

	[SerializeField]
	private RectTransform _contents;

	private const string kInfo_NotEnoughGems_Title = "info_not_enough_gems_title";

	private const string kInfo_NotEnoughGems_Message = "info_not_enough_gems_message";

	/// <summary>
	/// Holds the intro ease, the throttled update and the message subscriptions, plus any closing
	/// ease added later.
	/// </summary>
	private CompositeDisposable _disposables;

	/// <summary>
	/// Written by UpdateContains and read by ApplyChestState, so the contains panel stays hidden
	/// when no odds entry was shown.
	/// </summary>
	private bool _containsEmpty;

	[Inject]
	private IInstanceProvider InstanceProvider { get; set; }

	[Inject]
	private IAudioManager AudioManager { get; set; }

	[Inject]
	private ICardUtility CardUtility { get; set; }

	[Inject]
	private IFortressDataCache FortressDataCache { get; set; }

	[Inject]
	private ILocalizationManager LocalizationManager { get; set; }

	[Inject]
	private ILockedChestManager LockedChestManager { get; set; }

	[Inject]
	private IMedalsManager MedalsManager { get; set; }

	[Inject]
	private IMenuStack MenuStack { get; set; }

	[Inject(Id = "PopupStack")]
	private IMenuStack PopupStack { get; set; }

    [Inject]
    private IResourceManager ResourceManager { get; set; }

	[Inject]
	private IStoreManager StoreManager { get; set; }

	[Inject]
	private IThrottledUpdateManager ThrottledUpdateManager { get; set; }

	/// <summary>
	/// Must hold a MenuParameters before Initialize or the first throttled tick, because every
	/// chest property casts it.
	/// </summary>
	public object MenuParams { get; set; }

	[Inject]
	private void OnInject(IUpdateManager UpdateManager) {
		_disposables = new CompositeDisposable();

		// Starts the content at 0.9 scale and applies each eased value as its scale; the inner
		// check stops writes once the transform is gone.
		if (_contents.IsAlive()) {
			_contents.SetLocalScale(0.9f);
			Easing.ObservableEase(
				Easing.Function.BackEaseOut,
				0.2f, 0.9f, 1.0f
			)
			.Subscribe(f => {
				if (_contents.IsAlive()) {
					_contents.SetLocalScale(f);
				}
			})
			.AddTo(_disposables);
		}

		// Rebuilds the whole panel each tick (1f is passed), so countdowns and state changes
		// appear without other triggers.
		ThrottledUpdateManager.UpdateAsObservable(1f)
		.Subscribe(_ => { OnThrottledUpdate(); })
		.AddTo(_disposables);

		var messaging = this.RequireComponent<ObservableListener>();

		// Cancel plays the reverse ease and pops only when the value reaches 0.9; with no content
		// transform it pops at once.
		messaging.ObserveMessage("cancel")
		.Subscribe(_ => {
			if (_contents.IsAlive()) {
				Easing.ObservableEase(
					Easing.Function.BackEaseIn,
					0.2f, 1.0f, 0.9f
				)
				.Subscribe(f => {
					if (_contents.IsAlive()) {
						_contents.SetLocalScale(f);
					}

					// The pop is tied to the final eased value, so the menu closes only after the
					// shrink finishes.
					if (f <= 0.9f) {
						MenuStack.PopMenu();
					}
				})
				.AddTo(_disposables);
			}
			else {
				MenuStack.PopMenu();
			}
		})
		.AddTo(_disposables);

		messaging.ObserveMessage("unlock")
		.Subscribe(_ => { Unlock(); })
		.AddTo(_disposables);

		messaging.ObserveMessage("open")
		.Subscribe(_ => { OpenNow(); })
		.AddTo(_disposables);

		messaging.ObserveMessage("buy")
		.Subscribe(_ => { Buy(); })
		.AddTo(_disposables);
	}

	/// <summary>
	/// Draws the panel once right away so it does not wait for the first throttled tick, then plays
	/// the chest's select sound.
	/// </summary>
	public void Initialize() {
		UpdateChest();
		PlaySound();
	}

	/// <summary>
	/// Skips null objects and objects already in the requested state.
	/// </summary>
	private void SetActive(GameObject go, bool active) {
		if (go.IsNull() || go.activeSelf == active) {
			return;
		}

		go.SetActive(active);
	}

	/// <summary>
	/// Ends all subscriptions, including any closing ease still running.
	/// </summary>
	private void OnDestroy() {
		if (_disposables.IsAlive()) {
			_disposables.Dispose();
		}
	}

	/// <summary>
	/// Starts the unlock timer for this slot first, then closes the panel. Reading LockedChestIndex
	/// throws for a store chest.
	/// </summary>
	private void Unlock() {
		LockedChestManager.StartUnlocking(LockedChestIndex);

		if (_contents.IsAlive()) {
			Easing.ObservableEase(
				Easing.Function.BackEaseIn,
				0.2f, 1.0f, 0.9f
			)
			.Subscribe(f => {
				if (_contents.IsAlive()) {
					_contents.SetLocalScale(f);
				}

				if (f <= 0.9f) {
					MenuStack.PopMenu();
				}
			})
			.AddTo(_disposables);
		}
		else {
			MenuStack.PopMenu();
		}
	}

	/// <summary>
	/// Opens the chest if CanOpenNow allows it; otherwise closes and shows the not-enough-gems
	/// popup, then moves to the hard currency store.
	/// </summary>
	private void OpenNow() {
		// The main panel is hidden before the closing ease starts, not when the chest opens.
		if (LockedChestManager.CanOpenNow(LockedChestIndex)) {
			InstanceProvider.RunUsing<IFrontEndGameState>(frontEndGameState => {
				frontEndGameState.EnableMainPanel(false);
			});

			if (_contents.IsAlive()) {
				Easing.ObservableEase(
					Easing.Function.BackEaseIn,
					0.2f, 1.0f, 0.9f
				)
				.Subscribe(f => {
					if (_contents.IsAlive()) {
						_contents.SetLocalScale(f);
					}

					// The menu is popped before OpenNow runs, in both the eased path and the
					// immediate path.
					if (f <= 0.9f) {
						MenuStack.PopMenu();
						LockedChestManager.OpenNow(LockedChestIndex);
					}
				})
				.AddTo(_disposables);
			}
			else {
				MenuStack.PopMenu();
				LockedChestManager.OpenNow(LockedChestIndex);
			}
		}
		else {
			// Same closing ease; the popup and the store switch wait until the panel has left the
			// stack.
			if (_contents.IsAlive()) {
				Easing.ObservableEase(
					Easing.Function.BackEaseIn,
					0.2f, 1.0f, 0.9f
				)
				.Subscribe(f => {
					if (_contents.IsAlive()) {
						_contents.SetLocalScale(f);
					}
					
				
					if (f <= 0.9f) {
						MenuStack.PopMenu();

						// Title and message are localized from the two key constants.
						var p = new InfoController.InfoParams {
							Title = LocalizationManager.Localize(kInfo_NotEnoughGems_Title),
							Message = LocalizationManager.Localize(kInfo_NotEnoughGems_Message)
						};

						PopupStack.PushMenu("Popups/InfoPopup", p);

						InstanceProvider.RunUsing<IFrontEndGameState>(frontEndGameState => {
							frontEndGameState.GoToHardCurrencyStore();
						});
					}
				})
				.AddTo(_disposables);
			}
			else {
				MenuStack.PopMenu();

				var p = new InfoController.InfoParams {
					Title = LocalizationManager.Localize(kInfo_NotEnoughGems_Title),
					Message = LocalizationManager.Localize(kInfo_NotEnoughGems_Message)
				};

				PopupStack.PushMenu("Popups/InfoPopup", p);

				InstanceProvider.RunUsing<IFrontEndGameState>(frontEndGameState => {
					frontEndGameState.GoToHardCurrencyStore();
				});
			}
		}
	}

	/// <summary>
	/// Closes the panel, then calls StoreManager.BuyChest with the resolved chest id.
	/// </summary>
	private void Buy() {
		if (_contents.IsAlive()) {
			Easing.ObservableEase(
				Easing.Function.BackEaseIn,
				0.2f, 1.0f, 0.9f
			)
			.Subscribe(f => {
				if (_contents.IsAlive()) {
					_contents.SetLocalScale(f);
				}

				if (f <= 0.9f) {
					MenuStack.PopMenu();
					StoreManager.BuyChest(ChestId);
				}
			})
			.AddTo(_disposables);
		}
		else {
			MenuStack.PopMenu();
			StoreManager.BuyChest(ChestId);
		}
	}

	/// <summary>
	/// With no chest id the three action buttons are made non-interactable and UpdateChest is
	/// skipped, since each chest data lookup needs the id.
	/// </summary>
	private void OnThrottledUpdate() {
		if (string.IsNullOrEmpty(ChestId)) {
			_openButton.GetComponent<Button>().interactable = false;
			_unlockNowButton.GetComponent<Button>().interactable = false;
			_buyButton.GetComponent<Button>().interactable = false;
			return;
		}

		UpdateChest();
	}

	/// <summary>
	/// Fills the gem cost, countdown text and clock for a locked slot; UpdateChest calls it only
	/// when IsLockedChest is true.
	/// </summary>
	private void UpdateLockedChestUI() {
		// Once the chest can be opened no unlock-now cost is written, so the old text stays.
		if (!CanOpen) {
			var gemCost = LockedChestManager.GetHardCurrencyCostForIndex(LockedChestIndex);
			_unlockNowCostText.text = CardUtility.GetGemCostString(gemCost);
		}

		var chestId = LockedChestManager.GetChestIdForSlot(LockedChestIndex);
		var chestData = FortressDataCache.GetTable<ChestDataTable>().GetValue(chestId);
		var totalTime = TimeSpan.FromSeconds(chestData.unlockTime);
		var remainSpan = LockedChestManager.GetChestUnlockTimeForIndex(LockedChestIndex);

		var totalTimeReadableString = LocalizationManager.ToReadableString(remainSpan);

		if (_startUnlockTimeText.IsAlive()) {
			_startUnlockTimeText.text = totalTimeReadableString;
		}

		if (_unlockInProgressTimeText.IsAlive()) {
			_unlockInProgressTimeText.text = totalTimeReadableString;
		}

		// The clock fill is remaining over total. For an unlockTime of 3600 with 900 seconds left,
		// fill is 0.25 and the hand turns 90 degrees.
		var remainSeconds = (float)remainSpan.TotalSeconds;
		var totalSeconds = (float)totalTime.TotalSeconds;

		var fillAmount = 0f;

		if (totalSeconds > 10f) {	// Safeguard against bad values
			fillAmount = remainSeconds / totalSeconds;
		}

		if (_unlockInProgressClock.IsAlive() && _unlockInProgressClock.gameObject.IsAlive()) {
			_unlockInProgressClock.fillAmount = fillAmount;
		}

		if (_unlockInProgressClockHand.IsAlive() && _unlockInProgressClockHand.gameObject.IsAlive()) {
			// Only the Z angle changes; X and Y keep their current values.
			var unlockInProgressClockHand = _unlockInProgressClockHand.GetRectTransform();
			unlockInProgressClockHand.localEulerAngles = new Vector3(unlockInProgressClockHand.localEulerAngles.x, unlockInProgressClockHand.localEulerAngles.y,  fillAmount * 360f);
		}
	}

	/// <summary>
	/// Sets the visibility of every layout panel and button for the state, then calls Refresh. The
	/// card panel is shown in every case.
	/// </summary>
	private void ApplyChestState(ChestState state) {
		switch (state) {
			case ChestState.OnSale: {
				_cardPanel.SetActive(true);
				// Depends on UpdateContains having run earlier in the same UpdateChest pass.
				_containsPanel.SetActive(!_containsEmpty);
				_anotherAnlockInProgressPanel.SetActive(false);
				_unlockInProgressPanel.SetActive(false);
				_buyButton.SetActive(true);
				_openButton.SetActive(false);
				_startUnlockButton.SetActive(false);
				_unlockNowButton.SetActive(false);
				break;
			}

			case ChestState.Unlockable: {
				_cardPanel.SetActive(true);
				_containsPanel.SetActive(!_containsEmpty);
				_anotherAnlockInProgressPanel.SetActive(false);
				_unlockInProgressPanel.SetActive(false);
				_buyButton.SetActive(false);
				_openButton.SetActive(false);
				_startUnlockButton.SetActive(true);
				_unlockNowButton.SetActive(true);
				break;
			}

			// The contains panel is hidden while this or another slot is unlocking, and unlock-now
			// stays available in both cases.
			case ChestState.SelfUnlocking: {
				_cardPanel.SetActive(true);
				_containsPanel.SetActive(false);
				_anotherAnlockInProgressPanel.SetActive(false);
				_unlockInProgressPanel.SetActive(true);
				_buyButton.SetActive(false);
				_openButton.SetActive(false);
				_startUnlockButton.SetActive(false);
				_unlockNowButton.SetActive(true);
				break;
			}

			case ChestState.OtherUnlocking: {
				_cardPanel.SetActive(true);
				_containsPanel.SetActive(false);
				_anotherAnlockInProgressPanel.SetActive(true);
				_unlockInProgressPanel.SetActive(false);
				_buyButton.SetActive(false);
				_openButton.SetActive(false);
				_startUnlockButton.SetActive(false);
				_unlockNowButton.SetActive(true);
				break;
			}

			case ChestState.CanOpen: {
				_cardPanel.SetActive(true);
				_containsPanel.SetActive(!_containsEmpty);
				_anotherAnlockInProgressPanel.SetActive(false);
				_unlockInProgressPanel.SetActive(false);
				_buyButton.SetActive(false);
				_openButton.SetActive(true);
				_startUnlockButton.SetActive(false);
				_unlockNowButton.SetActive(false);
				break;
			}

			default: {
				Debug.LogError("WTF");
				break;
			}
		}

		Refresh();
	}

	/// <summary>
	/// Checks run in order: a store chest is OnSale; a locked chest is CanOpen, then SelfUnlocking,
	/// then Unlockable when no slot is unlocking, else OtherUnlocking.
	/// </summary>
	private ChestState GetChestState() {
		if (!IsLockedChest) {
			return ChestState.OnSale;
		}

		// Must come before IsUnlocking, because CanOpen requires IsUnlocking to be true as well.
		if (CanOpen) {
			return ChestState.CanOpen;
		}

		if (IsUnlocking) {
			return ChestState.SelfUnlocking;
		}
		
		// Reached only when this slot is not the unlocking one, so any value here belongs to
		// another slot.
		if (!LockedChestManager.GetCurrentUnlockingChestIndex().HasValue) {
			return ChestState.Unlockable;
		}

		return ChestState.OtherUnlocking;
	}

	/// <summary>
	/// Turning each layout group off and on again makes it lay out its children anew after their
	/// visibility changed.
	/// </summary>
	private void Refresh() {
		_panelLayoutGroup.SetActive(false);
		_panelLayoutGroup.SetActive(true);
		_buttonLayoutGroup.SetActive(false);
		_buttonLayoutGroup.SetActive(true);
	}

	/// <summary>
	/// Recomputes every displayed value from the managers, so it can run again each tick without
	/// leftover state.
	/// </summary>
	private void UpdateChest() {
		if (_chestIcon.IsAlive()) {
			_chestIcon.sprite = ResourceManager.LoadAsset<Sprite>(ChestData.iconPath);
		}

		if (_medalLevel.IsAlive()) {
			var medalsDescriptionKey = MedalsManager.DescriptionKeyForMedalLevel(MedalLevel);

			var medalsDescription = LocalizationManager.Localize(medalsDescriptionKey);

			// Keeps the localized medal description only up to its first period, so "A. B" shows
			// as "A"; text without a period stays whole.
			var pointIndex = medalsDescription.IndexOf('.');

			if (pointIndex >= 0) {
				medalsDescription = medalsDescription.Substring(0, pointIndex);
			}

			_medalLevel.text = medalsDescription;
		}

		if (_chestName.IsAlive()) {
			_chestName.text = LocalizationManager.Localize(ChestData.locKey);
		}

		if (_goldText.IsAlive()) {
			var minimumGold = ChestLevelData.softCurrencyMin;
			var maximumGold = ChestLevelData.softCurrencyMax;
			_goldText.text = string.Format("{0}-{1}", minimumGold, maximumGold);
		}

		if (_cardText.IsAlive()) {
			_cardText.text = string.Format("x{0}", ChestLevelData.totalCards);
		}

		// Assign Contains
		UpdateContains();

		// Update Pointers
		var selectedSlot = IsLockedChest ? LockedChestIndex : -1;
		// selectedSlot is -1 for store chests, so no pointer matches. For locked slot 2 only
		// _pointers[2] is turned on.
		for (var i = 0; i < _pointers.Length; ++i) {
			if (_pointers[i] != null)
				SetActive(_pointers[i], i == selectedSlot);
		}

		// A store chest is priced by the player's medal level through medalLevelToCost; a locked
		// chest shows unlock data instead.
		if (!IsLockedChest) {
			var storeChestData = StoreChestDataTable.GetValue(ChestId);
			var gemCost = storeChestData.medalLevelToCost[MedalsManager.MedalsLevel];
			_buyCostText.text = CardUtility.GetGemCostString(gemCost);
		}
		else {
			UpdateLockedChestUI();
		}

		// The state is computed last, after UpdateContains has set _containsEmpty for
		// ApplyChestState.
		var chestState = GetChestState();

		ApplyChestState(chestState);
	}
	
	/// <summary>
	/// Logs the audio block name and plays it only when it is not empty.
	/// </summary>
	private void PlaySound() {
		string selectAudioBlock = ChestData.chestSelectAudio;

		Debug.Log("selectAudioBlock: " + selectAudioBlock);
		if (!string.IsNullOrEmpty(selectAudioBlock))
			AudioManager.PlaySFX(selectAudioBlock);
	}

	/// <summary>
	/// Deactivates the unlock panels and the start button through the null-tolerant SetActive
	/// helper.
	/// </summary>
	private void HideUnlockPanels() {
		SetActive(_startUnlockButton, false);
		SetActive(_startUnlockPanel, false);
		SetActive(_unlockInProgressPanel, false);
		SetActive(_anotherAnlockInProgressPanel, false);
	}

	/// <summary>
	/// Hides every odds element, then shows one per rarity whose chance truncates to a positive
	/// whole number.
	/// </summary>
	private void UpdateContains() {
		foreach (var chestInfoContains in _chestInfoContains) {
			SetActive(chestInfoContains.gameObject, false);
		}

		var containsCount = 0;
		// Elements are filled from the last array slot toward the first.
		var containsIndex = _chestInfoContains.Length - 1;

		// With three elements, an artifact chance of 5.7 fills slot 2 as 5, a rare chance of 0.4
		// truncates to 0 and is skipped, and an uncommon chance of 30 fills slot 1.
		var setContainsElement = Functional.Lambda((float chance, RarityType rarity) => {
			var chanceInt = (int)chance;
			if (chanceInt > 0) {
				var contains = _chestInfoContains[containsIndex];
				SetActive(contains.gameObject, true);
				++containsCount;
				contains.SetInfo(chanceInt, rarity);
				--containsIndex;
			}
		});

		// NOTE: This function expect the elements in order of descending rarity.
		setContainsElement(ChestLevelData.artifactChance, RarityType.Legendary);
		setContainsElement(ChestLevelData.rareChance,     RarityType.Rare);
		setContainsElement(ChestLevelData.uncommonChance, RarityType.Uncommon);

		// No chance reached 1 after truncation, so ApplyChestState will hide the contains panel.
		if (containsCount == 0) {
			_containsEmpty = true;
		}
		else {
			_containsEmpty = false;
		}
	}

	private MenuParameters TypedParameters { get { return (MenuParameters)MenuParams; } }

	/// <summary>
	/// Resolves the id anew on each read: for a locked chest, from whatever the slot holds now; for
	/// a store chest, from the parameters.
	/// </summary>
	private string ChestId {
		get {
			if (IsLockedChest) {
				return LockedChestManager.GetChestIdForSlot(TypedParameters.LockedChestIndex);
			}

			return TypedParameters.StoreChestId;
		}
	}

	/// <summary>
	/// Throws InvalidOperationException for store chests, so callers must check IsLockedChest
	/// first.
	/// </summary>
	private int LockedChestIndex {
		get {
			if (!IsLockedChest) {
				throw new InvalidOperationException("Not Displaying Locked Chest");
			}

			return TypedParameters.LockedChestIndex;
		}
	}

	private bool IsLockedChest { get { return TypedParameters.IsLockedChest; } }

	private ChestData ChestData {
		get {
			var chestId = ChestId;
			return FortressDataCache.GetTable<ChestDataTable>().GetValue(chestId);
		}
	}

	/// <summary>
	/// Indexes levelData by MedalLevel, so the level must be a valid index into that chest's level
	/// list.
	/// </summary>
	private ChestLevelData ChestLevelData { get { return ChestData.levelData[MedalLevel]; } }

	/// <summary>
	/// A locked chest uses the level stored with its slot; a store chest uses the player's current
	/// medal level.
	/// </summary>
	private int MedalLevel { get {
		return IsLockedChest ? LockedChestManager.GetLevelForSlot(LockedChestIndex) : MedalsManager.MedalsLevel;
	} }

	/// <summary>
	/// True only when this slot is the unlocking one and GetChestUnlockTime returns zero or less.
	/// </summary>
	private bool CanOpen { get { return IsUnlocking && LockedChestManager.GetChestUnlockTime() <= TimeSpan.Zero; } }

	/// <summary>
	/// True when the manager reports this slot's index as the one currently unlocking; a null index
	/// gives false.
	/// </summary>
	private bool IsUnlocking {
		get {
			var currentUnlockingChestIndex = LockedChestManager.GetCurrentUnlockingChestIndex();

			return (currentUnlockingChestIndex == LockedChestIndex) && currentUnlockingChestIndex.HasValue;
		}
	}

	private StoreChestDataTable StoreChestDataTable { get { return FortressDataCache.GetTable<StoreChestDataTable>(); } }
}
