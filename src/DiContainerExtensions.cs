using UnityEngine;
using Zenject;

public static class DiContainerExtensions
{
    /// <summary>
    /// Binds T under the id FromComponent.Identifier to the T component on the GameObject of the
    /// object being injected, so a field asking for that id gets its own object's component (null
    /// if there is none); under the id "FromChildren" it gets the first T on its object or below, active or not.
    /// </summary>
    public static void BindInterfaceComponent<T>(this DiContainer container) where T : class
    {
        container.Bind<T>().WithId(FromComponent.Identifier)
            .FromMethod(context => ((Component)context.ObjectInstance).GetComponent<T>());
        container.Bind<T>().WithId("FromChildren")
            .FromMethod(context => ((Component)context.ObjectInstance).GetComponentInChildren<T>(true));
    }
}
