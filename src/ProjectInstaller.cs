/*
 * Registers the application-wide services in the Zenject container. Most are single instances
 * exposed only through their interfaces. Those marked NonLazy are built as soon as the container
 * is, and the rest are created the first time something injects them. A few bindings also expose
 * the concrete class, create the instance as a component on a GameObject, or resolve it from a
 * prefab subcontainer.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;
using UnityEngine.Assertions;
using TMPro;
using TransformMessaging;
using UniRx;
using Object = UnityEngine.Object;

public class ProjectInstaller : MonoInstaller<ProjectInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesTo<FortressAnalytics>().AsSingle();

        Container.BindInterfacesTo<ScreenManager>().AsSingle().NonLazy();

        Container.BindInterfacesTo<TimedLogger>().AsSingle();
        // Also bound as itself because DecksManagersFactory takes the concrete DecksManager in its
        // constructor.
        Container.BindInterfacesAndSelfTo<DecksManager>().AsSingle();
        Container.BindInterfacesTo<CardUtility>().AsSingle().NonLazy();
        Container.BindInterfacesTo<ChestTokensManager>().AsSingle();
        Container.BindInterfacesTo<CurrencyManager>().AsSingle();
        Container.BindInterfacesTo<ConnectionObserver>().AsSingle().NonLazy();
        Container.BindInterfacesTo<FortressDataCache>().AsSingle().NonLazy();
        Container.BindInterfacesTo<FortressAudioUtility>().AsSingle();
        Container.BindInterfacesTo<StringLookup>().AsSingle().NonLazy();
        Container.BindInterfacesTo<NetworkSerializer>().AsSingle();
        Container.BindInterfacesTo<GameIAPManager>().AsSingle().NonLazy();
        // Bound as the concrete class only, so consumers such as WaveManager inject
        // CurrentMatchParameters by that type.
        Container.Bind<CurrentMatchParameters>().AsSingle();
        Container.BindInterfacesTo<BattleMatchNetworking>().AsSingle();
        Container.BindInterfacesTo<BattleMatchFinder>().AsSingle();
        Container.BindInterfacesTo<BattleMatchParticipants>().AsSingle();
        Container.BindInterfacesTo<NetworkTrafficLogger>().AsSingle().NonLazy();
        Container.BindInterfacesTo<BattleMatchCoordinator>().AsSingle().NonLazy();
        Container.BindInterfacesTo<BattleLogManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<LockedChestManager>().AsSingle();
        Container.BindInterfacesTo<MedalsManager>().AsSingle();
        Container.BindInterfacesTo<SaveDataManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<ServerTimeManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<StoreManager>().AsSingle();
        Container.BindInterfacesTo<AccountStatusManager>().AsSingle();
        Container.BindInterfacesTo<PlayerLevelManager>().AsSingle();
        Container.BindInterfacesTo<LoadingScreenManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<QuestManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<ContestManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<InboxManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<LeaguesManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<OnlineStatusManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<PendingMatchManager>().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<SpectatorControllerTest>().AsSingle().NonLazy();
        Container.BindInterfacesTo<AudioManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<FrontEndMessageManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<BattleEventsManager>().AsSingle();
        Container.BindInterfacesTo<TutorialConditions>().AsSingle();
        // Zenject creates a new GameObject holding this component, and NonLazy makes it exist from
        // startup.
        Container.BindInterfacesTo<TutorialStepManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.BindInterfacesTo<AchievementManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<SinglePlayerManager>().AsSingle();
        Container.BindInterfacesTo<WebImageManager>().AsSingle();
        // Like CurrentMatchParameters, this is available only under its concrete type, not through
        // any interface.
        Container.Bind<HashManager>().AsSingle();
        Container.BindInterfacesTo<InstanceProvider>().AsSingle().NonLazy();
        Container.BindInterfacesTo<ConnectionStateObserver>().AsSingle().NonLazy();

        Container.BindInterfaceComponent<Camera>(); 
        Container.BindInterfaceComponent<Poolable>(); 
        Container.BindInterfaceComponent<RawImage>(); 
        Container.BindInterfaceComponent<RectTransform>(); 
        Container.BindInterfaceComponent<Button>(); 
        Container.BindInterfaceComponent<Canvas>(); 
        Container.BindInterfaceComponent<Image>(); 
        Container.BindInterfaceComponent<MeshRenderer>();
        Container.BindInterfaceComponent<Text>();
        Container.BindInterfaceComponent<Slider>();
        Container.BindInterfaceComponent<TextMeshProUGUI>();
        Container.BindInterfaceComponent<ObservableListener>();

        // A signal must be declared in the container before it can be fired or subscribed through
        // it.
        Container.DeclareSignal<FrontEndReadySignal>();
        // Visible only to DecksManagersFactory, so no other class can get LeaguesDeckManager from
        // this container.
        Container.Bind<LeaguesDeckManager>().AsSingle().WhenInjectedInto<DecksManagersFactory>();
        // Self binding is needed because DecksManagersFactory asks for the concrete class.
        // AsSingle shares one instance between that and the interface binding, so a type set
        // through IDecksManagerExchanger is the value Create reads.
        Container.BindInterfacesAndSelfTo<DecksManagerExchanger>().AsSingle();
        // Exposes the factory as IFactory<IDecksManager> and as its own type, backed by one shared
        // instance.
        Container.BindInterfacesAndSelfTo<DecksManagersFactory>().AsSingle();
        // Bound only under IApplicationPauseObservable and created lazily as a component on its
        // own new GameObject.
        Container.Bind<IApplicationPauseObservable>().To<ApplicationPauseObservable>().FromNewComponentOnNewGameObject().AsSingle();
        // Added as a component to the installer's own GameObject rather than a new one, and
        // created at startup.
        Container.BindInterfacesTo<TapdaqAdManager>().FromNewComponentOn(gameObject).AsSingle().NonLazy();
        Container.BindInterfacesTo<KochavaManager>().AsSingle().NonLazy();
        // Resolved from a subcontainer built by instantiating the HelpshiftContext prefab
        // resource. AsCached reuses that result for this binding, and NonLazy builds it at
        // startup.
        Container.Bind<IHelpshiftManager>().FromSubContainerResolve().ByNewPrefabResource("HelpshiftContext").AsCached().NonLazy();
    }
}
