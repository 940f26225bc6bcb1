/*
 * Tracks the tokens that fill a chest, the chest's cooldown, and opening it through the game
 * server. State is read from saved JSON once save data is ready and exposed through TokensCount,
 * whose setter clamps the value and notifies subscribers. Opening resets the tokens, starts a
 * local cooldown at once and hands a request to the decks manager; the server's response then
 * replaces the unlock time. Callers should wait for WhenReady, because most members read Data,
 * which is null until loading finishes.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using Newtonsoft.Json;

public class ChestTokensManager : IChestTokensManager, IDisposable
{
    [Zenject.Inject]
    IInstanceProvider IInstanceProvider;

    [Zenject.Inject]
    IGameSparksManager GameSparksManager;

    [Zenject.Inject]
    IMenuStack MenuStack;

    [Zenject.Inject]
    IServerTime ServerTime;

    [Zenject.Inject]
    IDesignDataManager DesignDataManager;

    [Zenject.Inject]
    IUpdateManager UpdateManager;

    [Zenject.Inject]
    ISaveDataManager SaveDataManager;

    IDecksManager DecksManager;

    TokensManagerData _TokensManagerData;

    TokensManagerData Data { get { return _TokensManagerData; } }

    /// <summary>
    /// Stored in Data as a server timestamp and converted through ServerTime in both directions.
    /// </summary>
    DateTime UnlockTime
    {
        get { return ServerTime.FromTimeStamp(Data.UnlockTime);}
        set { Data.UnlockTime =  ServerTime.ToTimeStamp(value); }
    }

    const string kTokenChestId = "Chest_G";

    CompositeDisposable _disposables = new CompositeDisposable();

    public ChestTokensManager()
    {
    }

    [Zenject.Inject]
    void OnInject(DecksManagersFactory DecksManagersFactory)
    {
        DecksManager = DecksManagersFactory.Create();

        SaveDataManager.WhenReady()
            .Subscribe(() =>
            {
                var json = SaveDataManager.GetJSON("ChestTokensManagerData");
                _TokensManagerData = JsonConvert.DeserializeObject<TokensManagerData>(json);

                Functional.SafeEvaluate(_TokensCountChanged, Data.TokensCount);
            })
            .AddTo(_disposables);
    }

    public IObservable<Unit> WhenReady()
    {
        // Completes once Data is loaded and design data is ready.
        return Observable.WhenAll(UpdateManager.WhenAsObservable(() => Data != null),
            DesignDataManager.WhenReady()
            );
    }

    public bool CanOpenChest
    {
        get
        {
            // The chest opens only with no cooldown and a full count, such as 12 of 12 tokens.
            return !CooldownRemaining.HasValue && TokensCount == MaxTokensCount;
        }
    }

    public void OpenChest()
    {
        var game = IInstanceProvider.Get<IFrontEndGameState>();
        if (game != null)
        {
            game.FreezeBattleButtonForAMoment();    
        }
        
        TokensCount = 0;

        // Sets the cooldown locally, so CooldownRemaining has a value before the server answers.
        UnlockTime = ServerTime.Time + CooldownLength;

        var request = GameSparksManager.SendRequest(nameof(ChestTokensManager), "OpenChest")
            .Select(responseString =>
            {
                var response = JsonConvert.DeserializeObject<OpenChestResponse>(responseString);

                // The server's unlock time overrides the local estimate.
                Data.UnlockTime = response.UnlockTime;

                return response.OpenChest;
            });

        DecksManager.OpenChest(kTokenChestId, CreditReason.MedalsChest, request, string.Empty);
    }

    public void AwardTokens(int amount)
    {
        // Tokens earned during the cooldown are discarded.
        if (CooldownRemaining.HasValue)
        {
            return;
        }

        TokensCount += amount;
    }

    /// <summary>
    /// Design-data values, with defaults of 12 tokens and a 12-hour cooldown.
    /// </summary>
    public int MaxTokensCount { get { return DesignDataManager.GetCachedValue<int>(nameof(ChestTokensManager) + "." + nameof(MaxTokensCount), 12); } }

    public TimeSpan CooldownLength { get { return DesignDataManager.GetCachedValue<TimeSpan>(nameof(ChestTokensManager) + "." + nameof(CooldownLength), TimeSpan.FromHours(12)); } }

    public int TokensCount
    {
        get
        {
            return Data.TokensCount;
        }

        private set
        {
            // Clamps to 0..MaxTokensCount: 10 + 5 with a maximum of 12 stores 12, and a negative
            // result stops at 0.
            value = Mathf.Min(Mathf.Max(value, 0), MaxTokensCount);

            Data.TokensCount = value;

            Functional.SafeEvaluate(_TokensCountChanged, value);
        }
    }

    public TimeSpan? CooldownRemaining
    {
        get
        {
            var unlockTime = UnlockTime;
            var time = ServerTime.Time;

            // Null means there is no cooldown.
            if(time >= unlockTime)
            {
                return null;
            }

            return unlockTime - time;
        }
    }

    event Action<int> _TokensCountChanged;
    public IObservable<int> ObserveTokensCount()
    {
        // A new subscriber gets the current count at once if data is loaded, then every change.
        return Observable.FromEvent<int>(e =>
        {
            if (Data != null)
            {
                Functional.SafeEvaluate(e, TokensCount);
            }

            _TokensCountChanged += e;

        }, e => _TokensCountChanged -= e);
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }



    [Serializable]
    public class OpenChestResponse
    {
        public long             UnlockTime;

        public OpenChest        OpenChest;
    }

    [Serializable]
    public class TokensManagerData
    {
        public int              TokensCount;
        public long             UnlockTime;
    }
}
