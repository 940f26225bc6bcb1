using System.Linq;
using UnityEngine;
using Zenject;

public static class DiContainerExtensions
{
    /// <summary>
    /// Binds T under the id FromComponent.Identifier to the T component on the GameObject of the
    /// object being injected, so a field asking for that id gets its own object's component (null
    /// if there is none); likewise "FromChildren" and FromParents.Identifier search its children
    /// and its parents, inactive ones too (a prefab instance is inactive while it is injected).
    /// </summary>
    public static void BindInterfaceComponent<T>(this DiContainer container) where T : class
    {
        container.Bind<T>().WithId(FromComponent.Identifier)
            .FromMethod(context => ((Component)context.ObjectInstance).GetComponent<T>());
        container.Bind<T>().WithId("FromChildren")
            .FromMethod(context => ((Component)context.ObjectInstance).GetComponentInChildren<T>(true));
        container.Bind<T>().WithId(FromParents.Identifier)
            .FromMethod(context => ((Component)context.ObjectInstance).GetComponentsInParent<T>(true).FirstOrDefault());
    }
}
