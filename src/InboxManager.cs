using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zenject;

/// <summary>
/// Keeps a local cache of reward and info messages and mirrors the server's unread counts,
/// refreshing them whenever progress that can produce new messages changes.
/// </summary>
public class InboxManager : IInboxManager, IDisposable
{
    [Inject] private IBattleEventsManager BattleEventsManager;
    [Inject] private ICurrencyManager CurrencyManager;
    [Inject] private IDecksManager DecksManager;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IGameSparksManager GameSparksManager;
    [Inject] private IPlayerLevelManager PlayerLevelManager;
    [Inject] private ISaveDataManager SaveDataManager;
    [Inject] private IContsetManager ContestManager;
    [Inject] private ILeagueManager LeaguesManager;
    [Inject] private ISocialManager SocialManager;
    [Inject] private IQuestManager QuestManager;
    [Inject] private SmartConsole SmartConsole;
    [Inject] private IAudioManager AudioManager;
    [Inject] private IMenuStack MenuStack;
    [Inject] private ITimerManager TimerManager;
    [Inject] private IFrontEndMessageManager FrontEndMessageManager;
    [Inject] private IUpdateManager UpdateManager;

    private int _newMessagesCount;
    private int _newRewardMessagesCount;
    private int _newInfoMessagesCount;
    private readonly CompositeDisposable _disposables = new CompositeDisposable();
    private readonly List<RewardMessage> _rewardMessages = new List<RewardMessage>();
    private readonly List<InfoMessage> _infoMessages = new List<InfoMessage>();

    private bool _chestPending;
    
    public int NewMessagesCount
    {
        get { return _newMessagesCount; }
        // Setters raise their change event only when the value actually differs, so repeated
        // refreshes with the same counts stay silent.
        private set
        {
            if (_newMessagesCount == value)
            {
                return;
            }

            _newMessagesCount = value;
            Functional.SafeEvaluate(NewMessagesCountChanged, _newMessagesCount);
        }
    }

    public int NewRewardMessagesCount
    {
        get { return _newRewardMessagesCount; }
        private set
        {
            if (_newRewardMessagesCount == value)
            {
                return;
            }

            _newRewardMessagesCount = value;
            Functional.SafeEvaluate(NewRewardMessagesCountChanged, _newRewardMessagesCount);
        }
    }

    public int NewInfoMessagesCount
    {
        get { return _newInfoMessagesCount; }
        private set
        {
            if (_newInfoMessagesCount == value)
            {
                return;
            }

            _newInfoMessagesCount = value;
            Functional.SafeEvaluate(NewInfoMessagesCountChanged, _newInfoMessagesCount);
        }
    }

	private event Action<int> NewMessagesCountChanged;
	private event Action<int> NewRewardMessagesCountChanged;
	private event Action<int> NewClanMessagesCountChanged;
	private event Action<int> NewInfoMessagesCountChanged;
	private event Action<string> MessageDeleted;
	
    public IObservable<int> ObserveNewMessagesCountChanged()
    {
        return Observable.FromEvent<int>(e => NewMessagesCountChanged += e, e => NewMessagesCountChanged -= e);
    }

    public IObservable<int> ObserveNewClanMessagesCountChanged()
    {
        return Observable.FromEvent<int>(e => NewClanMessagesCountChanged += e, e => NewClanMessagesCountChanged -= e);
    }

    public IObservable<int> ObserveNewInfoMessagesCountChanged()
    {
        return Observable.FromEvent<int>(e => NewInfoMessagesCountChanged += e, e => NewInfoMessagesCountChanged -= e);
    }

    public IObservable<int> ObserveNewRewardMessagesCountChanged()
    {
        return Observable.FromEvent<int>(e => NewRewardMessagesCountChanged += e, e => NewRewardMessagesCountChanged -= e);
    }
    
    public IObservable<string> ObserveMessageDeleted()
    {
        return Observable.FromEvent<string>(e => MessageDeleted += e, e => MessageDeleted -= e);
    }

    public IObservable<bool> MarkAsRead(InboxMessageType messageType)
	{
		// The returned observable and the inbox refresh share one request; the refresh fires on
		// the same response so unread counts follow the read mark.
		var request = GameSparksManager.SendRequest("InboxManager", "MarkViewedMessages", new object[]
		{
			"messageType", (int)messageType
		});
		
	    request.Subscribe(UpdateInbox).AddTo(_disposables);

		return request.Select(response =>
		{
			JToken result;
			// A response without a "result" field raises an error through the observable rather
			// than returning false.
			if(!JObject.Parse(response).TryGetValue("result", out result))
			{
				throw new Exception("InboxManager.MarkAsRead : field result is not parsed");
			}
			
			return result.ToObject<bool>();
		});
    }

    public IObservable<bool> ObtainReward(string id)
    {
        // If the id is not cached, reward is null and the ChestIds access below throws before
        // anything is credited.
        var reward = _rewardMessages.FirstOrDefault(m => m.Id.Equals(id));

        // The request is built first so the chest opening can be fed from the same server
        // response.
        var inboxResponse = ObtainRewardRequest(id);

        if (reward.ChestIds.Count > 0)
        {
            // Only the first chest id is opened; any further ids in the message are not handled
            // here.
            var chestId = string.Copy(reward.ChestIds[0]);
            // An empty response list passes null as the chest contents.
            ObtainChest(chestId, inboxResponse.Select(response => response.Count > 0 ? response[0].OpenChest : null));
        }

        // Currency is credited locally right away, before the server confirms; the combined free
        // and paid amounts come from RewardMessage.
        CurrencyManager.CreditHardCurrency(reward.HardCurrency, CreditReason.EventReward);
        CurrencyManager.CreditSoftCurrency(reward.SoftCurrency, CreditReason.EventReward);

        // Removing the message from the cache happens immediately, so a second call with the same
        // id finds nothing.
        _rewardMessages.Remove(reward);

        inboxResponse.Subscribe(_ =>
            {
				// The refresh and the deletion event wait for the server reply, so listeners only
				// hear of deletion after confirmation.
				UpdateInbox();
				Functional.SafeEvaluate(MessageDeleted, id);
            }).AddTo(_disposables);

        return inboxResponse.Select(response => response != null);
    }

    /// <summary>
    /// Message type 0 selects reward messages on the server, as 2 selects info messages below.
    /// </summary>
    public IObservable<List<RewardMessage>> GetRewardMessages(int startIndex, int endIndex)
    {
        var request = GameSparksManager.SendRequest("InboxManager", "GetMessages", new object[]
        {
            "messageType", 0,
            "startIndex", startIndex,
            "endIndex", endIndex
        });

        return request.Select(response =>
        {
            JToken result;
            if(!JObject.Parse(response).TryGetValue("result", out result))
            {
                throw new Exception("InboxManager.GetRewardMessages : field result is not parsed");
            }

            var messages = result.ToObject<List<RewardMessage>>();

            if (messages != null)
            {
                // The server page is reversed before caching; fetched pages are appended, so
                // fetching the same range twice duplicates cached entries.
                messages.Reverse();
                _rewardMessages.AddRange(messages);
            }

            return messages;
        });
    }

    public IObservable<List<InfoMessage>> GetInfoMessages(int startIndex, int endIndex)
    {
        var request = GameSparksManager.SendRequest("InboxManager", "GetMessages", new object[]
        {
            "messageType", 2,
            "startIndex", startIndex,
            "endIndex", endIndex
        });

        return request.Select(response =>
        {
            JToken result;
            if(!JObject.Parse(response).TryGetValue("result", out result))
            {
                throw new Exception("InboxManager.GetRewardMessages : field result is not parsed");
            }

            var messages = result.ToObject<List<InfoMessage>>();

            if (messages != null)
            {
                messages.Reverse();
                _infoMessages.AddRange(messages);
            }

            return messages;
        });
    }

    public void UpdateInbox()
	{
        // A failed request only logs; the current counts stay as they were.
        GameSparksManager.SendRequest("InboxManager", "UpdateInbox", (result, response) =>
        {
            if(!result)
            {
                UnityEngine.Debug.Log("InboxManager_UpdateInbox: Failed");
				return;
            }

			JToken inboxData;
			if(!JObject.Parse(response).TryGetValue("result", out inboxData))
			{
				throw new Exception("InboxManager.UpdateInbox : field result is not parsed");
			}

			var updateResponse = inboxData.ToObject<InboxUpdateResponse>();
			// A null payload leaves the counts unchanged.
			OnUpdated(updateResponse);
		});
    }

    private IObservable<List<RewardDataResponse>> ObtainRewardRequest(string id)
    {
        var request = GameSparksManager.SendRequest("InboxManager", "ObtainReward", new object[]
        {
            "messageId", id
        });

        return request.Select(response =>
        {
			JToken result;
			if(!JObject.Parse(response).TryGetValue("result", out result))
			{
				throw new Exception("InboxManager.ObtainReward : field result is not parsed");
			}
			
            var boughtItems = result.ToObject<List<RewardDataResponse>>();
			
			return boughtItems;
        });
    }

	[Inject]
    private void OnInject()
    {
        // The first refresh waits until every listed manager reports ready; the events below
        // trigger later refreshes.
        Observable.WhenAll(
                SaveDataManager.WhenReady(),
                FortressDataCache.WhenReady(),
                GameSparksManager.WhenReady(),
                DecksManager.WhenReady(),
                PlayerLevelManager.WhenReady(),
                CurrencyManager.WhenReady())
		.Subscribe(_ => UpdateInbox())
		.AddTo(_disposables);

        BattleEventsManager.ObserveAnyMatchEnded()
            .Subscribe(_ => UpdateInbox())
            .AddTo(_disposables);

        UpdateManager.UpdateAsObservable()
            .Subscribe(_ => OnUpdate())
            .AddTo(_disposables);

        DecksManager.ObserveAnyCardUpgraded()
            .Subscribe(_ => UpdateInbox())
            .AddTo(_disposables);

        PlayerLevelManager.ObserveLevelUpPlayer()
            .Subscribe(_ => UpdateInbox())
            .AddTo(_disposables);

        ContestManager.ObserveContestChanged()
            .Subscribe(_ => UpdateInbox())
            .AddTo(_disposables);

        LeaguesManager.ObserveLeagueChanged()
            .Subscribe(_ => UpdateInbox())
            .AddTo(_disposables);
    }

    /// <summary>
    /// All three counts come from one server response, each raising its own event only if it
    /// changed.
    /// </summary>
    private void OnUpdated(InboxUpdateResponse response)
    {
        if (response == null)
        {
            return;
        }

        NewRewardMessagesCount = response.RewardMessagesCount;
        NewInfoMessagesCount = response.InfoMessagesCount;
        NewMessagesCount = response.NewMessagesCount;
    }

    private void ObtainChest(string chestId, IObservable<OpenChest> chest)
    {
        // The chest flag is set only when the open sequence completes, not on each emitted item.
        DecksManager.OpenChest(chestId, CreditReason.StorePurchase, chest, string.Empty)
            .DoOnCompleted(OnChestOpenedResponse)
            .Subscribe()
            .AddTo(_disposables);
    }

    private void OnChestOpenedResponse()
    {
        _chestPending = true;
    }

    /// <summary>
    /// Runs every frame. While a chest is pending it closes the inbox popup, and stops waiting once
    /// the chest opening screen is on top.
    /// </summary>
    public void OnUpdate()
    {
        if (!_chestPending || MenuStack.CurrentMenu == null)
        {
            return;
        }

        if (MenuStack.CurrentMenu.GetComponent<ChestOpenController>())
        {
            _chestPending = false;
            return;
        }

        if (MenuStack.CurrentMenu.GetComponent<InboxPopupController>())
        {
            MenuStack.PopMenu(false);
        }
    }
    /// <summary>
    /// Disposing ends every subscription, including in-flight requests' callbacks.
    /// </summary>
    public void Dispose()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
    }
}
