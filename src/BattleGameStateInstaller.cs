/*
 * Builds the dependency container for a battle scene. It exposes the scene's serialized game-state
 * component under every interface it implements, and creates two range indicators from prefab
 * resources. It resolves the message queue from a prefab-based subcontainer and registers the
 * battle services as singletons, several of them created at install time. It declares the battle
 * start signal and registers a series of component interfaces. It also registers status-condition
 * handlers and the value containers as transient, so each injection gets a new object.
 */
using UnityEngine;
using Zenject;

public class BattleGameStateInstaller : MonoInstaller<BattleGameStateInstaller>
{
	[SerializeField]
	private MonoBehaviour _battleGameState;

	public override void InstallBindings()
	{
		// The runtime type of the serialized component is read here, so the field must be assigned
		// in the inspector. Every interface that type implements then resolves to this one
		// existing instance.
		Container.Bind(_battleGameState.GetType().GetInterfaces()).To(_battleGameState.GetType()).FromInstance(_battleGameState).AsSingle();
		// Each indicator is taken from a new instance of a prefab loaded from Resources. NonLazy
		// creates it while the container is installed rather than on first request.
		Container.BindInterfacesAndSelfTo<HeroRangeIndicator>().FromComponentInNewPrefabResource("Content/gen/gen_heroRangeIndicator").AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<EffectRangeIndicator>().FromComponentInNewPrefabResource("Content/gen/gen_effectRangeIndicator").AsSingle().NonLazy();
		// IMessageQueue comes from a separate subcontainer that is built by instantiating the
		// "MessageQueueContext" prefab resource.
		Container.Bind<IMessageQueue>().FromSubContainerResolve().ByNewPrefabResource("MessageQueueContext").AsSingle().NonLazy();
		Container.BindInterfacesTo<BattleState>().AsSingle();
		Container.BindInterfacesAndSelfTo<EntityManager>().AsSingle();
		Container.BindInterfacesTo<FortressPoolManager>().AsSingle();
		Container.BindInterfacesTo<WaveManager>().AsSingle();
		Container.BindInterfacesTo<MatchTimer>().AsSingle().NonLazy();
		// Only one QuadCollisionManager is created. The two interface bindings below use
		// FromResolve to hand out that same instance.
		Container.Bind<QuadCollisionManager>().ToSelf().AsSingle().NonLazy();
		Container.Bind<IQuadCollisionManager>().To<QuadCollisionManager>().FromResolve();
		// The registry interface can only be injected into ShapeCollider. Other consumers see only
		// IQuadCollisionManager.
		Container.Bind<IQuadCollisionRegistry>().To<QuadCollisionManager>().FromResolve().WhenInjectedInto<ShapeCollider>();
		Container.BindInterfacesTo<HotspotLocator>().AsSingle();
		Container.BindInterfacesTo<TeamUtility>().AsSingle();
		Container.BindInterfacesTo<AbilityUtility>().AsSingle();
		Container.BindInterfacesTo<BattleNavigation>().AsSingle();
		Container.BindInterfacesTo<UnityObjectManager>().AsSingle();
		Container.BindInterfacesAndSelfTo<BattleCheats>().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<PinataTextManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<BatchManager>().AsSingle();

		// Declaring the signal lets objects in this container fire and subscribe to
		// StartBattleSignal.
		Container.DeclareSignal<StartBattleSignal>();

		Container.BindInterfaceComponent<IAbilityController>();
		Container.BindInterfaceComponent<IAbilityEffect>();
		Container.BindInterfaceComponent<IAbilityProxyController>();
		Container.BindInterfaceComponent<IActor>();
		Container.BindInterfaceComponent<ICircleMeshGenerator>();
		Container.BindInterfaceComponent<IEnergyTracker>();
		Container.BindInterfaceComponent<IEntity>();
		Container.BindInterfaceComponent<IEntityHealth>();
		Container.BindInterfaceComponent<IEntityHeroHealth>();
		Container.BindInterfaceComponent<IEntityTransformSyncDataSource>();
		Container.BindInterfaceComponent<IGameUnit>();
		Container.BindInterfaceComponent<IHealthBar>();
		Container.BindInterfaceComponent<IHero>();
		Container.BindInterfaceComponent<IHotspotSource>();
		Container.BindInterfaceComponent<IMover>();
		Container.BindInterfaceComponent<IRVOAgent>();
		Container.BindInterfaceComponent<IShapeCollider>();
		Container.BindInterfaceComponent<IStatusConditionContainer>();
		Container.BindInterfaceComponent<IStatusConditionController>();
		Container.BindInterfaceComponent<ITargeter>();
		Container.BindInterfaceComponent<IUnitAnimator>();
		Container.BindInterfaceComponent<IUnitAvoidance>();
		Container.BindInterfaceComponent<IUnitDamageFlash>();
		Container.BindInterfaceComponent<IUnitProxyAnimator>();
        Container.BindInterfaceComponent<IHeroReviveComponent>();
        Container.BindInterfaceComponent<IOverlayPanel>();
        Container.BindInterfaceComponent<Circle>();
		Container.BindInterfaceComponent<EntityTeam>();
		Container.BindInterfaceComponent<Pathfinding.RVO.RVOController>();
		Container.BindInterfaceComponent<Seeker>();
		Container.BindInterfaceComponent<UnitGhostEffects>();
		Container.BindInterfaceComponent<UnitProxyAnimator>();

		// A convention scan binds every type deriving from IStatusConditionHandler. As a transient
		// binding, each injection creates new handler instances.
		Container.Bind<IStatusConditionHandler>().To(x => x.AllTypes().DerivingFrom<IStatusConditionHandler>()).AsTransient();
		Container.Bind<StatusConditionUtils.MultiplierContainer>().ToSelf().AsTransient();
		Container.Bind<StatusConditionUtils.MultiplierContainer_Inner>().ToSelf().AsTransient();
		Container.Bind<StatusConditionUtils.AdderContainer>().ToSelf().AsTransient();
		Container.Bind<StatusConditionUtils.MinMaxContainer>().ToSelf().AsTransient();
    }
}
