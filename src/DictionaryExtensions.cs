using System.Collections.Generic;

public static class DictionaryExtensions
{
    /// <summary>
    /// The value stored under key; a missing key throws, as the indexer does.
    /// </summary>
    public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
        return dictionary[key];
    }

    /// <summary>
    /// The value stored under key, or the type's default when the key is missing.
    /// </summary>
    public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
        TValue value;
        dictionary.TryGetValue(key, out value);
        return value;
    }

    /// <summary>
    /// The value stored under key, or defaultValue when the key is missing.
    /// </summary>
    public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
    {
        TValue value;
        return dictionary.TryGetValue(key, out value) ? value : defaultValue;
    }
}
