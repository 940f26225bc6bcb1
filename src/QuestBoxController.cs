/*
 * Fills a quest card from the quest data table and the quest manager's progress, or switches to an
 * empty panel when no quest is set. Setting QuestId redraws the whole card. Setting IsProgressBox,
 * or a change in the manager's cancel flag, decides whether the cancel button shows.
 * AnimateProgress eases the bar and counter between two progress values; it reads the stored id,
 * so QuestId must be set first. All subscriptions live in one CompositeDisposable that is released
 * on destroy.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx.Triggers;
using Zenject;

public class QuestBoxController : MonoBehaviour
{
	[Header("Panels")]
	[SerializeField] GameObject _questPanel;
	[SerializeField] GameObject _noQuestPanel;

	[Header("Quest Panel Contents")]
	[SerializeField] TextMeshProUGUI _title;
	[SerializeField] TextMeshProUGUI _amount;
	[SerializeField] TextMeshProUGUI _description;
	[SerializeField] TextMeshProUGUI _progressText;
	[SerializeField] Image _progressImage;
	[SerializeField] Image _icon;
    
	[SerializeField] Button _cancelButton;
	
	[Header("Icon Images")]
	[SerializeField] Sprite _scIconImage;
	[SerializeField] Sprite _hcIconImage;

	[Inject] ICardUtility CardUtility;
	[Inject] IFortressDataCache FortressDataCache;
	[Inject] ILocalizationManager LocalizationManager;
	[Inject] IQuestManager QuestManager;
	[Inject] IResourceManager ResourceManager;

	const float kProgressAnimationTime = 1f;

	CompositeDisposable _disposables = new CompositeDisposable();
	string _questId;
	bool _cancelEnabled;
	bool _isProgressBox;

	/// <summary>
	/// The setter reads QuestManager, so it must be set after injection.
	/// </summary>
	public bool IsProgressBox
	{
		get { return _isProgressBox; }
		set
		{
			_isProgressBox = value;
			UpdateCancelButton(QuestManager.CanCancelQuest.Value);
		}
	}

	public string QuestId
	{
		private get { return _questId;}
		set
		{
			_questId = value;
			UpdateQuestId(value);
		}
	}

	/// <summary>
	/// Zenject calls this after filling the injected fields. Once the manager is ready, the cancel
	/// button is synced with its current flag, then again on each later change.
	/// </summary>
	[Inject]
	void OnInject()
	{
		_cancelEnabled = true;
		
		QuestManager.WhenReady()
		.Subscribe(_ =>
		{
			UpdateCancelButton(QuestManager.CanCancelQuest.Value);
			
			QuestManager.CanCancelQuest
			.Subscribe(UpdateCancelButton)
			.AddTo(_disposables);
		}).AddTo(_disposables);
	}

	/// <summary>
	/// Cancels at most once per box: the first call clears the guard, and nothing here sets it
	/// back.
	/// </summary>
	public void CancelQuest()
	{
		if (_cancelEnabled)
		{
			_cancelEnabled = false;
			QuestManager.CancelQuest(QuestId);
		}
	}

	void UpdateCancelButton(bool canCancel)
	{ 
		if (_cancelButton.IsNull())
		{
			return;
		}
		
		// A progress box never shows the cancel button, whatever the manager allows.
		_cancelButton.gameObject.SetActive(canCancel && !IsProgressBox);
	}

	void UpdateQuestId(string questId)
	{
		if (String.IsNullOrEmpty(questId))
		{
			_noQuestPanel.SetActive(true);
			_questPanel.SetActive(false);
			// With no quest, the box's parent is moved to the end of its sibling list.
			transform.parent.SetAsLastSibling();
			return;
		}
		
		_noQuestPanel.SetActive(false);
		_questPanel.SetActive(true);

		var questData = FortressDataCache.GetTable<QuestDataTable>().GetValue(questId);

		if (_title.IsAlive())
		{
			_title.text = LocalizationManager.Localize(questData.titleLocKey);
		}

		if (_description.IsAlive())
		{
			_description.text = LocalizationManager.Localize(questData.descriptionLocKey);
		}

		if (_icon.IsAlive())
		{
			// Picks the icon by reward priority: hard currency, then soft currency, then the
			// weapon's card icon, then the chest icon. A quest with none of these logs an error
			// and gets a null sprite.
			_icon.sprite = Functional.Evaluate(() =>
			{
				if (questData.rewards.hardCurrency > 0)
				{
					return _hcIconImage;
				}
				if (questData.rewards.softCurrency > 0)
				{
					return _scIconImage;
				}
				if (!string.IsNullOrEmpty(questData.rewards.weapon))
				{
					var cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(questData.rewards.weapon);
					return ResourceManager.LoadAsset<Sprite>(cardData.cardIconPath);
				}
				if (questData.rewards.chest != null)
				{
					var chestId = (string)questData.rewards.chest;
					var chestData = FortressDataCache.GetTable<ChestDataTable>().GetValue(chestId);
					return ResourceManager.LoadAsset<Sprite>(chestData.iconPath);
				}
				
				Debug.LogError("Missing QuestData Reward!");
				return null;
			});
		}

		if (_amount.IsAlive())
		{
			// Only currency rewards show an amount; weapon and chest rewards leave it empty.
			_amount.text = Functional.Evaluate(() =>
			{
				if (questData.rewards.hardCurrency > 0)
				{
					return questData.rewards.hardCurrency.ToString();
				}
				if (questData.rewards.softCurrency > 0)
				{
					return questData.rewards.softCurrency.ToString();
				}
				return string.Empty;
			});
		}

		var progress = QuestManager.ProgressForQuestId(questId);
		var required = FortressDataCache.GetTable<QuestDataTable>().GetValue(questId).amountToComplete;
		
		if (_progressImage.IsAlive())
		{
			_progressImage.fillAmount = Functional.Evaluate(() =>
			{
				// A required count of zero shows an empty bar instead of dividing by zero;
				// otherwise 3 of 10 gives 0.3.
				if (required == 0)
				{
					return 0f;
				}
				return ((float) progress/ (float)required);
			});
		}

		if (_progressText.IsAlive())
		{
			_progressText.text = FormatProgress(progress, required);
		}
	}

	/// <summary>
	/// Runs the fill and the count up from the earlier progress to the current one.
	/// </summary>
	public void AnimateProgress(int previousProgress, int progress)
	{
		var required = FortressDataCache.GetTable<QuestDataTable>().GetValue(_questId).amountToComplete;
		// Eases out over kProgressAnimationTime. From 2 to 6 with 10 required, the bar runs from
		// 0.2 to 0.6 and the text from 2/10 to 6/10.
		Easing.ObservableEase(Easing.Function.QuadraticEaseOut, kProgressAnimationTime, previousProgress, progress).Subscribe(value =>
		{
			if (_progressImage.IsAlive() && required != 0)
			{
				_progressImage.fillAmount = value / required;
			}
			if (_progressText.IsAlive())
			{
				_progressText.text = FormatProgress(Mathf.RoundToInt(value), required);
			}
		}).AddTo(_disposables);
	}

	/// <summary>
	/// Clamps the shown progress to the requirement, so 12 of 10 reads "10/10".
	/// </summary>
	string FormatProgress(int progress, int required)
	{ 
		return string.Format("{0}/{1}", Mathf.Min(progress, required), required);
	}

	void OnDestroy()
	{
		_disposables.Dispose();
	}
}
