using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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
        return source.Best(keySelector, 1);
    }

    /// <summary>
    /// The item with the smallest key; on a tie the first of them, and default for an empty
    /// sequence.
    /// </summary>
    public static T ByMin<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
    {
        return source.Best(keySelector, -1);
    }

    /// <summary>
    /// The items of source, filtered by predicate only when condition is true.
    /// </summary>
    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
    {
        return condition ? source.Where(predicate) : source;
    }

    /// <summary>
    /// A sequence of the one item.
    /// </summary>
    public static IEnumerable<T> YieldSingle<T>(this T item)
    {
        yield return item;
    }

    /// <summary>
    /// The rest of the enumerator's items as a sequence.
    /// </summary>
    public static IEnumerable GetIEnumerable(this IEnumerator enumerator)
    {
        while (enumerator.MoveNext())
        {
            yield return enumerator.Current;
        }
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

    private static T Best<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector, int sign)
    {
        var comparer = Comparer<TKey>.Default;
        var best = default(T);
        var bestKey = default(TKey);
        var first = true;
        foreach (var item in source)
        {
            var key = keySelector(item);
            if (first || sign * comparer.Compare(key, bestKey) > 0)
            {
                best = item;
                bestKey = key;
                first = false;
            }
        }
        return best;
    }
}
