/*
 * Binds every interface of the serialized front-end game state component to that one instance, and
 * binds UnityObjectManager's interfaces to a single shared instance.
 */
using UnityEngine;
using Zenject;

public class FrontEndGameStateInstaller : MonoInstaller<FrontEndGameStateInstaller>
{
    [SerializeField]
    private MonoBehaviour _frontEndGameState;

    public override void InstallBindings()
    {
        Container.Bind(_frontEndGameState.GetType().GetInterfaces()).To(_frontEndGameState.GetType()).FromInstance(_frontEndGameState).AsSingle();
        Container.BindInterfacesTo<UnityObjectManager>().AsSingle();
    }
}
