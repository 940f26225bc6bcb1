/*
 * Drives the chest slot chosen by _chestIndex. Once both the chest manager and localization are
 * ready, each update tick picks one of four states. The slot is empty when it has no chest id,
 * locked when it is not the chest being unlocked, in progress while its unlock time remaining is
 * above zero, and open once that time reaches zero. Each Show method first hides the other state
 * objects through HideAll, then shows its own parent and sets its background sprite and button
 * interactability. A click opens the chest info menu, except for an unlocking chest whose time has
 * run out, which is opened directly.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PlayerLockedChest : MonoBehaviour
{
	/// <summary>
	/// Slot number passed to the manager for the id and level queries, and compared with the index
	/// currently being unlocked.
	/// </summary>
	[SerializeField]
	private int _chestIndex;

	[SerializeField]
	private Button _button;

	[SerializeField]
	private Image _chestIcon;

	[SerializeField]
	private TextMeshProUGUI _medalLevel;

	[SerializeField]
	private GameObject _medalLevelParent;

	[Header("Empty")]
	[SerializeField]
	private GameObject _emptyParent;

	[Header("Locked Chest")]
	[SerializeField]
	private GameObject _lockedChestParent;

	[SerializeField]
	private TextMeshProUGUI _lockedTimeText;

	[Header("Open Chest")]
	[SerializeField]
	private GameObject _openChestParent;

	[Header("In Progress Chest")]
	[SerializeField]
	private GameObject _inProgressChestParent;

	[SerializeField]
	private TextMeshProUGUI _inProgressTimeText;

	[Header("State Background")]
	[SerializeField]
	private Image _stateBackgroundImage;

	[Header("Chest State Backgrounds")]
	[SerializeField]
	private Sprite _emptyChestBackground;

	[SerializeField]
	private Sprite _lockedChestBackground;

	[SerializeField]
	private Sprite _openChestBackground;

	[SerializeField]
	private Sprite _inProgressChestBackground;

	/// <summary>
	/// Built on the first HideAll call; lists every object that any state may show.
	/// </summary>
	private List<GameObject> _toHide;

	/// <summary>
	/// Cached by ShakeAnimation on first use, from the first AnimationPeriodicPlayback found among
	/// the children.
	/// </summary>
	private AnimationPeriodicPlayback _shakeAnimation_internal;

	/// <summary>
	/// Remaining time last written to the in-progress label. The other states clear it, so a new
	/// countdown always writes its first value.
	/// </summary>
	private TimeSpan? _lastInProgressTimespan;

	[Inject]
	private ICardUtility CardUtility;

	[Inject]
	private IFortressDataCache FortressDataCache;

	[Inject]
	private ILocalizationManager LocalizationManager;

	[Inject]
	private ILockedChestManager LockedChestManager;

	[Inject]
	private IMenuStack MenuStack;

	[Inject]
	private IResourceManager ResourceManager;

	[Inject]
	private IUpdateManager UpdateManager;

	[Inject]
	private IMedalsManager MedalsManager;

	private CompositeDisposable _disposables = new CompositeDisposable();

	private string ChestId
	{
		get
		{
			return this.LockedChestManager.GetChestIdForSlot(this._chestIndex);
		}
	}

	private string ChestLevelDescription
	{
		get
		{
			int levelForSlot = this.LockedChestManager.GetLevelForSlot(this._chestIndex);
			return this.MedalsManager.DescriptionKeyForMedalLevel(levelForSlot);
		}
	}

	private bool IsUnlocking
	{
		get
		{
			int? currentUnlockingChestIndex = this.LockedChestManager.GetCurrentUnlockingChestIndex();
			// True only when an index is being unlocked and that index equals this slot. With no
			// index, the default 0 may still match slot 0, but HasValue then returns false.
			return (currentUnlockingChestIndex.GetValueOrDefault() != this._chestIndex ? false : currentUnlockingChestIndex.HasValue);
		}
	}

	private AnimationPeriodicPlayback ShakeAnimation
	{
		get
		{
			if (this._shakeAnimation_internal.IsNull())
			{
				this._shakeAnimation_internal = this.GetComponentInChildren<AnimationPeriodicPlayback>();
			}
			return this._shakeAnimation_internal;
		}
	}

	private TimeSpan UnlockTime
	{
		get
		{
			int value = this.FortressDataCache.GetTable<ChestDataTable>().GetValue<string, ChestData>(this.ChestId).unlockTime;
			// The chest table stores the unlock time in seconds, so a value of 3600 gives one
			// hour.
			return TimeSpan.FromSeconds((double)value);
		}
	}

	private TimeSpan UnlockTimeRemaining
	{
		get
		{
			// The manager call takes no slot. In this class it is read only after IsUnlocking has
			// confirmed this slot is the one unlocking.
			return this.LockedChestManager.GetChestUnlockTime();
		}
	}

	public PlayerLockedChest()
	{
	}

	private void ChestClicked()
	{
		// This mirrors OnUpdate: locked and in-progress chests open the info menu, and only a
		// finished unlock opens the chest.
		if (!this.IsUnlocking)
		{
			this.MenuStack.PushMenu("Menus/ChestInfoMenu", new ChestInfoController.MenuParameters(this._chestIndex), false);
			return;
		}
		if (this.UnlockTimeRemaining > TimeSpan.Zero)
		{
			this.MenuStack.PushMenu("Menus/ChestInfoMenu", new ChestInfoController.MenuParameters(this._chestIndex), false);
			return;
		}
		this.LockedChestManager.OpenNow(this._chestIndex);
	}

	private void HideAll(params GameObject[] ignore)
	{
		if (this._toHide.IsNull())
		{
			this._toHide = new List<GameObject>()
			{
				this._chestIcon.gameObject,
				this._medalLevel.gameObject,
				this._medalLevelParent,
				this._emptyParent,
				this._lockedChestParent,
				this._openChestParent,
				this._inProgressChestParent
			};
		}
		foreach (GameObject current in this._toHide)
		{
			// Objects passed in ignore are left as they are, neither hidden nor shown.
			if (Array.IndexOf<GameObject>(ignore, current) != -1)
			{
				continue;
			}
			this.SetActive(current, false);
		}
	}

	private void OnDestroy()
	{
		this._disposables.Dispose();
	}

	private void OnUpdate()
	{
		if (string.IsNullOrEmpty(this.ChestId))
		{
			this.ShowEmpty();
			return;
		}
		if (!this.IsUnlocking)
		{
			this.ShowLockedChest();
			return;
		}
		if (this.UnlockTimeRemaining > TimeSpan.Zero)
		{
			this.ShowInProgressChest();
			return;
		}
		this.ShowOpenChest();
	}

	private void SetActive(GameObject obj, bool active)
	{
		// SetActive is called only on a real change, so calls made every tick don't touch objects
		// already in the wanted state.
		if (obj.activeSelf != active)
		{
			obj.SetActive(active);
		}
	}

	private void ShowChest(GameObject ignoreObject, bool shake)
	{
		this._stateBackgroundImage.sprite = this._emptyChestBackground;
		// The icon and medal level are kept out of HideAll, so repeated ticks in a chest state
		// don't turn them off and on again.
		this.HideAll(new GameObject[] { ignoreObject, this._medalLevel.gameObject, this._chestIcon.gameObject });
		this.SetActive(this._medalLevel.gameObject, true);
		this._medalLevelParent.SetActive(true);
		string str = this.LocalizationManager.Localize(this.ChestLevelDescription);
		// Only the text before the first period is kept, the same trim NotFoundPanel applies.
		int num = str.IndexOf('.');
		if (num >= 0)
		{
			str = str.Substring(0, num);
		}
		this._medalLevel.text = str;
		// Only the open state passes true, so only a chest ready to open shakes.
		this.ShakeAnimation.ShakeEnabled = shake;
		if (!this._chestIcon.gameObject.activeSelf)
		{
			this.SetActive(this._chestIcon.gameObject, true);
		}
		// The icon path comes from the chest table and is loaded again on every tick that shows a
		// chest.
		string value = this.FortressDataCache.GetTable<ChestDataTable>().GetValue<string, ChestData>(this.ChestId).iconPath;
		this._chestIcon.sprite = this.ResourceManager.LoadAsset<Sprite>(value);
	}

	private void ShowEmpty()
	{
		this.HideAll(new GameObject[] { this._emptyParent });
		// Clearing this makes the next in-progress state write its label on its first tick.
		this._lastInProgressTimespan = null;
		this.SetActive(this._emptyParent, true);
		this._button.interactable = false;
		this._stateBackgroundImage.sprite = this._emptyChestBackground;
		this._medalLevelParent.SetActive(false);
	}

	private void ShowInProgressChest()
	{
		this.ShowChest(this._inProgressChestParent, false);
		this.SetActive(this._inProgressChestParent, true);
		if (this._inProgressTimeText != null)
		{
			TimeSpan unlockTimeRemaining = this.UnlockTimeRemaining;
			// The label is rewritten only when the time has dropped below the last value written.
			// For example, 90 s followed by 89.4 s rewrites it, while a larger value is skipped
			// until another state clears the record.
			if (!this._lastInProgressTimespan.HasValue || this._lastInProgressTimespan.Value > unlockTimeRemaining)
			{
				this._inProgressTimeText.text = this.LocalizationManager.ToReadableString(unlockTimeRemaining);
				this._lastInProgressTimespan = new TimeSpan?(unlockTimeRemaining);
			}
		}
		this._button.interactable = true;
		this._stateBackgroundImage.sprite = this._inProgressChestBackground;
	}

	private void ShowLockedChest()
	{
		this.ShowChest(this._lockedChestParent, false);
		this._lastInProgressTimespan = null;
		this.SetActive(this._lockedChestParent, true);
		this._button.interactable = true;
		this._stateBackgroundImage.sprite = this._lockedChestBackground;
	}

	private void ShowOpenChest()
	{
		this.ShowChest(this._openChestParent, true);
		this._lastInProgressTimespan = null;
		this.SetActive(this._openChestParent, true);
		this._button.interactable = true;
		this._stateBackgroundImage.sprite = this._openChestBackground;
	}

	private void Start()
	{
		// Update ticks and clicks are wired only after WhenAll has seen both readiness signals, so
		// OnUpdate never runs before the manager and localization are ready.
		Observable.WhenAll(new IObservable<Unit>[] { this.LockedChestManager.WhenReady(), this.LocalizationManager.WhenReady() }).Subscribe<Unit>((Unit _) => {
			this.UpdateManager.UpdateAsObservable().Subscribe<Unit>((Unit __) => this.OnUpdate()).AddTo(this._disposables);
			this._button.OnClickAsObservable().Subscribe<Unit>((Unit __) => this.ChestClicked()).AddTo(this._disposables);
		}).AddTo(this._disposables);
	}
}
