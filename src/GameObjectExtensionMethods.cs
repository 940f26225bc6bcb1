using UnityEngine;

public static class GameObjectExtensionMethods
{
    /// <summary>
    /// The component of type T on the object, added first if it has none.
    /// </summary>
    public static T RequireComponent<T>(this GameObject @this) where T : Component
    {
        var component = @this.GetComponent<T>();
        return component != null ? component : @this.AddComponent<T>();
    }

    /// <summary>
    /// The first T found on the object or, going up, on one of its parents; null if none has one.
    /// </summary>
    public static T GetComponentInParents<T>(this GameObject @this) where T : class
    {
        for (var transform = @this.transform; transform != null; transform = transform.parent)
        {
            var component = transform.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// True if other is this object or one of its parents.
    /// </summary>
    public static bool ContainsInParents(this GameObject @this, GameObject other)
    {
        for (var transform = @this.transform; transform != null; transform = transform.parent)
        {
            if (transform.gameObject == other)
            {
                return true;
            }
        }
        return false;
    }

    public static RectTransform GetRectTransform(this GameObject @this)
    {
        return @this.GetComponent<RectTransform>();
    }
}
