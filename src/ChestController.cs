/*
 * Runs a chest-opening sequence: spawning the chest, revealing each reward one at a time, then
 * lifting the chest and sending a summary message. BeginIntro spawns the chest and returns a short
 * delay observable, and BeginOpen must follow it so that SpawnCardPrefab can find the chest. Each
 * reward steps through the CardState values Intro, Idle and Outro. Taps can skip ahead, and each
 * stage's step chain is stored through CurrentCardStateDisposable, so starting a new stage cancels
 * the old one. A 15-second timer shows a reconnect popup and restarts the client unless the first
 * reward reaches Idle before it fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using TransformMessaging;
using UniRx;
using UnityEngine;
using Zenject;

public class ChestController : MonoBehaviour
{
	[SerializeField] private ParticleSystem[] _particleSystems;

	[SerializeField] private Transform _chestSpawn;
	[SerializeField] private CardInfoAnimation _cardInfo;

	[SerializeField] private GameObject _cardsLeftPanel;
	[SerializeField] private TextMeshProUGUI _cardsLeftCount;
	/// <summary>
	/// Number of rewards not yet revealed. It is set in BeginOpen and decremented at the start of
	/// each reveal, and the Start subscription copies each new value into _cardsLeftCount.
	/// </summary>
	private ReactiveProperty<int> _cardsLeft = new ReactiveProperty<int>();

	[Header("Card Prefabs")]
	[SerializeField] private GameObject _cardPrefab;
	[SerializeField] private GameObject _cardRarePrefab;
	[SerializeField] private GameObject _cardEpicPrefab;
	[SerializeField] private GameObject _cardLegendaryPrefab;
	[SerializeField] private GameObject _cardSoftCurrencyPrefab;
	[SerializeField] private GameObject _cardHardCurrencyPrefab;

	[Header("Constants")]
	[SerializeField] private float _chestLiftHeight;

	public CardController CardController { get; set; }
	public GameObject CardObject { get; set; }

	public GameObject SoftCurrencyObject { get; set; }
	public GameObject HardCurrencyObject { get; set; }

	// State
	private GameObject _currentChest;
	private GameObject _currentCard;

	/// <summary>
	/// Current stage of the reveal. TrySkip branches on it: Intro jumps to Idle, Outro advances,
	/// and Summary cancels the chest lift. A tap in Idle or None does nothing in TrySkip.
	/// </summary>
	private enum CardState
	{
		None,
		Intro,
		Idle,
		Outro,
		Summary
	}

	/// <summary>
	/// Built in Start. Weapon has no entry, so GetCardPrefab falls back to _cardPrefab for it.
	/// </summary>
	private Dictionary<RarityType, GameObject> _rarityToCardPrefab;

	/// <summary>
	/// Replaced in OnEnable and disposed in OnDisable and OnDestroy. It holds the tap, counter and
	/// skip-debounce subscriptions.
	/// </summary>
	private CompositeDisposable _disposables = new CompositeDisposable();

	// New card state
	private bool _ignoreSkip;
	/// <summary>
	/// Reconnect timer started in Start. It is cleared by the first ShowCardIdle, OnDisable or
	/// OnDestroy.
	/// </summary>
	private IDisposable _timeoutDisposable = null;
	private IDisposable _currentCardStateDisposable = null;
	private CardState _currentCardState = CardState.None;
	private OpenChest _openChest;
	/// <summary>
	/// Position in the reveal order: soft currency first if present, then hard currency, then the
	/// cards. CurrentCardIndex maps this position into _sortedCards.
	/// </summary>
	private int _currentShowIndex;
	private List<KeyValuePair<string, int>> _sortedCards;

	[Inject(Id="PopupStack")] private IMenuStack PopupStack;
	[Inject] private IDesignDataManager DesignDataManager;
	[Inject] private IAudioManager AudioManager;
	[Inject] private IDecksManager DecksManager;
	[Inject] private ICardUtility CardUtility;
	[Inject] private IFortressDataCache FortressDataCache;
	[Inject] private IResourceManager ResourceManager;
	[Inject] private ITouchInput TouchInput;
	[Inject] private IUnityObjectManager UnityObjectManager;
	[Inject] private IUpdateManager UpdateManager;
	[Inject] private ITimerManager TimerManager;
	[Inject] private ILocalizationManager LocalizationManager;
	[Inject] private IExceptionHandler ExceptionHandler;

	/// <summary>
	/// Waits one real-time second before the restart so the reconnect popup is on screen first.
	/// </summary>
	private IEnumerator WaitAndRestart()
	{
		yield return new WaitForSecondsRealtime(1);

		ExceptionHandler.RestartClient("ChestController.cs: timeout receiving chest", true);
	}

	private void Start()
	{
		// Fires once after 15 seconds unless ShowCardIdle disposes it first.
		_timeoutDisposable = TimerManager.ObserveAfter(15f).Subscribe(_ =>
			{
				var info = new InfoController.InfoParams()
				{
					Title = LocalizationManager.Localize("error_reconnect_title"),
					Message = LocalizationManager.Localize("error_reconnect_message"),
					CloseByTap = false
				};

				PopupStack.PushMenu("Popups/InfoPopup", info, true);

				StartCoroutine(WaitAndRestart());
			});

		foreach(ParticleSystem particles in _particleSystems)
		{
			if (!particles.IsNull())
				particles.Play();
		}

		_ignoreSkip = false;

		if (_cardsLeftPanel != null)
		{
			_cardsLeftPanel.SetActive(false);

			if (_cardsLeftCount != null)
				_cardsLeft.Subscribe(value => _cardsLeftCount.text = value.ToString()).AddTo(_disposables);
		}

		_rarityToCardPrefab = new Dictionary<RarityType, GameObject>()
		{
			{ RarityType.Common, _cardPrefab },
			{ RarityType.Uncommon, _cardRarePrefab },
			{ RarityType.Rare, _cardEpicPrefab },
			{ RarityType.Legendary, _cardLegendaryPrefab }
		};

		// Every tap goes to TrySkip. ShowCardIdle listens to taps separately to start the outro.
		TouchInput.ObserveTap().Subscribe(_ => TrySkip()).AddTo(_disposables);
	}

	/// <summary>
	/// Uses _cardPrefab whenever the lookup yields null, whether the rarity has no entry or its
	/// prefab field is unassigned.
	/// </summary>
	private GameObject GetCardPrefab(RarityType rarityType)
	{
		GameObject prefab = _rarityToCardPrefab.TryGetValue(rarityType, null);
		return prefab ?? _cardPrefab;
	}

	private void OnEnable()
	{
		// Unity calls OnEnable before Start, so the subscriptions made in Start go into this
		// container, and each re-enable gets a fresh one after OnDisable disposed the last.
		_disposables = new CompositeDisposable();
	}

	/// <summary>
	/// Starts the chest music, instantiates the chest named by chestId under _chestSpawn and plays
	/// its optional open sound. The returned observable emits after 0.415 seconds so the caller can
	/// wait before calling BeginOpen.
	/// </summary>
	public IObservable<Unit> BeginIntro(string chestId)
	{
		string chestOpenClip = DesignDataManager.GetCachedValue<string>("ChestOpen.MusicClipPath");
		AudioManager.PlayMusic(chestOpenClip);

		ChestData chestData = FortressDataCache.GetTable<ChestDataTable>().GetValue(chestId);

		GameObject chestPrefab = ResourceManager.LoadAsset<GameObject>(chestData.openMenuPrefab);
		_currentChest = UnityObjectManager.Instantiate(chestPrefab, _chestSpawn);
		// Moves the chest ahead of every other child of _chestSpawn in hierarchy order; the reward
		// cards are instantiated under the same parent later.
		_currentChest.transform.SetSiblingIndex(0);

		_currentChest.transform.Clear();

		string openAudioClip = chestData.chestOpenAudio;
		if (!string.IsNullOrEmpty(openAudioClip))
			AudioManager.PlaySFX(openAudioClip);

        return Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.415f));
	}

	public void BeginOpen(OpenChest openChest)
	{
		_openChest = openChest;
		_sortedCards = CardUtility.GetSortedCards(openChest);
		_currentShowIndex = 0;
		// One slot for each sorted card plus one for each non-zero currency. For example, 3 cards,
		// soft 50 and hard 0 give 4.
		_cardsLeft.Value = _sortedCards.Count
				+ (openChest.hardCurrency > 0 ? 1 : 0)
				+ (openChest.softCurrency > 0 ? 1 : 0);

		ShowNextCard();
	}

	/// <summary>
	/// Handles a tap: the intro finishes at once, the outro advances, and the summary lift jumps to
	/// its end.
	/// </summary>
	private void TrySkip()
	{
		if(_ignoreSkip)
		{
			return;
		}

		// Make sure we don't accidentally skip 2 "modes" by having a slight delay between modes
		_ignoreSkip = true;
		TimerManager.ObserveAfter(0.1f).Subscribe(_ =>
		{
			_ignoreSkip = false;
		})
		.AddTo(_disposables);

		if(_currentCardState == CardState.Intro)
		{
			// Puts the card animator into Idle and shows the info panel instantly. ShowCardIdle
			// then replaces the intro chain, which cancels its pending delayed info call.
			_currentCard.GetComponent<Animator>().SetTrigger("Idle");

			if(_currentShowIndex == SoftCurrencyIndex)
			{
				ShowSoftCurrencyInfo(_openChest.softCurrency, true);
			}
			else if(_currentShowIndex == HardCurrencyIndex)
			{
				ShowHardCurrencyInfo(_openChest.hardCurrency, true);
			}
			else
			{
				var card = _sortedCards[CurrentCardIndex];
				ShowInfo(card.Key, card.Value, true);
			}

			ShowCardIdle();
		}
		else if(_currentCardState == CardState.Outro)
		{
			AdvanceCard();
			// _ignoreSkip was set true above, so this nested call returns at its first check.
			TrySkip();
		}
		else if(_currentCardState == CardState.Summary)
		{
			_currentCardState = CardState.None;
			// Disposing the lift chain before it completes triggers its DoOnCancel, which snaps
			// the chest to its final height and sends show_summary_instant.
			CurrentCardStateDisposable = null;
		}
	}

	/// <summary>
	/// Builds the intro chain for the item at _currentShowIndex: show the counter panel, decrement
	/// it, spawn the card or currency, wait 0.7 seconds, then show its info. ShowCardIdle runs when
	/// the chain completes.
	/// </summary>
	private void ShowNextCard()
	{
		_currentCardState = CardState.Intro;

		var actions = new List<IObservable<Unit>>();

		actions.Add(Observable.Just(() =>
		{
			if(_cardsLeftPanel != null)
			{
				_cardsLeftPanel.SetActive(true);
			}
		}));

		actions.Add(new Func<IObservable<Unit>>(() =>
		{
			return Observable.Just(() => _cardsLeft.Value--);
		})());

		Func<float, IObservable<Unit>> delay = (seconds) => Observable.ReturnUnit().Delay(TimeSpan.FromSeconds((double)seconds));

		// Currency slots are checked first; any other index is a card. CurrentCardIndex is then 0
		// or more.
		if(_currentShowIndex == SoftCurrencyIndex)
		{
			Func<int, IObservable<Unit>> showSoftCurrency = (cardCount) =>
			{
				return Observable.Concat(
					Observable.Just(SpawnSoftCurrency, cardCount),
					delay(0.7f),
					Observable.Just(ShowSoftCurrencyInfo, cardCount, false));
			};

			actions.Add(showSoftCurrency(_openChest.softCurrency));
		}
		else if(_currentShowIndex == HardCurrencyIndex)
		{
			Func<int, IObservable<Unit>> showHardCurrency = (cardCount) =>
			{
				return Observable.Concat(
					Observable.Just(SpawnHardCurrency, cardCount),
					delay(0.7f),
					Observable.Just(ShowHardCurrencyInfo, cardCount, false));
			};

			actions.Add(showHardCurrency(_openChest.hardCurrency));
		}
		else
		{
			Func<string, int, IObservable<Unit>> showCard = (cardId, cardCount) =>
			{
				return Observable.Concat(
					Observable.Just(SpawnCard, cardId, cardCount),
					delay(0.7f),
					Observable.Just(ShowInfo, cardId, cardCount, false));
			};

			var card = _sortedCards[CurrentCardIndex];
			actions.Add(showCard(card.Key, card.Value));
		}

		// Assigning through the property disposes the previous stage's chain before this one
		// starts.
		CurrentCardStateDisposable = Observable.Concat(actions).DoOnCompleted(ShowCardIdle).Subscribe();
	}

	/// <summary>
	/// Entered when the intro completes or is skipped. Reaching here at least once means the chest
	/// data arrived, so the reconnect timer is stopped.
	/// </summary>
	private void ShowCardIdle()
	{
		if(_timeoutDisposable != null)
		{
			_timeoutDisposable.Dispose();
			_timeoutDisposable = null;
		}

		_currentCardState = CardState.Idle;

		var actions = new List<IObservable<Unit>>();

		// Taps are only observed after this 0.5-second delay, so the tap that skipped the intro
		// cannot also start the outro.
		actions.Add(Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.5f)));
		actions.Add(TouchInput.ObserveTap().AsUnitObservable().Do(_ => ShowCardOutro()));

		CurrentCardStateDisposable = Observable.Concat(actions).Subscribe();
	}

	/// <summary>
	/// Plays the card's outro, hides its info panel, waits 0.415 seconds, then calls AdvanceCard.
	/// </summary>
	private void ShowCardOutro()
	{
		_currentCardState = CardState.Outro;

		Func<float, IObservable<Unit>> delay = (seconds) => Observable.ReturnUnit().Delay(TimeSpan.FromSeconds((double)seconds));
		Func<IObservable<Unit>> destroyOldCard = () => Observable.Just(DestroyOldCard);

		Func<IObservable<Unit>> outro = () =>
		{
			return Observable.Concat(destroyOldCard(),
									 Observable.Just(HideInfo),
									 delay(0.415f));
		};

		CurrentCardStateDisposable = outro().DoOnCompleted(AdvanceCard).Subscribe();
	}

	/// <summary>
	/// Moves to the next slot and shows it, or starts the chest lift once all the cards are used.
	/// For example, with soft and hard currency and 3 cards, FirstCardIndex is 2, so show indices 0
	/// to 4 map to card indices -2 to 2. At show index 5 the card index is 3, which equals the
	/// count, so the lift starts.
	/// </summary>
	private void AdvanceCard()
	{
		_currentShowIndex++;

		if(CurrentCardIndex < _sortedCards.Count)
		{
			ShowNextCard();
		}
		else
		{
			ShowChestLift();
		}
	}

	private void ShowChestLift()
	{
		_currentCardState = CardState.Summary;

		// Target height relative to the spawn's current local height. Both completion and
		// cancellation use it, so the chest ends at the same place either way.
		float finalYPosition = _chestSpawn.localPosition.y + _chestLiftHeight;

		Func<IObservable<Unit>> show = () =>
		{
			return Observable.Concat(
								  Observable.Just(() => {
                                      if (_cardsLeftPanel != null)
                                      {
                                          _cardsLeftPanel.SetActive(false);
                                      }
                                  }),

								  Observable.Just(() => 
                                  {
                                      if (_cardsLeftPanel != null)
                                      {
                                          _cardsLeftPanel.SetActive(false);
                                      }

                                      _chestSpawn.SetLocalY(finalYPosition);

								  }),
								 
								  Observable.ReturnUnit());
		};

		var delay = Functional.Lambda((float seconds) => Observable.ReturnUnit().Delay(TimeSpan.FromSeconds((double)seconds)));
		var actions = new List<IObservable<Unit>>();
		actions.Add(delay(0.3f));
		actions.Add(Observable.Just(() => { if (_cardsLeftPanel != null) { _cardsLeftPanel.SetActive(false); } }));
		actions.Add(show());
		actions.Add(delay(0.3f));

		// Completing normally sends show_summary after the final 0.3-second delay. Cancelling
		// early, through a Summary tap or a later reassignment, sets the final state at once and
		// sends show_summary_instant instead.
		CurrentCardStateDisposable = Observable.Concat(actions).DoOnCancel(() => 
			{ 
				if (_cardsLeftPanel != null) 
				{ 
					_cardsLeftPanel.SetActive(false); 
				} 
			
				_chestSpawn.SetLocalY(finalYPosition); 
				transform.Send("show_summary_instant");
			}).DoOnCompleted(() => 
			{
			
				transform.Send("show_summary");
			}).Subscribe();
	}

	/// <summary>
	/// Destruction is delayed 0.5 seconds so the Outro animation can play. _currentCard keeps its
	/// reference until the next spawn replaces it.
	/// </summary>
	private void DestroyOldCard()
	{
		if(_currentCard != null)
		{
			_currentCard.GetComponent<Animator>().SetTrigger("Outro");
			GameObject.Destroy(_currentCard, 0.5f);
		}
	}

	/// <summary>
	/// CardObject, SoftCurrencyObject and HardCurrencyObject are public properties that must be
	/// assigned before any reward is spawned. Hiding all three leaves only the one the caller
	/// enables.
	/// </summary>
	private void HideCardObjects()
	{
		CardObject.SetActive(false);
		SoftCurrencyObject.SetActive(false);
		HardCurrencyObject.SetActive(false);
	}

	private void SpawnCard(string cardId, int cardCount)
	{
		HideCardObjects();

		CardObject.SetActive(true);

		CardData cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);

		// The rarity picks both the prefab and the reveal sound. Weapon cards use the uncommon
		// sound and the default prefab.
		GameObject cardPrefab = GetCardPrefab(cardData.cardRarity);

		if (cardData.cardRarity == RarityType.Common)
		{
			AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_cardRevealCommon");
		}
		else if (cardData.cardRarity == RarityType.Uncommon)
		{
			AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_cardRevealUncommon");
		}
		else if (cardData.cardRarity == RarityType.Rare)
		{
			AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_cardRevealRare");
		}
		else if (cardData.cardRarity == RarityType.Legendary)
		{
			AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_cardRevealLegendary");
		}
		else if (cardData.cardRarity == RarityType.Weapon)
		{
			AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_cardRevealUncommon");
		}

		// CardController is set up after the prefab is spawned. It must already be assigned from
		// outside.
		SpawnCardPrefab(cardPrefab);

		CardController.CardIconOverride = true;
		CardController.CardId = cardId;
		CardController.CardCount = cardCount;
		CardController.LevelIcon.enabled = false;
		CardController.CardLevelBackground.enabled = false;
	}

	private void SpawnSoftCurrency(int cardCount)
	{
		SpawnCurrency(SoftCurrencyObject, cardCount);

		AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_cardRevealCommon");
	}

	private void SpawnHardCurrency(int cardCount)
	{
		SpawnCurrency(HardCurrencyObject, cardCount);

		AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_cardRevealCommon");
	}

	/// <summary>
	/// Shows the given currency object with a "+N" label; for example, 120 gives "+120". The common
	/// card prefab is spawned as the visual.
	/// </summary>
	private void SpawnCurrency(GameObject currencyObject, int cardCount)
	{
		HideCardObjects();

		currencyObject.SetActive(true);

		TextMeshProUGUI text = currencyObject.GetComponentInChildren<TextMeshProUGUI>();
		if (text != null)
		{
			text.text = string.Format("+{0}", cardCount);
		}

		SpawnCardPrefab(_cardPrefab);
	}

	/// <summary>
	/// Spawns under _chestSpawn and makes the chest's child named Chest hop. _currentChest must
	/// come from BeginIntro, and the hop is skipped if that child is absent.
	/// </summary>
	private void SpawnCardPrefab(GameObject cardPrefab)
	{
		_currentCard = UnityObjectManager.Instantiate(cardPrefab, _chestSpawn);
		_currentCard.transform.Clear();

		var animatorObject = _currentChest.transform.Find("Chest");
		if(animatorObject != null)
			animatorObject.GetComponent<Animator>().SetTrigger("Hop");
	}

	/// <summary>
	/// Cancels the Start subscriptions and the timeout, and destroys the spawned chest and the last
	/// card.
	/// </summary>
	private void OnDisable()
	{
		_disposables.Dispose();

		UnityObjectManager.Destroy(_currentChest);
		UnityObjectManager.Destroy(_currentCard);

		if(_timeoutDisposable != null)
		{
			_timeoutDisposable.Dispose();
			_timeoutDisposable = null;
		}
	}

	private void SetPosition(float f)
	{
		_chestSpawn.localPosition = _chestSpawn.localPosition.WithY(f);
	}

	/// <summary>
	/// Chooses the front-end music from the selected hero's faction once the decks, data cache and
	/// audio managers report ready.
	/// </summary>
	private void OnDestroy()
	{
		Observable.Merge(
					DecksManager.WhenReady(),
					FortressDataCache.WhenReady(),
					AudioManager.WhenReady())
				.DoOnCompleted(() =>
				{
					string heroId = DecksManager.GetSelectedHero();
					HeroData hero = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroId);
					FactionData faction = FortressDataCache.GetTable<FactionDataTable>().GetValue(hero.factionId);

					string clipPath = faction.frontEndMusicClipPath;
					AudioManager.PlayMusic(clipPath);
				})
				.Subscribe()
				.AddTo(_disposables);

		// Assigning null disposes any running stage chain. If that chain is the chest lift, its
		// DoOnCancel runs.
		CurrentCardStateDisposable = null;

		_disposables.Dispose();

		if(_timeoutDisposable != null)
		{
			_timeoutDisposable.Dispose();
			_timeoutDisposable = null;
		}
	}

	private void HideInfo()
	{
		_cardInfo.Outro();
	}

	private void ShowInfo(string cardId, int cardCount, bool instant)
	{
		_cardInfo.Intro(cardId, cardCount, instant);
	}

	private void ShowSoftCurrencyInfo(int cardCount, bool instant)
	{
		_cardInfo.SoftCurrencyIntro(cardCount, instant);
	}

	private void ShowHardCurrencyInfo(int cardCount, bool instant)
	{
		_cardInfo.HardCurrencyIntro(cardCount, instant);
	}

	/// <summary>
	/// 0 when the chest gives soft currency, otherwise -1, meaning no slot.
	/// </summary>
	private int SoftCurrencyIndex
	{
		get
		{
			return _openChest.softCurrency > 0 ? 0 : -1;
		}
	}

	/// <summary>
	/// Follows the soft slot when there is one: 1 with soft currency, and 0 without, because -1 + 1
	/// = 0. It is -1 when the hard currency is 0.
	/// </summary>
	private int HardCurrencyIndex
	{
		get
		{
			return _openChest.hardCurrency > 0 ? SoftCurrencyIndex + 1 : -1;
		}
	}

	/// <summary>
	/// Count of currency slots before the first card: 0, 1 or 2.
	/// </summary>
	private int FirstCardIndex
	{
		get
		{
			int index = 0;

			if(SoftCurrencyIndex >= 0)
				index++;

			if(HardCurrencyIndex >= 0)
				index++;

			return index;
		}
	}

	/// <summary>
	/// Negative while a currency slot is showing.
	/// </summary>
	private int CurrentCardIndex
	{
		get
		{
			return _currentShowIndex - FirstCardIndex;
		}
	}

	/// <summary>
	/// Write-only. Each assignment disposes the previous chain, and assigning null only cancels.
	/// </summary>
	private IDisposable CurrentCardStateDisposable
	{
		set
		{
			if(_currentCardStateDisposable != null)
				_currentCardStateDisposable.Dispose();

			_currentCardStateDisposable = value;
		}
	}
}
