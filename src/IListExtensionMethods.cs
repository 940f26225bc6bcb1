using System.Collections.Generic;
using UnityEngine;

public static class IListExtensionMethods
{        
    /// <summary>
    /// Shuffles in place; returns the same list so calls can be chained.
    /// </summary>
    public static IList<T> Shuffle<T>(this IList<T> @this)
    {
        ShuffleInternal(@this);
        return @this;
    }
    
    public static List<T> Shuffle<T>(this List<T> @this)
    {
        ShuffleInternal(@this);
        return @this;
    }
    
    /// <summary>
    /// The item at index, or the type's default when index is outside the list.
    /// </summary>
    public static T TryGetValue<T>(this IList<T> @this, int index)
    {
        return @this.TryGetValue(index, default(T));
    }

    /// <summary>
    /// The item at index, or defaultValue when index is outside the list.
    /// </summary>
    public static T TryGetValue<T>(this IList<T> @this, int index, T defaultValue)
    {
        return index >= 0 && index < @this.Count ? @this[index] : defaultValue;
    }

    static void ShuffleInternal<T>(this IList<T> @this)
    {
        for (var i = 0; i < @this.Count; i++)
        {
            // Integer Random.Range excludes the upper bound, so this runs from i to Count - 1.
            var randomIndex = Random.Range(i, @this.Count);
            var temp = @this[randomIndex];
            @this[randomIndex] = @this[i];
            @this[i] = temp;
        }
    }
}
