/*
 * Runs the menu where an incoming card replaces one of the equipped deck cards. MenuParams carries
 * the incoming card id as a string. Initialize resets the pick state and copies that id onto each
 * card object that _useCardController instantiates. OnCardSelected finds the slot of the chosen
 * equipped card and writes the new id into it through a fresh decks manager. With no _mainCard it
 * then closes at once with a shrink ease; otherwise it first shows a blocker popup, waits for a
 * delay and an optional loyalty animation, and closes both stacks. Every subscription lives in
 * _disposables, which OnDestroy disposes.
 */
using System.Diagnostics;

using UnityEngine;
using UniRx;
using Zenject;

[RequireComponent (typeof (TransformMessaging.ObservableListener) )]
public class UseCardController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
	/// <summary>
	/// Its Instantiated stream supplies the card object that shows the incoming card; Initialize
	/// logs a warning and stops early when this reference is missing.
	/// </summary>
	[SerializeField]
	public PrefabReference _useCardController = null
	;
	
	/// <summary>
	/// When unset, OnCardSelected takes the immediate swap path; when set, its child controllers
	/// are frozen and its card id decides whether the loyalty animation plays.
	/// </summary>
	[SerializeField]
	private Transform _mainCard = null;

	[SerializeField]
	private ResourceLink _cardSwapAudioBlock = null;

	/// <summary>
	/// Initialize hides it, and it is shown again only by the loyalty-bonus animation in
	/// OnCardSelected.
	/// </summary>
	[SerializeField]
	private Transform _loyaltyIndicator = null;

	[SerializeField]
	private ParticleSystem _particleSystem = null;

	[SerializeField]
	private RectTransform _contents = null;

	[Inject]
	private IMenuStack MenuStack = null
	;
	
	[Inject(Id = "PopupStack")]
	private IMenuStack PopupStack = null
	;
	
	[Inject]
	private ICardUtility CardUtility = null
	;

	[Inject]
	private DecksManagersFactory DecksManagersFactory = null
	;

	[Inject]
	private IAudioManager AudioManager = null
	;
	
	
	/// <summary>
	/// Holds every subscription and ease created here, so disposing it in OnDestroy stops callbacks
	/// that would scale destroyed transforms or pop menus after teardown.
	/// </summary>
	private CompositeDisposable _disposables = new CompositeDisposable();

	#region IMenuControllerParameters implementation

	/// <summary>
	/// Expected to hold a string card id: UpdateUseCard and the slot writes cast it with (string),
	/// so any other type throws InvalidCastException.
	/// </summary>
	public object MenuParams
	{
		get;
		set;
	}

	#endregion

	public bool PickedUp
	{
		get;
		set;
	}

	public PrefabReference CardChosen
	{
		get;
		set;
	}

	public bool AutoShiftPending
	{
		get;
		set;
	}

	public Vector3 PendingAutoShiftDestination
	{
		get;
		set;
	}

	#region IMenuControllerInitialize implementation

	/// <summary>
	/// A non-null Instantiated value is applied first, and the subscription then handles instances
	/// that arrive later.
	/// </summary>
	public void Initialize()
	{
		PickedUp = false;
		CardChosen = null;
		AutoShiftPending = false;
		PendingAutoShiftDestination = Vector3.zero;

		if (_useCardController.IsNull())
		{
			UnityEngine.Debug.LogWarning("missing _useCardController reference", this);
			return;
		}

		if (_useCardController.Instantiated.Value != null)
		{
			UpdateUseCard(_useCardController.Instantiated.Value);
		}

		_useCardController.Instantiated.Subscribe(UpdateUseCard).AddTo(_disposables);

		if (_loyaltyIndicator.IsAlive())
		{
			_loyaltyIndicator.gameObject.SetActive(false);
		}
	}

	#endregion

	/// <summary>
	/// Plays the swap sound only when the audio link is alive; OnCardExited does the same.
	/// </summary>
	public void OnCardEntered(PrefabReference card)
	{
		if (_cardSwapAudioBlock.IsAlive())
		{
			AudioManager.PlaySFX (_cardSwapAudioBlock.Path);
		}
	}

	public void OnCardExited(PrefabReference card)
	{
		if (_cardSwapAudioBlock.IsAlive())
		{
			AudioManager.PlaySFX (_cardSwapAudioBlock.Path);
		}
	}
	
	/// <summary>
	/// CurrentIndex throws when the selected card is not equipped, so in that case no slot is
	/// written and no menu closes.
	/// </summary>
	public void OnCardSelected(PrefabReference selectedCard)
	{
		int selectedCardIndex = CurrentIndex(selectedCard.Instantiated.Value.GetComponent<IDeckCardController>().CardId);

		// auto swap card without popup if not using _mainCard
		if (_mainCard.IsNull())
		{
			var manager = DecksManagersFactory.Create();
			manager.SetDeckCardIdForSlot((string)MenuParams, selectedCardIndex);
			if (_contents.IsAlive())
			{
				// Eases the scale from 1.0 to 0.9 over 0.2 s, and the menu pops once a value at or
				// below 0.9 arrives; without _contents it pops at once.
				Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).
					Subscribe((float f) => {
						if (_contents.IsAlive())
						{
							_contents.SetLocalScale(f);
						}
						if (f <= 0.9f)
						{
							MenuStack.PopMenu();
						}
					}).AddTo(_disposables);
			}
			else
			{
				MenuStack.PopMenu();
			}
			return;
		}

		// Turns off updates on both the selected card and the equipped card so that neither
		// refreshes while the slot changes.
		var loyaltyCardController = selectedCard.Instantiated.Value.GetComponentInChildren<ICardController>();
		if (loyaltyCardController != null)
		{
			loyaltyCardController.UpdateDisabled = true;
		}

		var equippedCardController = _mainCard.GetComponentInChildren<ICardController>();
		if (equippedCardController != null)
		{
			equippedCardController.UpdateDisabled = true;
		}

		// The blocker popup stays up through the animated path and is popped just before the menu
		// itself.
		PopupStack.PushMenu ("Popups/BlockerPopup");

		var uiWiggleDestroy = Observable.Just(new System.Action(() => {
			foreach (var uiWiggleComponent in GetComponentsInChildren<UIWiggle>()) {
				Destroy(uiWiggleComponent);
			}
		}));

		var equippedCardId = _mainCard.GetComponentInChildren<IDeckCardController>().CardId;
		// Defaults to a single unit that completes at once, so when there is no loyalty bonus the
		// merge below waits only on the 0.5 s delay.
		var loyalyBonusCoroutine = Observable.ReturnUnit();
		if (_loyaltyIndicator.IsAlive() && CardUtility.HasLoyaltyBonus(equippedCardId))
		{
			var alphaGroup = _loyaltyIndicator.GetComponentInChildren<CanvasGroup>();
			// Example: an indicator at y = 100 starts at 120 and rises to 320 over 0.8 s, while
			// alpha fades from 1 to 0 and scale grows from 1 to 3; it is hidden again once all
			// three eases complete.
			var baseY = _loyaltyIndicator.localPosition.y + 20;
			var maxY = baseY + 200;
			_loyaltyIndicator.SetLocalY( baseY );

			loyalyBonusCoroutine = Observable.Concat(
				Observable.ReturnUnit().Delay(System.TimeSpan.FromSeconds(0)),
				Observable.Merge(
					Observable.Just(new System.Action(() => _loyaltyIndicator.gameObject.SetActive(true) )),
					Easing.ObservableEase(Easing.Function.Linear, 0.8f, baseY , maxY)
						.Do( (float y) => { _loyaltyIndicator.SetLocalY(y); }).AsUnitObservable(),

					Easing.ObservableEase(Easing.Function.Linear, 0.8f, 1.0f , 0.0f)
						.Do( (float a) => { alphaGroup.alpha = a; }).AsUnitObservable(),

					Easing.ObservableEase(Easing.Function.Linear, 0.8f, 1.0f, 3.0f)
						.Do( (float s) => { _loyaltyIndicator.SetLocalScale(s); }).AsUnitObservable()
				)
				.DoOnCompleted (new System.Action(() => _loyaltyIndicator.gameObject.SetActive (false)))
			);
		}

		// The merge completes only when its slowest input does (the 0.5 s delay, or the 0.8 s
		// loyalty animation when present). Only then is the slot written, followed by the shrink
		// and the popup and menu pops, in that order.
		Observable.Concat(
			Observable.Merge(
				Observable.ReturnUnit().Delay(System.TimeSpan.FromSeconds(0.5)),

                uiWiggleDestroy,

				loyalyBonusCoroutine
			)
		).DoOnCompleted(new System.Action(() =>
			{
				var manager = DecksManagersFactory.Create();
				manager.SetDeckCardIdForSlot((string)MenuParams, selectedCardIndex);
				if (_contents.IsAlive())
				{
					Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).
						Subscribe((float f) => {
							if (_contents.IsAlive())
							{
								_contents.SetLocalScale(f);
							}
							if (f <= 0.9f)
							{
								PopupStack.PopMenu();
								MenuStack.PopMenu();
							}
						}).AddTo(_disposables);
				}
				else
				{
					PopupStack.PopMenu();
					MenuStack.PopMenu();
				}
			})
		).Subscribe().AddTo(_disposables);
	}

	/// <summary>
	/// Scans slots 0 to DeckCardCount - 1 and returns the first match, so a duplicated id yields
	/// its lowest slot; no match, including a count of zero, throws ArgumentException.
	/// </summary>
	int CurrentIndex(string cardId)
	{
		var decksManager = DecksManagersFactory.Create();
		for (var index = 0; index < decksManager.DeckCardCount; ++index)
		{
			if (decksManager.GetDeckCardIdForSlot(index) == cardId)
			{
				return index;
			}
		}

		// not found
		throw new System.ArgumentException(cardId + " not equipped", "cardId");
	}

	/// <summary>
	/// Requires an IDeckCardController on the card object and a string in MenuParams.
	/// </summary>
	private void UpdateUseCard(GameObject cardObj)
	{
		var cardController = cardObj.GetComponent<IDeckCardController>();
		cardController.CardId = (string)MenuParams;
	}

    /// <summary>
    /// Zenject calls this after field injection, so MenuStack is set. It wires the "cancel" message
    /// to the same shrink-and-pop used on selection, then grows _contents from 0.9 to 1.0 over 0.2
    /// s.
    /// </summary>
    [Inject]
    void OnInject()
    {
    	var listener = this.RequireComponent<TransformMessaging.ObservableListener>();
		listener.ObserveMessage("cancel").
			Subscribe(unit =>
			{
				if (_contents.IsAlive())
				{
					Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).
						Subscribe((float f) => {
							if (_contents.IsAlive())
							{
								_contents.SetLocalScale(f);
							}
							if (f <= 0.9f)
							{
								MenuStack.PopMenu();
							}
						}).AddTo(_disposables);
				}
				else
				{
					MenuStack.PopMenu();
				}
			}).AddTo (_disposables);

		if (_contents.IsAlive())
		{
			_contents.SetLocalScale(0.9f);
			Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f).
				Subscribe((float f) => {
					if (_contents.IsAlive())
					{
						_contents.SetLocalScale(f);
					}
				}).AddTo(_disposables);
		}
    }

    private void OnDestroy()
    {
    	_disposables.Dispose ();
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_LOG is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    private void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }
}
