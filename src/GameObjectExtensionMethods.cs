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

    /// <summary>
    /// The layers that objects on layer collide with, as a mask; layer -1 stands for the
    /// object's own layer.
    /// </summary>
    public static int GetCollisionMask(this GameObject @this, int layer = -1)
    {
        if (layer == -1)
        {
            layer = @this.layer;
        }
        var mask = 0;
        for (var i = 0; i < 32; i++)
        {
            if (!Physics.GetIgnoreLayerCollision(layer, i))
            {
                mask |= 1 << i;
            }
        }
        return mask;
    }

    public static RectTransform GetRectTransform(this GameObject @this)
    {
        return @this.GetComponent<RectTransform>();
    }
}
