using UnityEngine;

public static class ComponentExtensionMethods
{
    /// <summary>
    /// The component of type T on this component's object, added first if it has none.
    /// </summary>
    public static T RequireComponent<T>(this Component @this) where T : Component
    {
        return @this.gameObject.RequireComponent<T>();
    }

    public static RectTransform GetRectTransform(this Component @this)
    {
        return @this.GetComponent<RectTransform>();
    }
}
