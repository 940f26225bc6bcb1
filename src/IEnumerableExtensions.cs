using System;
using System.Collections.Generic;

public static class IEnumerableExtensions
{
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }

    /// <summary>
    /// The item with the largest key; on a tie the first of them, and default for an empty
    /// sequence.
    /// </summary>
    public static T ByMax<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
    {
        var comparer = Comparer<TKey>.Default;
        var best = default(T);
        var bestKey = default(TKey);
        var first = true;
        foreach (var item in source)
        {
            var key = keySelector(item);
            if (first || comparer.Compare(key, bestKey) > 0)
            {
                best = item;
                bestKey = key;
                first = false;
            }
        }
        return best;
    }

    /// <summary>
    /// The items of source, in order, count times over.
    /// </summary>
    public static IEnumerable<T> Repeat<T>(IEnumerable<T> source, int count)
    {
        for (var i = 0; i < count; i++)
        {
            foreach (var item in source)
            {
                yield return item;
            }
        }
    }
}
