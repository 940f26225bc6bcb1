/*
 * Runs a chest-opening menu. Initialize gives the chest controller the scene's card and currency
 * objects, fills the name and level labels, then runs three steps in strict order: the intro, the
 * chest observable (storing each OpenChest it emits) and, once that completes, the open animation.
 * After that, messages from the listener component take over. "show_summary" or
 * "show_summary_instant" fills a grid with currency and card tiles one after another, and
 * "screen_press" pops the menu only after the last tile. MenuParams must be set before Initialize,
 * which reads the chest id, observable and forced level text from it; one CompositeDisposable
 * holds every subscription until OnDestroy.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using TMPro;
using Zenject;

public class ChestOpenController : MonoBehaviour, IMenuControllerInitialize, IMenuControllerParameters
{
    /// <summary>
    /// Passed in through MenuParams. chestId keys both ChestDataTable and the intro, and a
    /// non-empty forcedLevelText replaces the medal-level label.
    /// </summary>
    public class ChestOpenControllerParams
    {
        public string chestId;
        public IObservable<OpenChest> chestOpenObservable;
        public string forcedLevelText;
    }

    [SerializeField]
    private Transform _cardReceivedGrid = null;

    [SerializeField]
    private ChestController _chestController = null;

    [Header("Card Objects")]
    [SerializeField]
    private GameObject _cardObject = null;

    [SerializeField]
    private GameObject _softCurrencyObject = null;

    [SerializeField]
    private GameObject _hardCurrencyObject = null;

    [Header("Card Summary Prefabs")]
    [SerializeField]
    private GameObject _cardReceivedPrefab = null;
    [SerializeField]
    private GameObject _softCurrencyReceivedPrefab = null;
    [SerializeField]
    private GameObject _hardCurrencyReceivedPrefab = null;
    [SerializeField]
    private GameObject _bothCurrencyReceivedPrefab = null;

    [Header("Chest UI Elements")]
    [SerializeField]
    private TextMeshProUGUI _chestName = null;
    [SerializeField]
    private TextMeshProUGUI _chestLevel = null;

    /// <summary>
    /// Seconds between successive tiles in the non-instant summary.
    /// </summary>
    private const float kCardDelay = 0.15f;

    [Inject] private IInstanceProvider InstanceProvider;
    [Inject] private ICardUtility CardUtility;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IMenuStack MenuStack;
    [Inject] private IUnityObjectManager UnityObjectManager;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IMedalsManager MedalsManager;
    [Inject] private ITimerManager TimerManager;

    private readonly CompositeDisposable _disposables = new CompositeDisposable();
    private ChestOpenControllerParams _params;
    /// <summary>
    /// Set only by the final step of ShowCardsReceived, so screen presses do nothing until every
    /// tile has been added.
    /// </summary>
    private bool _readyForClose;

    public void Initialize()
    {
        // Kept hidden until CreateReceivedCard adds the first tile.
        _cardReceivedGrid.gameObject.SetActive(false);

        _chestController.CardController = _cardObject.GetComponentInChildren<CardController>();
        _chestController.CardObject = _cardObject;
        _chestController.SoftCurrencyObject = _softCurrencyObject;
        _chestController.HardCurrencyObject = _hardCurrencyObject;

        if (_chestName.IsAlive()) {
            _chestName.text = LocalizationManager.Localize(ChestData.locKey);
        }
        if (_chestLevel.IsAlive()) {
            string text = _params.forcedLevelText;
            // The medal description is cut at its first period, so "Rank 3. Earn more" shows as
            // "Rank 3"; text without a period is kept whole.
            if (String.IsNullOrEmpty(text)) {
                text = LocalizationManager.Localize(MedalsManager.DescriptionKeyForMedalLevel(MedalsManager.MedalsLevel));
                int periodIndex = text.IndexOf('.');
                if (periodIndex >= 0) {
                    text = text.Substring(0, periodIndex);
                }
            }
            _chestLevel.text = text;
        }

        // Concat subscribes to each step only after the previous one completes. If
        // ChestOpenObservable never completes, BeginOpen never runs; if it errors, the later steps
        // are skipped. Because OpenChest is overwritten on every emission, BeginOpen receives the
        // last value emitted.
        Observable.Concat(new[] {
                _chestController.BeginIntro(ChestId),
                ChestOpenObservable
                .Do(openChest => OpenChest = openChest)
                .AsUnitObservable(),
                Observable.ReturnUnit().Do(_ => {
                    _chestController.BeginOpen(OpenChest);

                    // The chest-open blocker is turned off only after the open has begun; a
                    // missing front-end state is simply skipped here.
                    IFrontEndGameState frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
                    if (frontEndGameState != null) {
                        frontEndGameState.SetChestOpenBlockerEnabled(false);
                    }
                })
            }).Subscribe()
            .AddTo(_disposables);

        var messaging = this.RequireComponent<TransformMessaging.ObservableListener>();
        messaging.ObserveMessage("screen_press")
            .Subscribe(_ => OnScreenPress())
            .AddTo(_disposables);
        messaging.ObserveMessage("show_summary")
            .Subscribe(_ => ShowCardsReceived(false))
            .AddTo(_disposables);
        messaging.ObserveMessage("show_summary_instant")
            .Subscribe(_ => ShowCardsReceived(true))
            .AddTo(_disposables);
    }

    public object MenuParams {
        get {
            return _params;
        }
        set {
            _params = (ChestOpenControllerParams)value;
        }
    }

    private string ChestId {
        get {
            return _params.chestId;
        }
    }

    private IObservable<OpenChest> ChestOpenObservable {
        get {
            return _params.chestOpenObservable;
        }
    }


    private ChestData ChestData
    {
        get
        {
            string chestId = ChestId;
            return FortressDataCache.GetTable<ChestDataTable>().GetValue(chestId);
        }
    }

    private OpenChest OpenChest { get; set; }

    private void ShowCardsReceived(bool instant)
    {
        // Filled in order with alternating steps: add a tile, then wait.
        var allCardsObservables = new List<IObservable<Unit>>();
        Func<IObservable<Unit>> cardDelay = Functional.Lambda(() =>
        {
            // In instant mode each wait is an immediate unit, so all tiles appear in one pass;
            // otherwise each tile is followed by a 0.15 s delay.
            return instant ? Observable.ReturnUnit() : Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(kCardDelay));
        });
        // At most one currency tile is added: the combined prefab when both amounts are positive,
        // otherwise whichever amount is positive. Zero or negative amounts add no tile; for
        // example soft 100 and hard 0 gives one soft tile reading "+100".
        if (OpenChest.softCurrency > 0 && OpenChest.hardCurrency > 0)
        {
            allCardsObservables.Add(Observable.Just(AddBothCurrency, OpenChest.softCurrency, OpenChest.hardCurrency));
            allCardsObservables.Add(cardDelay());
        }
        else if (OpenChest.softCurrency > 0)
        {
            allCardsObservables.Add(Observable.Just(AddSoftCurrency, OpenChest.softCurrency));
            allCardsObservables.Add(cardDelay());
        }
        else if (OpenChest.hardCurrency > 0)
        {
            allCardsObservables.Add(Observable.Just(AddHardCurrency, OpenChest.hardCurrency));
            allCardsObservables.Add(cardDelay());
        }

        // Cards follow the order GetSortedCards returns. With one currency tile and two cards, the
        // non-instant sequence is tile, 0.15 s, card, 0.15 s, card, 0.15 s, then ready to close,
        // so about 0.45 s of delays.
        IList<KeyValuePair<string, int>> sortedCards = CardUtility.GetSortedCards(OpenChest);
        foreach (KeyValuePair<string, int> cardData in sortedCards)
        {
            string cardId = cardData.Key;
            int count = cardData.Value;
            allCardsObservables.Add(Observable.Just(AddCard, cardId, count));
            allCardsObservables.Add(cardDelay());
        }
        // Screen can now be pressed to close (after final delay)
        allCardsObservables.Add(Observable.Just(() => 
        {
            _readyForClose = true;
        }));

        Observable.Concat(allCardsObservables.ToArray()).Subscribe().AddTo(_disposables);
    }

    private void AddCard(string cardId, int cardCount)
    {
        GameObject cardReceivedInstance = CreateReceivedCard(_cardReceivedPrefab);
        CardController cardController = cardReceivedInstance.GetComponent<CardController>();
        // The icon is overridden and the level icon and background hidden, so the summary tile
        // shows only the card and its count.
        cardController.CardIconOverride = true;
        cardController.CardId = cardId;
        cardController.CardCount = cardCount;
        cardController.LevelIcon.enabled = false;
        cardController.CardLevelBackground.enabled = false;
    }

    private void AddBothCurrency(int softCount, int hardCount)
    {
        AddCurrency(_bothCurrencyReceivedPrefab, softCount, hardCount);
    }

    private void AddSoftCurrency(int cardCount)
    {
        AddCurrency(_softCurrencyReceivedPrefab, cardCount);
    }

    private void AddHardCurrency(int cardCount)
    {
        AddCurrency(_hardCurrencyReceivedPrefab, cardCount);
    }

    /// <summary>
    /// A cardCount2 below 1 (including the default 0) gives one line "+N"; otherwise two lines,
    /// e.g. AddBothCurrency(100, 5) gives "+100\n+5". Only the first TextMeshProUGUI among the
    /// children is written, and nothing is written if there is none.
    /// </summary>
    private void AddCurrency(GameObject prefab, int cardCount, int cardCount2 = 0)
    {
        GameObject cardReceivedInstance = CreateReceivedCard(prefab);
        TextMeshProUGUI count1 = cardReceivedInstance.GetComponentInChildren<TextMeshProUGUI>();
        if (count1 != null) {
            if (cardCount2 < 1) {
                count1.text = string.Format("+{0}", cardCount);
            }
            else {
                count1.text = string.Format("+{0}\n+{1}", cardCount, cardCount2);
            }
        }
    }

    private GameObject CreateReceivedCard(GameObject prefab)
    {
        // Called for every tile, so the grid becomes visible with the first one.
        _cardReceivedGrid.gameObject.SetActive(true);
        GameObject cardReceivedInstance = UnityObjectManager.Instantiate(prefab, _cardReceivedGrid);
        cardReceivedInstance.transform.Clear();
        return cardReceivedInstance;
    }

    /// <summary>
    /// Presses before _readyForClose are ignored. If the front-end state is missing, the menu stays
    /// open and a warning is logged.
    /// </summary>
    private void OnScreenPress()
    {
        if (_readyForClose)
        {
            IFrontEndGameState frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
            if (frontEndGameState == null)
            {
                Debug.LogWarning("FrontEndGameState is null");
                return;
            }
            MenuStack.PopMenu(false);
        }
    }

    private void OnDestroy() {
        // Disposing stops any pending tile delays along with the message subscriptions.
        _disposables.Dispose();
    }
}
