/*
 * Serves typed design values from one JSON string-to-string table loaded through the table
 * manager. CacheData, also returned by WhenReady, loads that table. The GetCachedValue methods
 * then read it synchronously through the lazy DataTable property, while GetValue waits for the
 * table before reading. Each key's raw string is converted by SafeConvert on first request, and
 * the result is memoized in _cachedTable so conversion runs once per key.
 */
using UnityEngine;
using Zenject;
using UniRx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Globalization;

public class DesignDataManager : IDesignDataManager
{
    IDisposable _disposable;
    /// <summary>
    /// Converted values keyed by design key alone, filled by both GetCachedValue_Internal
    /// overloads.
    /// </summary>
    readonly Dictionary<string,object> _cachedTable = new Dictionary<string,object>();
    Dictionary<string,string> _dataTable_Cached;

    [Inject] IDataTableManager DataTableManager;

    public IObservable<Unit> WhenReady()
    {
        return CacheData();
    }
    
    public IObservable<Unit> CacheData()
    {
        return DataTableManager.CacheTable<Dictionary<string, string>>("DataFiles/designData.json");
    }

    public IObservable<T> GetValue<T>( string key )
    {
        // The emitted table is not used: by the time it arrives the table manager has cached it,
        // so the DataTable property can read it.
        return DataTableManager.GetTable<Dictionary<string,string>>("DataFiles/designData.json").Select( table => GetCachedValue_Internal<T>( DataTable, key ) );
    }

    public T GetCachedValue<T>( string key )
    {
        return GetCachedValue_Internal<T>( DataTable, key );
    }

    public IObservable<T> GetValue<T>( string key, T valueIfMissing )
    {
        return DataTableManager.GetTable<Dictionary<string,string>>("DataFiles/designData.json").Select( table => GetCachedValue_Internal<T>( DataTable, key, valueIfMissing ) );
    }

    public T GetCachedValue<T>( string key, T valueIfMissing )
    {
        return GetCachedValue_Internal<T>( DataTable, key, valueIfMissing );
    }

    T GetCachedValue_Internal<T>(Dictionary<string,string> table, string key, T valueIfMissing)
    {
        object obj;
        if( !_cachedTable.TryGetValue( key, out obj ) )
        {
            string value;
            if( table.TryGetValue( key, out value  ) )
            {
                obj = SafeConvert<T>(value);
            }
            else
            {
                // The fallback itself is cached, so later calls for this key return it even if
                // they pass a different fallback.
                obj = valueIfMissing;
            }
            _cachedTable.Add(key,obj); 
        }
        return (T)obj;
    }

    T GetCachedValue_Internal<T>(Dictionary<string,string> table, string key)
    {
        object obj;
        if( !_cachedTable.TryGetValue( key, out obj ) )
        {
            string value = table.GetValue( key );
            obj = SafeConvert<T>(value);
            _cachedTable.Add(key,obj); 
        }
        return (T)obj;
    }

    /// <summary>
    /// Converts some inputs into the requested type
    /// </summary>
    /// <param name="o"> Input </param>
    /// <typeparam name="T">Type</typeparam>
    /// <returns>casted object or exception if failed</returns>
    static T SafeConvert<T>(object o)
    {
        var t = typeof(T);

        // Integers are parsed through float and truncated, so "2.7" yields 2 and "3" yields 3.
        if( t == typeof(int) )
            return (T)(object)(int)(float)Convert.ChangeType( o, typeof(float), CultureInfo.InvariantCulture );

        var str = o as string;
        if( str != null )
        {
            if( t == typeof(float[]) )
            {
                // Comma-separated list, so "1.5,2" becomes {1.5f, 2f}. The invariant culture makes
                // the dot the decimal mark regardless of device locale.
                var floats = str.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

                return (T)(object)floats;
            }
            else if( t == typeof(int[]) )
            {
                var ints = str.Split(',').Select(int.Parse).ToArray();

                return (T)(object)ints;
            }
            else if( t == typeof(TimeSpan) )
            {
                TimeSpan timeSpan = new TimeSpan();
                // Each match is an optional run of digits followed by one letter naming a unit.
                var regex = new Regex("((?<value>\\d*)(?<unit>[a-zA-z]))");

                var multiplier = new Dictionary<string, int>
                {
                    {"s",1 },
                    { "m",60 },
                    { "h", 60*60 },
                    { "d", 60*60*24 },
                    { "w", 60*60*24*7 },
                    { "y", 60*60*24*365 },
                };

                // Sums every number-unit pair, so "1h30m" gives 3600 + 30*60 = 5400 seconds.
                // Letters missing from the table, including uppercase ones, add nothing.
                foreach( Match match in regex.Matches( str ) )
                {
                    var unit = match.Groups["unit"].Value;
                    var value = SafeConvert<int>( match.Groups["value"].Value );
                    int multValue;
                    if( multiplier.TryGetValue( unit, out multValue ) )
                    {
                        timeSpan = timeSpan.Add( TimeSpan.FromSeconds( value * multValue ) );
                    }
                }
                return (T)(object)timeSpan;
            }
            else if( t == typeof( Color ) )
            {
                Color color;
                // A string that ColorUtility cannot parse gives default(Color) instead of
                // throwing.
                if( ColorUtility.TryParseHtmlString( str, out color ) )
                {
                    return (T)(object)color;
                }
                return (T)(object)default(Color);
            }
            else if( t.IsEnum )
            {
                // Enum.Parse matches the name case-sensitively.
                return (T)Enum.Parse( t, str );
            }
        }

        // All other target types, and any non-string input, go through Convert.ChangeType with the
        // invariant culture.
        return (T) Convert.ChangeType( o, typeof(T), CultureInfo.InvariantCulture );
    }

    void OnDestroy()
    {
        if( _disposable.IsAlive() )
        {
            _disposable.Dispose();
        }
    }

    [Conditional("DEBUG_LOG")]
    void DebugLog( string method, object msg )
    {
        UnityEngine.Debug.LogFormat( "DesignDataManager.{0}: {1}", method,msg );
    }

    Dictionary<string,string> DataTable {get{
            // The table is fetched once from the table manager's cache and then reused, so it must
            // have been cached before the first synchronous read.
            if( _dataTable_Cached == null )
            {
                _dataTable_Cached = DataTableManager.GetCachedTable<Dictionary<string, string>>("DataFiles/designData.json");
            }
            return _dataTable_Cached;
        }}
}
