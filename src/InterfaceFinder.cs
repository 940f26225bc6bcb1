using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Finds the components on an object and its children that implement an interface. The
/// interfaces of each component type are looked up once and kept.
/// </summary>
public static class InterfaceFinder
{
    private static readonly Dictionary<Type, Type[]> _interfacesByType = new Dictionary<Type, Type[]>();

    /// <summary>
    /// Fills the lookup for every component type of the game ahead of the first search.
    /// </summary>
    public static void LoadFromCache()
    {
        foreach (var type in typeof(InterfaceFinder).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t)))
        {
            InterfacesOf(type);
        }
    }

    /// <summary>
    /// The component's own object always counts: Zenject injects a new prefab instance while it is
    /// still inactive, and colliders look up their shapes then.
    /// </summary>
    public static List<T> GetInterfaceComponents<T>(this Component component, bool includeInactive = true) where T : class
    {
        return component.GetComponentsInChildren<Component>(true)
            .Where(c => includeInactive || c.gameObject == component.gameObject || c.gameObject.activeInHierarchy)
            .Where(c => InterfacesOf(c.GetType()).Contains(typeof(T)))
            .Cast<T>()
            .ToList();
    }

    private static Type[] InterfacesOf(Type type)
    {
        Type[] interfaces;
        if (!_interfacesByType.TryGetValue(type, out interfaces))
        {
            interfaces = type.GetInterfaces();
            _interfacesByType[type] = interfaces;
        }
        return interfaces;
    }
}
