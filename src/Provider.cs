/*
 * Registers the application's services with the Zenject container at startup. Interfaces found by
 * DiUtilities are each bound to their implementing class, and then the managers are bound as
 * single instances. Some of those instances are built as components on this object, some from
 * prefab resources, and some as plain objects. Bindings marked NonLazy are built as soon as the
 * container is, while the rest wait until first requested. SmartConsole is resolved during
 * installation so it can be switched off right away.
 */
using Newtonsoft.Json.Utilities;
using UnityEngine;
using Zenject;

public class Provider : MonoInstaller
{
    public override void InstallBindings()
    {
        // This forces Newtonsoft.Json to statically resolve it's usage of list, it causes an exception on new Unity builds (IL2CPP)
        AotHelper.EnsureList<string>();

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);

        // Interface Finder
        var interfaceFinder = new DiUtilities();
        Container.BindInterfacesTo<DiUtilities>().FromInstance(interfaceFinder).AsSingle();
        foreach (var implementedInterface in interfaceFinder.Interfaces)
        {
            // Each interface DiUtilities reports gets bound to the class it names for that
            // interface, as one shared instance.
            Container.Bind(implementedInterface).To(interfaceFinder.GetClassForInterface(implementedInterface)).AsSingle();
        }

        Container.BindInterfacesTo<ResourceManager>().AsSingle();
        Container.BindInterfacesTo<PersistentDataManager>().AsSingle();        
        Container.Bind<IMenuStack>().FromSubContainerResolve().ByNewPrefabResource("MenuStackContext").AsCached().NonLazy();
        // Both menu stacks come from the same prefab resource, but the untagged binding and the
        // "PopupStack" binding each build their own subcontainer, so they are separate stacks.
        Container.Bind<IMenuStack>().WithId("PopupStack").FromSubContainerResolve().ByNewPrefabResource("MenuStackContext").AsCached().NonLazy();
        Container.BindInterfacesAndSelfTo<SmartConsole>().FromComponentInNewPrefabResource("SmartConsole").AsSingle().NonLazy();
        Container.Bind<IWebRequestManager>().To<WebRequestManager>().AsSingle();
        Container.BindInterfacesTo<UpdateManager>().FromNewComponentOn(this.gameObject).AsSingle();
        Container.Bind<IUpdateManager>().WithId("LateUpdate").To<LateUpdateManager>().FromNewComponentOn(this.gameObject).AsSingle();
        Container.BindInterfacesTo<ThrottledUpdateManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<NetworkMessageManager>().AsSingle();
        Container.BindInterfacesTo<TimerManager>().AsSingle();
        Container.BindInterfacesTo<GameTimeManager>().AsSingle();
        Container.BindInterfacesTo<GameSceneManager>().FromNewComponentOn(this.gameObject).AsSingle();
        Container.BindInterfacesTo<TouchInput>().AsSingle();
        Container.BindInterfacesTo<InputManager>().AsSingle();
        Container.BindInterfacesTo<LocalizationManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<DataTableManager>().AsSingle().NonLazy();
        Container.BindInterfacesTo<ThreadManager>().AsSingle();
        Container.BindInterfacesTo<DesignDataManager>().AsSingle();
        Container.BindInterfacesTo<SocialManager>().AsSingle();
        Container.BindInterfacesTo<GateServerManager>().AsSingle();

        // The stored server value is only logged here; nothing below in this method reads it.
        var server = PlayerPrefs.GetString("server");
        Debug.LogFormat("Current PlayerPrefs Server: {0}", server);

        Container.BindInterfacesAndSelfTo<GameSparksUnity>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<GameSparksManager>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<GameSparksRTUnity>().FromNewComponentOn(this.gameObject).AsSingle();
        Container.BindInterfacesTo<GameSparksLeaderboardManager>().AsSingle();

        Container.DeclareSignal<UIApplicationDidReceiveMemoryWarningSignal>();

        Container.Bind<ExceptionHandler>().FromNewComponentOn(this.gameObject).AsSingle().NonLazy();
        // The interfaces resolve to the ExceptionHandler component bound above rather than
        // creating a second one.
        Container.BindInterfacesTo<ExceptionHandler>().FromResolve();
                
        Container.Bind<IErrorReporter>().FromInstance(new AirbrakeClient("AIRBRAKE_PROJECT_ID", "AIRBRAKE_PROJECT_KEY")).AsSingle();

        Container.Bind<IDataFileManager>().To<DataFileManager>().AsSingle();

        Container.BindInterfacesTo<Analytics>().AsSingle();
        Container.BindInterfacesTo<GameSparksAnalyticsHandler>().AsSingle();
        // Resolving inside InstallBindings builds the console from its prefab now, so it starts
        // disabled.
        Container.Resolve<SmartConsole>().Enabled = false;

        InterfaceFinder.LoadFromCache();
    }
}
