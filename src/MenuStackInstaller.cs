/*
 * Registers one shared UnityObjectManager and one MenuStack with Zenject, each bound under every
 * interface it implements.
 */
using Zenject;

public class MenuStackInstaller : MonoInstaller<MenuStackInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesTo<UnityObjectManager>().AsSingle();
        Container.BindInterfacesTo<MenuStack>().AsSingle();
    }
}
