/*
 * Binds the interfaces of MessageQueue and MenuStack, each to a single shared instance.
 */
using UnityEngine;
using Zenject;

public class MessageQueueInstaller : MonoInstaller<MessageQueueInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesTo<MessageQueue>().AsSingle();
        Container.BindInterfacesTo<MenuStack>().AsSingle();
    }
}
