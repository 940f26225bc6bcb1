using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;
using Zenject;

/// <summary>
/// Three quest slots loaded from save data. Progress is counted here, one step per level-up of the
/// quest's kind; a quest that reaches its amount is reported as completed. The server answers with
/// the rewards and the quests for the slots (QuestCompletionResults).
/// </summary>
public class QuestManager : IQuestManager, IDisposable
{
	const int kSlotCount = 3;

	// Injected first: WhenReady needs only these, and it can be called while the other fields are
	// still being resolved (the startup graph is circular).
	[Inject] IFortressDataCache FortressDataCache;
	[Inject] IUpdateManager UpdateManager;
	[Inject] ICurrencyManager CurrencyManager;
	[Inject] IDesignDataManager DesignDataManager;
	[Inject] IGameSparksManager GameSparksManager;
	[Inject] IPlayerLevelManager PlayerLevelManager;
	[Inject] ISaveDataManager SaveDataManager;
	[Inject] IServerTime ServerTime;

	IDecksManager DecksManager;
	IFrontEndMessageManager FrontEndMessageManager;

	QuestManagerData _questManagerData;
	readonly ReactiveProperty<string>[] _questInSlot = new ReactiveProperty<string>[kSlotCount];
	readonly ReactiveProperty<QuestProgressChange>[] _questProgressInSlot = new ReactiveProperty<QuestProgressChange>[kSlotCount];
	readonly ReactiveProperty<bool> _canCancelQuest = new ReactiveProperty<bool>();
	readonly CompositeDisposable _disposables = new CompositeDisposable();

	public QuestManager()
	{
		// The results screen looks these ids up once a hero level-up has waited for them, so they are
		// never null.
		PendingChestRewardId = string.Empty;
		PendingWeaponRewardId = string.Empty;
		for (int i = 0; i < kSlotCount; i++)
		{
			_questInSlot[i] = new ReactiveProperty<string>();
			_questProgressInSlot[i] = new ReactiveProperty<QuestProgressChange>();
		}
	}

	public IObservable<Unit> WhenReady()
	{
		return Observable.WhenAll(
			FortressDataCache.WhenReady(),
			UpdateManager.WhenAsObservable(() => QuestsUpdated));
	}

	public bool QuestsUpdated { get; private set; }

	public string PendingChestRewardId { get; set; }

	public string PendingWeaponRewardId { get; set; }

	public ReadOnlyReactiveProperty<bool> CanCancelQuest
	{
		get { return _canCancelQuest.ToReadOnlyReactiveProperty(); }
	}

	public ReadOnlyReactiveProperty<string> QuestInSlot(int questIndex)
	{
		return _questInSlot[questIndex].ToReadOnlyReactiveProperty();
	}

	public ReadOnlyReactiveProperty<QuestProgressChange> QuestProgressInSlot(int questIndex)
	{
		return _questProgressInSlot[questIndex].ToReadOnlyReactiveProperty();
	}

	public int ProgressForQuestId(string questId)
	{
		int progress;
		Data.Progress.TryGetValue(questId, out progress);
		return progress;
	}

	public int LoopingIndexForQuestId(string questId)
	{
		return Array.IndexOf(Data.LoopingIds, questId);
	}

	/// <summary>
	/// The server answers with the quests for the slots and any rewards the match completed.
	/// </summary>
	public void MatchPlayed(bool win, bool tutorial)
	{
		GameSparksManager.SendRequest("QuestManager", "MatchPlayed", "win", win.ToString(), "tutorial", tutorial.ToString())
			.Select(JsonConvert.DeserializeObject<QuestCompletionResults>)
			.Subscribe(results => ReceiveQuestResults(results, true))
			.AddTo(_disposables);
	}

	public void PlayerLevelUp()
	{
		Progress(CompleteConditionType.PlayerLevel);
	}

	public void MedalLevelUp()
	{
		Progress(CompleteConditionType.PlayerMedal);
	}

	public void HeroLevelUp()
	{
		Progress(CompleteConditionType.HeroLevel);
	}

	/// <summary>
	/// Credits each rewarded quest and takes the server's quests for the slots. Missing fields
	/// leave things as they are.
	/// </summary>
	public void ReceiveQuestResults(QuestCompletionResults questResults, bool updatePendingRewards = false)
	{
		if (questResults.rewards != null)
		{
			foreach (var pair in questResults.rewards)
			{
				var questRewards = QuestDataTable.GetValue(pair.Key).rewards;
				var reward = pair.Value;

				CurrencyManager.CreditHardCurrency(reward.hardCurrency, CreditReason.QuestReward);
				CurrencyManager.CreditSoftCurrency(reward.softCurrency, CreditReason.QuestReward);
				PlayerLevelManager.AwardPlayerXp(reward.playerXP);
				if (reward.cards != null)
				{
					DecksManager.AwardCards(reward.cards);
				}
				if (reward.chest != null)
				{
					DecksManager.OpenChest(questRewards.chest, CreditReason.QuestReward, Observable.Return(reward.chest));
				}

				if (updatePendingRewards)
				{
					PendingChestRewardId = questRewards.chest ?? string.Empty;
					PendingWeaponRewardId = questRewards.weapon ?? string.Empty;
				}
			}
		}

		if (questResults.loopingIds != null)
		{
			for (int i = 0; i < kSlotCount; i++)
			{
				var questId = questResults.loopingIds[i];
				var previousQuestId = Data.LoopingIds[i];
				if (questId != previousQuestId)
				{
					// The quest leaving the slot starts from nothing if it comes back.
					if (previousQuestId != null)
					{
						Data.Progress.Remove(previousQuestId);
					}
					SetSlot(i, questId);
				}
			}
		}

		if (questResults.cancelQuestTime != 0)
		{
			Data.CancelQuestTime = questResults.cancelQuestTime;
		}
	}

	/// <summary>
	/// Refused while the cancel cooldown runs; the slot stays empty until the server sends a quest.
	/// </summary>
	public void CancelQuest(string questId)
	{
		var slot = LoopingIndexForQuestId(questId);
		if (!_canCancelQuest.Value || slot < 0)
		{
			return;
		}

		Data.CancelQuestTime = ServerTime.ToTimeStamp(ServerTime.Time);
		Data.Progress.Remove(questId);
		SetSlot(slot, null);

		GameSparksManager.SendRequest("QuestManager", "CancelQuest", "questId", questId)
			.Select(JsonConvert.DeserializeObject<QuestCompletionResults>)
			.Subscribe(results => ReceiveQuestResults(results))
			.AddTo(_disposables);
	}

	public void ResetQuestTimes()
	{
		Data.CancelQuestTime = 0;
		GameSparksManager.SendRequest("QuestManager", "ResetQuestTimes").Subscribe().AddTo(_disposables);
	}

	public void Dispose()
	{
		_disposables.Dispose();
	}

	/// <summary>
	/// These two lead back to FrontEndMessageManager, whose OnInject calls WhenReady, so they are
	/// taken once every field is set.
	/// </summary>
	[Inject]
	void OnInject(IDecksManager decksManager, IFrontEndMessageManager frontEndMessageManager)
	{
		DecksManager = decksManager;
		FrontEndMessageManager = frontEndMessageManager;

		Observable.WhenAll(SaveDataManager.WhenReady(), DesignDataManager.WhenReady())
			.Subscribe(_ =>
			{
				_questManagerData = JsonConvert.DeserializeObject<QuestManagerData>(SaveDataManager.GetJSON("QuestManagerData"));
				for (int i = 0; i < kSlotCount; i++)
				{
					SetSlot(i, Data.LoopingIds[i]);
				}
				QuestsUpdated = true;

				PlayerLevelManager.ObserveLevelUpPlayer()
					.Subscribe(__ => PlayerLevelUp())
					.AddTo(_disposables);

				UpdateManager.UpdateAsObservable()
					.Subscribe(__ => _canCancelQuest.Value = ServerTime.Time >= ServerTime.FromTimeStamp(Data.CancelQuestTime) + CancelCooldown)
					.AddTo(_disposables);
			})
			.AddTo(_disposables);
	}

	/// <summary>
	/// One step for each slotted quest of the type, up to its amount; reaching it completes the
	/// quest once.
	/// </summary>
	void Progress(CompleteConditionType completeType)
	{
		for (int i = 0; i < kSlotCount; i++)
		{
			var questId = Data.LoopingIds[i];
			if (string.IsNullOrEmpty(questId))
			{
				continue;
			}

			var questData = QuestDataTable.GetValue(questId);
			var previous = ProgressForQuestId(questId);
			if (questData.completeType != completeType || previous >= questData.amountToComplete)
			{
				continue;
			}

			var current = previous + 1;
			Data.Progress[questId] = current;
			_questProgressInSlot[i].Value = new QuestProgressChange(previous, current);

			if (current >= questData.amountToComplete)
			{
				CompleteQuest(questId);
			}
		}
	}

	void CompleteQuest(string questId)
	{
		FrontEndMessageManager.AddQuestCompletion(questId);

		GameSparksManager.SendRequest("QuestManager", "CompleteQuest", "questId", questId)
			.Select(JsonConvert.DeserializeObject<QuestCompletionResults>)
			.Subscribe(results => ReceiveQuestResults(results, true))
			.AddTo(_disposables);
	}

	void SetSlot(int index, string questId)
	{
		Data.LoopingIds[index] = questId;
		_questInSlot[index].Value = questId;

		var progress = string.IsNullOrEmpty(questId) ? 0 : ProgressForQuestId(questId);
		_questProgressInSlot[index].Value = new QuestProgressChange(progress, progress);
	}

	/// <summary>
	/// Design value "QuestManager.CancelCooldown".
	/// </summary>
	TimeSpan CancelCooldown
	{
		get { return DesignDataManager.GetCachedValue<TimeSpan>("QuestManager.CancelCooldown"); }
	}

	QuestDataTable QuestDataTable
	{
		get { return FortressDataCache.GetTable<QuestDataTable>(); }
	}

	QuestManagerData Data
	{
		get { return _questManagerData; }
	}

	[Serializable]
	public class QuestManagerData
	{
		public string[] LoopingIds = new string[kSlotCount];
		public Dictionary<string, int> Progress = new Dictionary<string, int>();
		public long CancelQuestTime;
	}
}
