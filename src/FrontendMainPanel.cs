/*
 * Drives the front end's battle button and quest box. On injection it registers itself and, once
 * fortress data and decks are ready, builds the battle button for the selected hero and rebuilds
 * it on each hero change. The button comes from a hero prefab or, when the hero has none, from a
 * sprite shown on the fixed image, and a loading veil fades out after each load. FindBattle
 * refreshes the maintenance status, then starts a tutorial match, an AI match or the find-battle
 * menu. CanBattle reads and writes the interactable state of the button kept in FrontEndGameState.
 */
using System;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using UnityEngine.Serialization;

public class FrontendMainPanel : MonoBehaviour 
{
    #region Zenject_Injections

    [Inject] private IInstanceProvider InstanceProvider;
    [Inject(Id = "PopupStack")] private IMenuStack PopupStack;
    [Inject] private IUnityObjectManager UnityObjectManager;
    [Inject] private IDesignDataManager DesignDataManager;
    [Inject] private IAudioManager AudioManager;
    [Inject] private IMenuStack MenuStack;
    [Inject] private SmartConsole SmartConsole;
    [Inject] private IFrontEndGameState FrontEndGameState;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IDecksManager DecksManager;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private ITutorialStepManager TutorialStepManager;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IUpdateManager UpdateManager;
    [Inject] private IExceptionHandler ExceptionHandler;
    [Inject] private ITimerManager TimerManager;
    [Inject] private IGateServerManager GateServerManager;
    [Inject] private IAuthentication Authentication;

    #endregion

    #region Inspector_Variables

    [SerializeField]
    private Vector2 _battleButtonOffset;

    [SerializeField]
    private Image _battleButtonImage;

    [SerializeField]
    private GameObject _parentObject;

    [SerializeField] 
    private ResourceLink _FindBattleMenu;

    [SerializeField]
    private Image _loadingVeil;

    [SerializeField] 
    private float _fadeInTime = 1f;

    #endregion

    private readonly CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// Console variable cheat.autoBattle; when true at Start, a battle search begins at once.
    /// </summary>
    private SmartConsole.Variable<bool> _autoBattle;

    private IDisposable _heroUpdateDisposable;

    private GameObject _battleButtonPrefabInstance;

    void Start()
    {
        Boolean startup = false;
        _autoBattle = SmartConsole.CreateVariable("cheat.autoBattle", "automatically battle", startup);
        
        if(_autoBattle)
            FindBattle();
    }

    public Boolean CanBattle
    {
        get
        {
            // Needs an interactable battle button; after the tutorial both menu stacks must also
            // be idle and empty, while during the tutorial the stacks are not checked.
            return FrontEndGameState.BattleButton.interactable && (!TutorialStepManager.TutorialDone || (!MenuStack.Pushing && !MenuStack.Popping && !PopupStack.Pushing && !PopupStack.Popping && MenuStack.Count == 0 && PopupStack.Count == 0));
        }
        set
        {
            FrontEndGameState.BattleButton.interactable = value;
        }
    }

    public void FindBattle()
    {
        // No battle search without a valid display name.
        if (!Authentication.IsValidDisplayName)
            return;
            
        // The checks below wait for a fresh maintenance status, so they use the server's latest
        // answer.
        GateServerManager.GetUpdatedMaintenanceStatus().Subscribe(_ =>
        {
            var aiMatchInt = PlayerPrefs.GetInt("AiMatchCount");
            if (!CanBattle || GateServerManager.MaintenanceMode)
                return;

            // Disabled before a route is chosen, so repeated taps during the search start nothing
            // more.
            CanBattle = false;

            // A tutorial match comes first; otherwise the first three matches counted in the
            // AiMatchCount preference (values 0 to 2, and 0 when unset) are AI matches, and later
            // ones open the find-battle menu with non-league parameters.
            if (TutorialStepManager.TryStartMatch())
                return;

            else if (aiMatchInt < 3)
            {
                TutorialStepManager.PlayAiMatch();
            }
            else
            {
                var param = new BattleMatchParameters();
                param.IsPlayerInLeague = false;
                var battleIntroParam = new BattleIntroController.Parameters() {BattleMatchParameters = param};
                MenuStack.PushMenu(_FindBattleMenu.Path, battleIntroParam, false);
            }
        }).AddTo(_disposables);
    }

    public void ShowQuestBox()
    {
        if (TutorialStepManager.TutorialDone)
        {
			// Be sure to not have any menu opened
			if(MenuStack.Count > 0)
				return;

			MenuStack.PushMenu("Menus/QuestBoxMenu", null, false);

			// The usage tip appears only the first time the quest menu opens, tracked by
			// QuestMenuLooked going from 0 to 1.
			if(TutorialStepManager.QuestMenuLooked == 0)
			{
				TutorialStepManager.Command_ShowIntroTips("quest_usageWarning");
				TutorialStepManager.QuestMenuLooked = 1;
			}
        }
    }

    #region Zenject Injection

    [Inject]
    void OnInject()
    {
        // Registered so other code can fetch this panel through the instance provider.
        InstanceProvider.Register<FrontendMainPanel>(this);

        // Without a battle button image no hero button is built at all.
        if (!_battleButtonImage.IsNull())
        {
            // The first subscription shows the hero selected at readiness; the second forwards
            // each later hero change.
            WhenReady()
                .Subscribe(_ => UpdateHeroId(DecksManager.GetSelectedHero()))
                .AddTo(_disposables);
            WhenReady()
                .SelectMany(_ => DecksManager.ObserveHeroChanged())
                .Subscribe(UpdateHeroId)
                .AddTo(_disposables);
        }
    }

    private void UpdateHeroId(string heroId)
    {
        // Cancels a load still pending for a previous hero and destroys the button built for it
        // before the new load starts.
        if (_heroUpdateDisposable != null)
            _heroUpdateDisposable.Dispose();

        UnityObjectManager.Destroy(_battleButtonPrefabInstance);

        // Veil fully opaque while the new button loads.
        _loadingVeil.SetAlpha(1.0f);

        var spritePath = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroId).battleButtonPrefabPath;

        // A hero with a prefab path gets a full button prefab; otherwise its image path fills the
        // fixed image.
        if (!string.IsNullOrEmpty(spritePath))
        {
            _heroUpdateDisposable = ResourceManager.LoadAssetAsync<GameObject>(spritePath)
                .Subscribe(prefab =>
                {
                    var parentTransform = _parentObject.transform; 
                    _battleButtonPrefabInstance = UnityObjectManager.Instantiate(prefab, parentTransform);

                    // Placed under _parentObject at the configured offset and as the first
                    // sibling, so it draws behind the other children.
                    var rect = (RectTransform) _battleButtonPrefabInstance.transform;
                    rect.localScale = Vector2.one;
                    rect.anchoredPosition = _battleButtonOffset;
                    rect.SetSiblingIndex(0);

                    var button = _battleButtonPrefabInstance.GetComponentInChildren<Button>();

                    // The prefab's button becomes the game state's battle button, which CanBattle
                    // then reads and writes, and clicks on it run FindBattle.
                    if (button.IsAlive())
                    {
                        button.onClick.AddListener(FindBattle);
                        FrontEndGameState.BattleButton = button;
                    }

                    // Fades the veil from 1 to 0 over _fadeInTime with a back ease-out; the
                    // IsAlive check covers the veil being destroyed mid-fade.
                    Easing.ObservableEase(Easing.Function.BackEaseOut, _fadeInTime, 1, 0)
                        .Subscribe(f => { if (_loadingVeil.IsAlive())
                                              _loadingVeil.SetAlpha(f); }).AddTo(_disposables);
                });
                    
            // The fixed image is hidden while a prefab stands in for it.
            _battleButtonImage.gameObject.SetActive(false);
        }
        else
        {
            var imagePath = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroId).battleButtonImagePath;

            _heroUpdateDisposable = ResourceManager.LoadAssetAsync<Sprite>(imagePath)
                .Subscribe(sprite =>
                {
                    _battleButtonImage.gameObject.SetActive(true);
                    _battleButtonImage.sprite = sprite;

                    Easing.ObservableEase(Easing.Function.BackEaseOut, _fadeInTime, 1, 0)
                        .Subscribe(f => { if (_loadingVeil.IsAlive())
                                              _loadingVeil.SetAlpha(f); }).AddTo(_disposables);
                });
        }
    }

    /// <summary>
    /// Emits once both the fortress data cache and the decks manager report ready.
    /// </summary>
    private IObservable<Unit> WhenReady()
    {
        return
            Observable.WhenAll(
                FortressDataCache.WhenReady(),
                DecksManager.WhenReady()
                );
    }
        
    #endregion

    void OnDestroy ()
	{
		// The current hero load is held outside _disposables, so it is released separately.
		if (_heroUpdateDisposable != null)
			_heroUpdateDisposable.Dispose();

        _disposables.Dispose();
	}
}
