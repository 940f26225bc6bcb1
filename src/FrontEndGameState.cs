/*
 * Drives the front-end menu screen: a horizontal scroll-snap of pages, the cash shop scroll, the
 * chest-slots-full indicator, the battle button and the unread-messages badge. Zenject injects the
 * services and then calls OnInject. OnInject starts a per-frame watchdog that reconnects
 * GameSparks or shows a no-internet popup, and it routes Escape to ConfirmQuit. It also registers
 * debug console commands and waits for several managers before starting the music, the chest UI
 * and FrontEndReadySignal. Long-lived subscriptions go into _disposables, which OnDestroy
 * releases, while OnEnable and OnDisable set the static Exists flag and attach the swipe handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using UnityEngine.UI;
using TMPro;
using System;
using UnityEngine.UI.Extensions;
using System.Linq;
using UniRx;

public class FrontEndGameState : MonoBehaviour, IFrontEndGameState
{
	/// <summary>
	/// Sound played on each scroll-snap selection change (see the subscription in OnInject).
	/// </summary>
	private const string kAudioBlock_MenuSwipe = "Audio/AudioBLocks/ui/ui_swipeUD";

	/// <summary>
	/// Debug load generator, started by the "crippledevice" console command and stopped by
	/// "uncrippledevice"; at most one instance exists at a time.
	/// </summary>
	public class ExtremeLoad : MonoBehaviour {
		/// <summary>
		/// Acts as the on/off switch for both the coroutine object and the worker threads: the
		/// threads keep spinning while this is non-null, and StopLoad clears it.
		/// </summary>
		static ExtremeLoad instance;

		/// <summary>
		/// Number of renderer scans done per frame; Load raises or lowers it according to the
		/// current frame rate.
		/// </summary>
		int itercount = 15;

		/// <summary>
		/// Keeps the object across scene loads, so the load continues after the front end is
		/// replaced.
		/// </summary>
		void Awake() {
			DontDestroyOnLoad (this);
			StartCoroutine (Load ());
		}

		/// <summary>
		/// Quitting, pausing or losing focus all call StopLoad, so the load ends whenever the app
		/// leaves the foreground.
		/// </summary>
		void OnApplicationQuit() {
			StopLoad ();
		}

		void OnApplicationPause(bool pause) {
			if (pause) {
				StopLoad ();
			}
		}

		void OnApplicationFocus(bool focus) {
			if (!focus) {
				StopLoad ();
			}
		}



		/// <summary>
		/// Adapts itercount each frame: above 10 fps (deltaTime under 0.1 s) it adds one, below 5
		/// fps (deltaTime over 0.2 s) it removes one, and in between it is unchanged. At a steady
		/// 60 fps it climbs 15, 16, 17… until the frame rate drops below 10 fps. At 4 fps it falls
		/// by one per frame, and it is clamped at 0.
		/// </summary>
		IEnumerator Load() {

			while (true) {
				if (1.0f / Time.deltaTime > 10.0f) {
					itercount += 1;
				}
				else
				if (1.0f / Time.deltaTime < 5.0f) {
					itercount -= 1;
				}
				itercount = Mathf.Max (0, itercount);
			
				// Each pass calls Resources.FindObjectsOfTypeAll for four renderer types and
				// builds a material query. The result is only null-checked, so the cost is the
				// scans themselves.
				for (int i = 0; i < itercount; i++) {
					var l = Resources.FindObjectsOfTypeAll<SkinnedMeshRenderer> ()
					          .SelectMany (r => r.sharedMaterials) .Concat (
						Resources.FindObjectsOfTypeAll<MeshRenderer> ()
				              .SelectMany (r => r.sharedMaterials)).Concat (
					Resources.FindObjectsOfTypeAll<ParticleSystemRenderer> ()
				             .SelectMany (r => r.sharedMaterials))
					.Concat (Resources.FindObjectsOfTypeAll<TrailRenderer> ()
				        .SelectMany (r => r.sharedMaterials));

					if (l == null) {
					}
				}
				yield return null;
			}

		}

		/// <summary>
		/// Does nothing if an instance already runs, so repeated commands don't stack. It queues
		/// one thread-pool item per processor, and each item busy-waits until instance becomes
		/// null.
		/// </summary>
		public static void StartLoad() {
			if (instance == null) {
				instance = new GameObject ().AddComponent<ExtremeLoad> ();

				for (int i = 0; i < Environment.ProcessorCount; i++) {
					System.Threading.ThreadPool.QueueUserWorkItem (x => {
						while (instance != null) {
						}
					});
				}
			}
		}

		/// <summary>
		/// No-op when not running; destroying the object and nulling instance also ends the
		/// spinning work items.
		/// </summary>
		public static void StopLoad() {
			if (instance != null) {
				Destroy (instance.gameObject);
				instance = null;
			}
		}
	}


	/// <summary>
	/// Pages of the front end. Its Enabled and Settled flags gate GoToScreen, and the
	/// currency-store methods pair screen 0 with the cash shop scroll.
	/// </summary>
	[SerializeField]
	private HorizontalScrollSnap_Enhanced _horizontalScrollSnap;
	/// <summary>
	/// Toggled together with the scroll snap's Enabled flag by Disable/EnableHorizontalSnapButtons.
	/// </summary>
	[SerializeField]
	private CanvasGroup HorizonalScrollSnalCanvasGroup;
	/// <summary>
	/// Shop scroll view; the two currency headers below are its scroll targets inside
	/// _cashShopContentPanel.
	/// </summary>
	[SerializeField]
	private ScrollRectEx _cashShopPanelScrollRectEx;
	[SerializeField]
	private RectTransform _hardCurrencyHeader;
	[SerializeField]
	private RectTransform _softCurrencyHeader;
	[SerializeField]
	private RectTransform _cashShopContentPanel;
	/// <summary>
	/// Shown only when every locked-chest slot holds a chest.
	/// </summary>
	[SerializeField]
	private Image _chestAreaFull;
	[SerializeField]
	private Button _heroSelectButton;
	[SerializeField]
	private Button _weaponSelectButton;

	[SerializeField] private GameObject _adTesting;
	/// <summary>
	/// Active while the main panel is disabled; EnableMainPanel sets it to the opposite of its
	/// flag.
	/// </summary>
	[SerializeField] private GameObject _panelBlocker;
	[SerializeField] private GameObject _panelBlockerForChestOpen;
	[SerializeField] private GameObject _unreadMessagesContainer;
	[SerializeField] private TextMeshProUGUI _unreadMessagesCount;
	[SerializeField] public NetworkController NetCont;
	
	/// <summary>
	/// Pending re-enable timers. Each freeze call disposes the previous one first, and OnDestroy
	/// disposes both.
	/// </summary>
	IDisposable _battleButtonFreezeDisposable;
	IDisposable _freezeDisposable;
	/// <summary>
	/// Set when the no-internet popup is pushed and cleared when reachability returns, so the
	/// watchdog pushes only one such popup at a time.
	/// </summary>
	private bool _networkLost;
	
	/// <summary>
	/// Starts at 0 and is updated only when the optional Helpshift manager reports a count.
	/// </summary>
	public int UnreadMessagesCount { get; private set; }
	[Inject] private ILeagueManager LeaguesManager;
	[Inject] private IInstanceProvider InstanceProvider;
	[Inject] private IFrontEndMessageManager FrontEndMessageManager;
	[Inject] private ITutorialStepManager TutorialStepManager;
	[Inject] private IDecksManager DecksManager;
	[Inject] private ICardUtility CardUtility;
	[Inject] private IDecksManagerExchanger DecksManagerExchanger;
	
	[Inject] private IFortressDataCache FortressDataCache;
	[Inject] private IAudioManager AudioManager;
	[Inject] private IGameSparksManager GameSparksManager;
	[Inject] private IExceptionHandler ExceptionHandler;
	[Inject] private IUpdateManager UpdateManager;
	[Inject] private SmartConsole SmartConsole;
	[Inject] private ITouchInput TouchInput;
	[Inject] private IMenuStack MenuStack;
	[Inject] private ILockedChestManager LockedChestManager;
	[Inject] private ITimerManager TimerManager;
	[Inject] private IThrottledUpdateManager ThrottledUpdateManager;
	[Inject] private ILocalizationManager LocalizationManager;
	[Inject] private IResourceManager ResourceManager;
	[Inject] private IUnityObjectManager UnityObjectManager;
	[Inject] private IPendingMatchManager PendingMatchManager;
	[Inject] private IBattleMatchFinder BattleMatchFinder;
	[Inject] private IQuestManager QuestManager;
	[Inject] private IMedalsManager MedalsManager;
	/// <summary>
	/// Popups live on this separate stack; ConfirmQuit, OnSwipe and the network popups check it
	/// alongside MenuStack.
	/// </summary>
	[Inject(Id = "PopupStack")]
	private IMenuStack PopupStack;
	[Inject] private FrontEndReadySignal FrontEndReadySignal;
	/// <summary>
	/// Optional binding: when it is absent, no unread-count request is made and the badge stays as
	/// it is.
	/// </summary>
	[InjectOptional] private IHelpshiftManager HelpshiftManager;

	/// <summary>
	/// Collects every long-lived subscription made by this object; OnDestroy disposes it and sets
	/// it to null.
	/// </summary>
	CompositeDisposable _disposables = new CompositeDisposable();

	/// <summary>
	/// Each subscriber attaches a handler to _onPageChanged and removes it when the subscription is
	/// disposed. OnPageChanged raises the event after a page change ends.
	/// </summary>
	public IObservable<int> ObservePageChanged() {
		return Observable.FromEvent<int> (handler => _onPageChanged += handler, handler => _onPageChanged -= handler);
	}

	event Action<int> _onPageChanged;

	/// <summary>
	/// True between OnEnable and OnDisable/OnDestroy. It also gates when FrontEndReadySignal fires.
	/// </summary>
	public static bool Exists { get; private set; }
	
	public void SetChestOpenBlockerEnabled(bool enabled) {
		_panelBlockerForChestOpen.SetActive(enabled);
	}

	/// <summary>
	/// A slot counts as filled when its chest id is non-empty. With 4 slots and 4 ids the indicator
	/// shows; with 3 it hides. With zero slots, 0 &gt;= 0 also shows it.
	/// </summary>
	public void UpdateChestAreaFullUI()
	{
		var count = 0;
		for ( int i = 0; i < LockedChestManager.SlotCount; i++ )
		{
			if ( !string.IsNullOrEmpty( LockedChestManager.GetChestIdForSlot( i ) ) )
			{
				count++;
			}
		}

		if ( count >= LockedChestManager.SlotCount )
		{
			_chestAreaFull.gameObject.SetActive(true);
		}
		else
		{
			_chestAreaFull.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Disables both the snap and the canvas-group input; EnableHorizontalSnapButtons restores
	/// both.
	/// </summary>
	public void DisableHorizontalSnapButtons() {
		_horizontalScrollSnap.Enabled = false;
		HorizonalScrollSnalCanvasGroup.interactable = false;
	}

	public void EnableHorizontalSnapButtons() {
		HorizonalScrollSnalCanvasGroup.interactable = true;
		_horizontalScrollSnap.Enabled = true;
	}

	public void DisableHeroSelectButton() {
		_heroSelectButton.gameObject.GetComponent<Button>().interactable = false;
	}
	
	public void DisableWeaponSelectButton() {
		_weaponSelectButton.gameObject.GetComponent<Button>().interactable = false;
	}

	/// <summary>
	/// Unlike DisableHorizontalSnapButtons, this leaves the canvas group interactable.
	/// </summary>
	public void DisablePageChangeUI() {
		_horizontalScrollSnap.Enabled = false;
	}

	/// <summary>
	/// Turns off the battle Button component for one second. Disposing an earlier timer first makes
	/// overlapping calls restart the full second, instead of letting the older timer re-enable the
	/// button early.
	/// </summary>
	public void FreezeBattleButtonForAMoment() {
		if (!BattleButton.IsAlive()) {
			return;
		}
		if (_battleButtonFreezeDisposable != null) {
			_battleButtonFreezeDisposable.Dispose();
		}
		BattleButton.enabled = false;
		_battleButtonFreezeDisposable = TimerManager.ObserveAfter(1f).Subscribe((_) => {
			BattleButton.enabled = true;
		});
	}

	/// <summary>
	/// Blocks paging and the battle button for freezeDuration seconds (0.5 by default). Afterwards
	/// the button always comes back, but paging returns only if the tutorial is done or the current
	/// step is "step_newAccount".
	/// </summary>
	public void FreezeMainPanelForAMoment(float freezeDuration = 0.5f) {
		_horizontalScrollSnap.Enabled = false;
		if (BattleButton.IsAlive()) {
			BattleButton.gameObject.GetComponent<Button>().interactable = false;
		}
		if (_freezeDisposable != null) {
			_freezeDisposable.Dispose();
		}
		_freezeDisposable = TimerManager.ObserveAfter(freezeDuration).Subscribe((_) => {
			if (TutorialStepManager.TutorialDone || TutorialStepManager.CurrentStep == "step_newAccount") {
				_horizontalScrollSnap.Enabled = true;
			}

			if (BattleButton.IsAlive()) {
				BattleButton.gameObject.GetComponent<Button>().interactable = true;
			}
		});
	}

	/// <summary>
	/// Even a zero duration goes through the timer, so the blocker changes on the timer's callback,
	/// not inside this call.
	/// </summary>
	public void EnableMainPanel(bool enabled, float duration = 0f) {
		var disposables = new CompositeDisposable();

		TimerManager.ObserveAfter(duration).Subscribe((_) => {
			_panelBlocker.SetActive(!enabled);
		})
		.AddTo(disposables);
	}

	/// <summary>
	/// Bypasses the enabled and settled checks that GoToScreen applies.
	/// </summary>
	public void ForceGoToScreen(int screenIndex) {
		_horizontalScrollSnap.GoToScreen(screenIndex);
	}

	/// <summary>
	/// The shop scroll runs even when GoToScreen0 declines the page change because the snap is
	/// disabled or still moving.
	/// </summary>
	public void GoToSoftCurrencyStore() {
		GoToScreen0(true);
		_cashShopPanelScrollRectEx.DisposeScroll();
		_cashShopPanelScrollRectEx.ScrollToBeneath(_softCurrencyHeader, _cashShopContentPanel);
	}

	public void GoToHardCurrencyStore() {
		GoToScreen0(true);
		_cashShopPanelScrollRectEx.DisposeScroll();
		_cashShopPanelScrollRectEx.ScrollToBeneath(_hardCurrencyHeader, _cashShopContentPanel);
	}

	public void ShowSettings() {
		MenuStack.PushMenu("Menus/SettingsMenu", null, false);
	}

	/// <summary>
	/// Button entry points for each tab; the flag says whether that tab is currently enabled.
	/// </summary>
	public void GoToScreen0(bool enabled) {
		GoToScreen(enabled, 0);
	}

	public void GoToScreen1(bool enabled) {
		GoToScreen(enabled, 1);
	}

	public void GoToScreen2(bool enabled) {
		GoToScreen(enabled, 2);
	}

	public void GoToScreen3(bool enabled) {
		GoToScreen(enabled, 3);
	}

	public void GoToScreen4(bool enabled) {
		GoToScreen(enabled, 4);
	}

	/// <summary>
	/// Moves only when the tab is enabled and the snap is enabled and settled, so taps during an
	/// animation or while paging is blocked are ignored.
	/// </summary>
	private void GoToScreen(bool tabEnabled, int screenIndex) {
		if (tabEnabled && _horizontalScrollSnap.Enabled && _horizontalScrollSnap.Settled) {
			_horizontalScrollSnap.GoToScreen(screenIndex);
		}
	}

	public int CurrentPage { get => _horizontalScrollSnap.CurrentPage; }
	public HorizontalScrollSnap_Enhanced HorizontalScrollSnap { get => _horizontalScrollSnap; }
	/// <summary>
	/// Assigned from outside and may be missing or destroyed, which is why callers check IsAlive
	/// first.
	/// </summary>
	public Button BattleButton { get; set; }

	/// <summary>
	/// Set by the "cheat.disablePinata" command; nothing in this class resets it.
	/// </summary>
	public static bool PinataDisabled { get; private set; }

	/// <summary>
	/// Back/Escape handling, checked in priority order. It ignores input during any stack
	/// transition and cancels a match search if a battle intro is on top. Otherwise it dismisses
	/// the top popup or menu unless that kind blocks it, and asks to quit only when both stacks are
	/// empty.
	/// </summary>
	private void ConfirmQuit() {
		if (MenuStack.Popping || PopupStack.Popping || 
		    MenuStack.Pushing || PopupStack.Pushing) {
			return;
		}
	

		// Checked before the popup rules, so a battle intro on either stack turns back into a
		// search cancel rather than a pop.
		if (!MenuStack.CurrentMenu.IsNull() && !MenuStack.CurrentMenu.GetComponent<BattleIntroController>().IsNull()) {
			MenuStack.CurrentMenu.GetComponent<BattleIntroController>().CancelMatchSearch();
			return;
		}

		if (!PopupStack.CurrentMenu.IsNull() && !PopupStack.CurrentMenu.GetComponent<BattleIntroController>().IsNull()) {
			PopupStack.CurrentMenu.GetComponent<BattleIntroController>().CancelMatchSearch();
			return;
		}

		// Popups of the listed kinds cannot be dismissed with back; any other popup is popped
		// without animation.
		if (!PopupStack.CurrentMenu.IsNull()) {
			if (PopupStack.CurrentMenu.transform.GetComponent<InfoController>() != null
				|| PopupStack.CurrentMenu.transform.GetComponent<SessionTerminatedController>() != null
				|| PopupStack.CurrentMenu.transform.GetComponent<DisconnectPopupController>() != null
				|| PopupStack.CurrentMenu.transform.GetComponent<BlockerPopupController>() != null
				|| PopupStack.CurrentMenu.transform.GetComponent<BannedPopupController>() != null
				|| PopupStack.CurrentMenu.transform.GetComponent<TutorialMessagePopupController>() != null
				|| PopupStack.CurrentMenu.transform.GetComponent<UnhandledExceptionController>() != null
				|| PopupStack.CurrentMenu.transform.GetComponent<TermsOfServicePopupController>() != null
				|| PopupStack.CurrentMenu.transform.GetComponent<QuestCompletionPopupController>() != null) {
				return;
			}
			PopupStack.PopMenu(animate: false);
			return;
		}
		
		if (!MenuStack.CurrentMenu.IsNull()) {

			if (MenuStack.CurrentMenu.transform.GetComponent<ChestOpenController>() != null
			    || MenuStack.CurrentMenu.transform.GetComponent<PromptNameMenuController>() != null
			    || MenuStack.CurrentMenu.transform.GetComponent<BattleIntroController>() != null) {
				return;
			}

			// Hero and weapon select are closed through their own close methods instead of a plain
			// pop.
			var heroSelectController = MenuStack.CurrentMenu.transform.GetComponent<HeroSelectController>();
			var weaponSelectController = MenuStack.CurrentMenu.transform.GetComponent<WeaponSelectController>();
			
			if (heroSelectController != null) {
				heroSelectController.Close_Superficial();
			}
			else if (weaponSelectController != null) {
				weaponSelectController.Close_Superficial(instant:false);
			}
			else {
				MenuStack.PopMenu(animate: false);
			}
			
			return;
		}

		
		// Both callbacks wait for a ConfirmController to be the top popup before closing it.
		var confirmParams = new ConfirmController.ConfirmParams {
			Title = LocalizationManager.Localize("confirm_quit_title"),
			Message = LocalizationManager.Localize("confirm_quit_message"),
			YesCallback = () => {
				// The 9999 start value keeps the quit condition below from matching until the
				// close handler has stored the real stack count. Quitting follows once the stack
				// has shrunk below that count and no push or pop is running.
				var prevCount = 9999;
				UpdateManager.WhenAsObservable(() => PopupStack.CurrentMenu.GetComponent<ConfirmController>() != null)
				.Subscribe(_ => {
					var confirmController = PopupStack.CurrentMenu.GetComponent<ConfirmController>();
					prevCount = PopupStack.Count;
					confirmController.Close();
				})
				.AddTo(_disposables);

				UpdateManager.WhenAsObservable(() => !PopupStack.Popping && !PopupStack.Pushing && PopupStack.Count < prevCount)
				.Subscribe(_ => {
					Application.Unload();
					Application.Quit();
					var infoParams = new InfoController.InfoParams {
						Title = LocalizationManager.Localize("error_reconnect_title"),
						Message = LocalizationManager.Localize("error_reconnect_fail_appendix"),
						CloseByTap = false // Prevent players from just dismissing this message
					};
					PopupStack.PushMenu("Popups/InfoPopup", infoParams, animate: true);
				})
				.AddTo(_disposables);
			},
			NoCallback = () => {
				UpdateManager.WhenAsObservable(() => PopupStack.CurrentMenu.GetComponent<ConfirmController>() != null)
				.Subscribe(_ => {
					var confirmController = PopupStack.CurrentMenu.GetComponent<ConfirmController>();
					confirmController.Close();
				})
				.AddTo(_disposables);
			}
		};
		PopupStack.PushMenu("Popups/ConfirmPopup", confirmParams, animate: false);
	}

	/// <summary>
	/// Zenject calls this after injection. These resets stop a freshly built front end from
	/// inheriting suspension or no-network flags and select the default decks manager.
	/// </summary>
	[Inject]
	private void OnInject() {
		GameSparksManager.AssumeNetworkNotReachable = false;
		ExceptionHandler.SuspendedTooLong = false;
		ExceptionHandler.SuspendedWayTooFuckingLong = false;
		DecksManagerExchanger.CurrentManagerType = Zenject.Identifier.DecksManagersType.Default;

		// Timestamps captured by the per-frame closure; they keep their values from frame to
		// frame.
		var initTime = Time.realtimeSinceStartup;
		var lastUpdateTime = Time.realtimeSinceStartup;
		var lastFlowTime = Time.realtimeSinceStartup;
		var lastGSDisconnectTime = Time.realtimeSinceStartup;
		var triggered = false;
		int gameSparksDisconnectNumber = 0;

		UpdateManager.UpdateAsObservable().Subscribe(_ => {
			if (triggered) {
				return;
			}

			
			// Checks GameSparks authentication. While the check fails it runs every frame after 5
			// s have passed since the last failed attempt.
			if (Time.realtimeSinceStartup > lastGSDisconnectTime + 5.0f) {
				// When the device is offline and no popup is showing, it shows a popup that can't
				// be closed by tap and waits for reconnection. Otherwise it resets GameSparks and
				// re-authenticates. The early return skips the rest of the frame, including
				// Escape.
				if (GameSparks.Core.GS.Authenticated == false) {
					gameSparksDisconnectNumber++;
					Debug.Log("DISCONNECT RETRIES: " + gameSparksDisconnectNumber);
					
					lastGSDisconnectTime = Time.realtimeSinceStartup;
					lastUpdateTime = Time.realtimeSinceStartup;
					
					if (Application.internetReachability == NetworkReachability.NotReachable && _networkLost == false)
					{
						_networkLost = true;
						var infoParams = new InfoController.InfoParams {
							TitleKey = "title_no_internet_connection",
							Title = LocalizationManager.Localize("title_no_internet_connection"),
							Message = LocalizationManager.Localize("msg_no_internet_connection"),
							CloseByTap = false // Prevent players from just dismissing this message
						};
						PopupStack.PushMenu("Popups/InfoPopup", infoParams, animate: true);
						RemovePopupOnReconnect();
					}
					else 
					{
						GameSparksManager.ResetGS();
						GameSparksManager.Reconnect();
						GameSparksManager.AuthenticateUsingDevice();
					}
					return;
				}
				else {
					// A successful check clears the retry count.
					gameSparksDisconnectNumber = 0;
				}
			}

			// Only logs when either timestamp is more than 4 minutes old or there have been more
			// than five failed checks in a row.
			if (Time.realtimeSinceStartup > lastUpdateTime + (4.0f * 60.0f) || Time.realtimeSinceStartup > lastFlowTime + (4.0f * 60.0f)  || gameSparksDisconnectNumber > 5)
			{
				Debug.LogFormat("Game Suspended for over 4 minutes hit | gameSparksDisconnectNumber: {0}", gameSparksDisconnectNumber);
			}
			
			
			if (ExceptionHandler.SuspendedWayTooFuckingLong) {
				ExceptionHandler.SuspendedWayTooFuckingLong = false;
				Debug.Log("FrontEndGameState: SuspendedWayTooFuckingLong is hit");
			}
			
			lastUpdateTime = Time.realtimeSinceStartup;
			// lastFlowTime advances only while timeScale is above 0.001, so time spent with the
			// game paused counts toward the 4-minute check.
			if (Time.timeScale > 0.001f) {
				lastFlowTime = Time.realtimeSinceStartup;
			}

			// Escape is ignored for the first 4 seconds after injection.
			if (lastUpdateTime > initTime + 4.0f && Input.GetKeyDown(KeyCode.Escape)) {
				ConfirmQuit();
			}
		})
		.AddTo(_disposables);

		// Lets other code resolve this front end through InstanceProvider; the registration is
		// released with the other subscriptions.
		InstanceProvider.Register<IFrontEndGameState>(this).AddTo(_disposables);

		SmartConsole.ObserveCommand("deviceid").Subscribe(_ => OnDeviceId()).AddTo(_disposables);
		// The load commands hide the console afterwards.
		SmartConsole.ObserveCommand("crippledevice").Subscribe(_ => {
			ExtremeLoad.StartLoad();
			SmartConsole.Visible = false;
		}).AddTo(_disposables);
		SmartConsole.ObserveCommand("uncrippledevice").Subscribe(_ => {
			ExtremeLoad.StopLoad();
			SmartConsole.Visible = false;
		}).AddTo(_disposables);
		
		// The events mode is stored in PlayerPrefs and the client restarts.
		SmartConsole.ObserveCommand("events_dynamic").Subscribe(_ => {
			PlayerPrefs.SetInt("eventsStatic", 0);
			ExceptionHandler.RestartClient("FrontEndGameState.cs: Debug Command");
		}).AddTo(_disposables);
		
		SmartConsole.ObserveCommand("events_static").Subscribe(_ => {
			PlayerPrefs.SetInt("eventsStatic", 1);
			ExceptionHandler.RestartClient("FrontEndGameState.cs: Debug Command");
		}).AddTo(_disposables);
		
		SmartConsole.ObserveCommand("errorLog").Subscribe(_ => OnErrorLog()).AddTo(_disposables);

		SmartConsole.ObserveCommand("cheat.deleteProfile").Subscribe(_ => OnCheatDeleteProfile()).AddTo(_disposables);
		SmartConsole.ObserveCommand("cheat.testProfile").Subscribe(_ => OnCheatTestProfile()).AddTo(_disposables);
		SmartConsole.ObserveCommand("cheat.leveluphero").Subscribe(_ => {
			OnCheatLevelUpHero();
			SmartConsole.Visible = false;
		}).AddTo(_disposables);
		SmartConsole.ObserveCommand("cheat.levelupmedal").Subscribe(_ => {
			OnCheatLevelUpMedal();
			SmartConsole.Visible = false;
		}).AddTo(_disposables);
		
		SmartConsole.ObserveCommand("toggleAdTest").Subscribe(_ => OnToggleAdTest()).AddTo(_disposables);
		
		// The handler receives the raw command text; OnShowInfo parses the title and message from
		// it.
		SmartConsole.ObserveCommand("showInfo").Subscribe(OnShowInfo).AddTo(_disposables);

		SmartConsole.ObserveCommand("ES").Subscribe(_ => LocalizationManager.SetSpanishString("Spanish_ES")).AddTo(_disposables);
		SmartConsole.ObserveCommand("LATAM").Subscribe(_ => LocalizationManager.SetSpanishString("Spanish_LATAM")).AddTo(_disposables);
		
		SmartConsole.ObserveCommand("subscribe_termsOfService").Subscribe(_ => {
			PlayerPrefs.SetInt("termsOfServicePending", 0);
		}).AddTo(_disposables);
		
		SmartConsole.ObserveCommand("cheat.disablePinata").Subscribe(_ => {
			FrontEndGameState.PinataDisabled = true;
		}).AddTo(_disposables);

		// Plays the swipe sound whenever the scroll snap's selection changes.
		_horizontalScrollSnap.SelectionChangeAsObservable()
			.Subscribe(_ => AudioManager.PlaySFX(kAudioBlock_MenuSwipe))
			.AddTo(_disposables);

		// Merge completes only after all merged sources complete. The setup therefore waits for
		// every manager's WhenReady stream and for the menu-stack condition. The empty Subscribe
		// is what starts the chain.
		Observable.Merge(
				DecksManager.WhenReady(),
				FortressDataCache.WhenReady(),
				AudioManager.WhenReady(),
				TutorialStepManager.WhenReady(),
				LockedChestManager.WhenReady(),
				LeaguesManager.WhenReady(),
				PendingMatchManager.WhenReady(),
				UpdateManager.WhenAsObservable(() => MenuStack.Count == 0))
			.DoOnCompleted(() => {
				// Runs the initial music and chest indicator, then subscribes so both follow later
				// changes.
				PlayFrontEndMusic();
				UpdateChestAreaFullUI();
				LockedChestManager
					.ObserveChestAreaChanged()
					.Subscribe(_ => UpdateChestAreaFullUI())
					.AddTo(_disposables);
				
			
				DecksManager
					.ObserveHeroChanged()
					.Subscribe(_ => PlayFrontEndMusic())
					.AddTo(_disposables);
				LeaguesManager.UpdateLeague();

			
				// Fires the ready signal once the front end exists and no front-end messages are
				// pending.
				UpdateManager.WhenAsObservable(() => Exists && !FrontEndMessageManager.HasPending)
							 .Subscribe(FrontEndReadySignal.Fire)
							 .AddTo(_disposables);

				BattleMatchFinder.StopRTSession();
				
				// Disabling horizontal scroll snap while the user is in tutorial
				if (!TutorialStepManager.TutorialDone) {
					DisableHorizontalSnapButtons();
					UpdateManager.WhenAsObservable(() => TutorialStepManager.TutorialDone)
						.Subscribe(_ => EnableHorizontalSnapButtons())
						.AddTo(_disposables);
				}

			})
			.Subscribe(_ => { })
			.AddTo(_disposables);

		// The count stays 0 unless the optional Helpshift manager is present and answers.
		UnreadMessagesCount = 0;
		if (HelpshiftManager != null) {
			HelpshiftManager.RequestUnreadMessagesCount()
			                .Subscribe(count => ApplyUnreadMessagesCount(count))
			                .AddTo(_disposables);
		}

		// Hides the blocker via the timer path.
		EnableMainPanel(true, 0f);
		
		Input.multiTouchEnabled = false;
		Cursor.visible = true;
	}

	/// <summary>
	/// Waits for reachability and clears _networkLost. It then pops the top popup only if it is the
	/// no-internet popup, identified by its TitleKey.
	/// </summary>
	private void RemovePopupOnReconnect() {
		UpdateManager.WhenAsObservable(() => Application.internetReachability != NetworkReachability.NotReachable)
			.Subscribe(_ => {
				_networkLost = false;
				if (PopupStack.Count > 0 && ((InfoController.InfoParams)PopupStack.CurrentMenu.GetComponent<InfoController>().MenuParams).TitleKey == "title_no_internet_connection") {
					PopupStack.PopMenu(animate: true);
				}
			})
			.AddTo(_disposables);
	}

	/// <summary>
	/// The badge shows for positive counts and hides for zero or negative ones.
	/// </summary>
	void ApplyUnreadMessagesCount(int count) {
		UnreadMessagesCount = count;
		if (count > 0) {
			_unreadMessagesContainer.SetActive(true);
			_unreadMessagesCount.SetText(count.ToString());
		}
		else {
			_unreadMessagesContainer.SetActive(false);
		}
	}

	/// <summary>
	/// Marks the front end as present and attaches the page-end and swipe handlers.
	/// </summary>
	void OnEnable() {
		Exists = true;
		_horizontalScrollSnap.OnSelectionChangeEndEvent.AddListener(OnPageChanged);
		TouchInput.OnSwipe += OnSwipe;
	}

	/// <summary>
	/// Resets every page except the new one to the top (a normalized vertical position of 1), so
	/// pages left earlier reopen scrolled up. On page 2 of 5, pages 0, 1, 3 and 4 are reset before
	/// subscribers are notified.
	/// </summary>
	void OnPageChanged(int page) {
		for (int i = 0; i < _horizontalScrollSnap.ChildObjects.Length; i++) {
			if (i == page) {
				continue;
			}
			var scrollRects = _horizontalScrollSnap.ChildObjects[i].GetComponentsInChildren<ScrollRect>();
			foreach (var childScrollRect in scrollRects) {
				childScrollRect.verticalNormalizedPosition = 1f;
			}
		}

		Functional.SafeEvaluate(_onPageChanged, page);
	}

	void OnDisable() {
		Exists = false;

		// The IsNull check lets this run even when TouchInput is no longer available.
		if (!TouchInput.IsNull()) {
			TouchInput.OnSwipe -= OnSwipe;
		}
	}

	/// <summary>
	/// Disposes both freeze timers and all subscriptions. Nulling each field makes a second pass
	/// skip them.
	/// </summary>
	void OnDestroy() {
		if (_battleButtonFreezeDisposable != null) {
			_battleButtonFreezeDisposable.Dispose();
			_battleButtonFreezeDisposable = null;
		}

		if (_freezeDisposable != null) {
			_freezeDisposable.Dispose();
			_freezeDisposable = null;
		}
		
		if (_disposables != null) {
			_disposables.Dispose();
			_disposables = null;
		}

		Exists = false;
	}

	/// <summary>
	/// Ignored while any menu or popup is open. A leftward swipe (negative x) goes to the next page
	/// and a rightward one to the previous page; zero x does nothing.
	/// </summary>
	void OnSwipe(Vector2 direction) {
		if (MenuStack.Count != 0 || PopupStack.Count != 0) {
			return;
		}

		if (direction.IsHorizontal()) {
			if (direction.x < 0.0f) {
				_horizontalScrollSnap.NextScreen();
			}
			else if (direction.x > 0.0f) {
				_horizontalScrollSnap.PreviousScreen();
			}
		}
	}

	/// <summary>
	/// The clip path comes from the selected hero: hero id, then the HeroDataTable entry, then its
	/// factionId, then the FactionDataTable entry's frontEndMusicClipPath.
	/// </summary>
	private void PlayFrontEndMusic() {
		var heroInstanceId = DecksManager.GetSelectedHero();
		var currentHero = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroInstanceId);
		var heroFaction = FortressDataCache.GetTable<FactionDataTable>().GetValue(currentHero.factionId);

		var frontEndMusic = heroFaction.frontEndMusicClipPath;

		AudioManager.PlayMusic(frontEndMusic);
	}

	private void OnDeviceId() {
		Debug.Log("Device ID: [" + SystemInfo.deviceUniqueIdentifier + "]");
	}

	
	/// <summary>
	/// Picks MatchChannel 1 for identities containing android_1 or android_2 and 2 for ios_1 or
	/// ios_2. Any other identity logs and returns before any request is sent; after the server
	/// responds the client restarts.
	/// </summary>
	private void OnCheatE3(string identity) {
		Debug.Log("Please wait for server to reconfigure profile ...");
		PlayerPrefs.SetInt("eventsStatic", 0);
		if (identity.Contains("android_1")) { PlayerPrefs.SetInt("MatchChannel", 1); }
		else if (identity.Contains("android_2")) { PlayerPrefs.SetInt("MatchChannel", 1); }
		else if (identity.Contains("ios_1")) { PlayerPrefs.SetInt("MatchChannel", 2); }
		else if (identity.Contains("ios_2")) { PlayerPrefs.SetInt("MatchChannel", 2); }
		else { Debug.Log("INVALID CHEAT CODE"); return; }

		GameSparksManager.SendRequest("SaveData", "CheatE3", "identity", identity).Subscribe(response => {
			ExceptionHandler.RestartClient("FrontEndGameState.cs");
		});
	}

	private void OnErrorLog() {
		GameSparksManager.SendErrorLog("testlog_event", "cheatlog", "request_test_string");
	}

	/// <summary>
	/// Clears the local progress prefs before asking the server, then restarts when the response
	/// arrives.
	/// </summary>
	private void OnCheatDeleteProfile() {
		Debug.Log("Please wait for server to clear profile ...");
		PlayerPrefs.SetInt("MatchChannel", 0);
		PlayerPrefs.SetInt("eventsStatic", 0);
		PlayerPrefs.SetString("CurrentStep", null);
		PlayerPrefs.SetInt("AiMatchCount", 0);
		PlayerPrefs.SetInt("IntroMatchPlayed", 0);
		GameSparksManager.SendRequest("SaveData", "CheatDeleteProfile").Subscribe(response => {
			ExceptionHandler.RestartClient("FrontEndGameState.cs");
		});
	}

	/// <summary>
	/// Puts the profile just past the third AI match locally, then asks the server and restarts on
	/// its response.
	/// </summary>
	private void OnCheatTestProfile() {
		Debug.Log("Please wait for server to clear profile ...");
		PlayerPrefs.SetInt("MatchChannel", 0);
		PlayerPrefs.SetInt("eventsStatic", 0);
		TutorialStepManager.SetCurrentStep("step_aiMatch3Done");
		QuestManager.MatchPlayed(true);
		PlayerPrefs.SetInt("AiMatchCount", 3);
		GameSparksManager.SendRequest("SaveData", "CheatTestProfile").Subscribe(response => {
			ExceptionHandler.RestartClient("FrontEndGameState.cs");
		});
	}

	/// <summary>
	/// Applies the XP locally right away; the server response is ignored.
	/// </summary>
	private void OnCheatAwardHeroXp(int amount)
	{
		DecksManager.AwardHeroXp(amount);
		GameSparksManager.SendRequest("DecksManager", "CheatAwardHeroXp", "amount", amount)
			.Subscribe(response => {
				// Do nothing right now
			}).AddTo(_disposables);

		DecksManager.GetSelectedHero();
	}

	/// <summary>
	/// CardUtility gives the count needed from the current level. A null result means no further
	/// upgrade, and nothing is awarded.
	/// </summary>
	private void OnCheatLevelUpHero()
	{
		var heroInstanceId = DecksManager.GetSelectedHero();
		int heroLevel = DecksManager.GetOwnedCardLevel(heroInstanceId);
		int? xpDelta = CardUtility.CardCountToUpgrade(heroInstanceId, heroLevel);
		if (xpDelta.HasValue)
		{
			OnCheatAwardHeroXp(xpDelta.Value);
		}
	}

	/// <summary>
	/// Adds exactly the medals missing for the next level, locally and on the server.
	/// </summary>
	private void OnCheatLevelUpMedal()
	{
		int medalCountDelta = MedalsManager.MedalCountToNextLevel;
		MedalsManager.MedalsCount += medalCountDelta;
		GameSparksManager.SendRequest("MedalsManager", "CheatCreditMedals", "amount", medalCountDelta)
		.Subscribe(response =>
		{
			// Do nothing right now
		}).AddTo(_disposables);
	}

	private void OnToggleAdTest() {
	}

	/// <summary>
	/// Without quotes, the text is split on spaces: "showInfo Hi There" gives Title "Hi" and
	/// Message "There". With quotes, the odd segments after splitting on '"' are used: 'showInfo
	/// "Big title" "Some text"' gives segment 1 as the title and segment 3 as the message. Missing
	/// parts fall back to placeholder text.
	/// </summary>
	private void OnShowInfo(string msg) {
		var infoParams = new InfoController.InfoParams();
		if (msg.IndexOf("\"") == -1) {
			var splitted = msg.Split(' ');
			infoParams.Title = splitted.Length > 1 ? splitted[1] : "TITLE";
			infoParams.Message = splitted.Length > 2 ? splitted[2] : "MESSAGE";
		}
		else {
			var splitted = msg.Split('"');
			infoParams.Title = splitted.Length >= 2 ? splitted[1] : "LONG TITLE";
			infoParams.Message = splitted.Length >= 4 ? splitted[3] : "LONG MESSAGE";
		}
		PopupStack.PushMenu("Popups/InfoPopup", infoParams, animate: false);
	}
}
