/*
 * Creates one HelpshiftManager component on this object at install time and binds its interfaces
 * to that same instance.
 */
using UnityEngine;
using Zenject;
 

public class HelpshiftInstaller : MonoInstaller<HelpshiftInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<HelpshiftManager>().FromNewComponentOn(gameObject).AsSingle().NonLazy();
        Container.BindInterfacesTo<HelpshiftManager>().FromResolve();
    }
}
