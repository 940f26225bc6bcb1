/*
 * Forwards cache queries and settings to Unity's static Caching class. The values belong to the
 * engine-wide cache, not to the object.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiCaching : ICaching
{
    public DiCaching()
    {
    }
    /// <summary>
    /// Returns the result of Caching.ClearCache, which empties the engine's downloaded-bundle
    /// cache.
    /// </summary>
    public bool CleanCache()
    {
        return Caching.ClearCache();
    }
    public bool IsVersionCached(string url, Hash128 hash)
    {
        return Caching.IsVersionCached(url, hash);
    }
    public bool MarkAsUsed(string url, Hash128 hash)
    {
        return Caching.MarkAsUsed(url, hash);
    }
    public bool compressionEnabled
    {
        get
        {
            return Caching.compressionEnabled;
        }
        set
        {
            Caching.compressionEnabled = value;
        }
    }
    public bool ready
    {
        get
        {
            return Caching.ready;
        }
    }
}
