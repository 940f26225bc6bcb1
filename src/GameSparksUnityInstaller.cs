/*
 * Binds the GameSparksUnity component on this object as one shared instance, under its own type
 * and all its interfaces.
 */
using UnityEngine;
using Zenject;

public class GameSparksUnityInstaller : MonoInstaller<GameSparksUnityInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<GameSparksUnity>().FromInstance(GetComponent<GameSparksUnity>()).AsSingle();
    }
}
