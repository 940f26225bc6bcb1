/*
 * Keeps a two-way map between strings and a deterministic 32-bit hash, filled from the data tables
 * once the fortress data cache reports ready. AddBytes and ReadBytes choose among the null, hash
 * and raw forms. They use the injected NetworkSerializer for the type byte and the hash, while the
 * raw body is handled here. Dispose releases the ready subscription.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UniRx;
using System.Text;

/// <summary>
/// Encodes strings as a type byte followed by either nothing, a 4-byte hash of a cached string, or
/// a length-prefixed ASCII body. Both peers must have cached the same strings for the hash form to
/// decode; the hash is computed here, since string.GetHashCode differs between .NET processes.
/// </summary>
public class StringLookup : IStringLookup, System.IDisposable
{
    private const byte kStringTypeNull = 0x0;
    private const byte kStringTypeHash = 0x1;
    private const byte kStringTypeRaw = 0x2;

    [Inject] private INetworkSerializer NetworkSerializer;
    
    private CompositeDisposable _disposables = new CompositeDisposable();
    
    private Dictionary<int, string> _hashToString = new Dictionary<int, string>();
    private Dictionary<string, int> _stringToHash = new Dictionary<string, int>();

    public void Cache(string str)
    {
        if(string.IsNullOrEmpty(str) || _stringToHash.ContainsKey(str))
        {
            return;
        }

        // Hash is h = h*31 + c over the characters, with int wraparound; "ab" gives 97*31 + 98 =
        // 3105. Cached strings must have distinct hashes, because Dictionary.Add throws on a
        // repeated key.
        int hashCode = str.Aggregate(0, (hash, character) => hash * 31 + character);
        _hashToString.Add(hashCode, str);
        _stringToHash.Add(str, hashCode);
    }

    public void AddBytes(List<byte> bytes, string rhs)
    {
        // Null and empty are both sent as the null form and read back as string.Empty.
        if(string.IsNullOrEmpty(rhs))
        {
            NetworkSerializer.AddByte(bytes, kStringTypeNull);
            return;
        }

        if(_stringToHash.ContainsKey(rhs))
        {
            NetworkSerializer.AddByte(bytes, kStringTypeHash);
            NetworkSerializer.AddInt(bytes, _stringToHash[rhs]);
            return;
        }

        NetworkSerializer.AddByte(bytes, kStringTypeRaw);
        AddString_Internal(bytes, rhs);
    }
    
    public int ReadBytes(List<byte> bytes, int i, ref string rhs)
    {
        byte type = 0x0;
        i = NetworkSerializer.ReadByte(bytes, i, ref type);
        // An unknown type byte leaves rhs unchanged and consumes only that byte.
        if(type == kStringTypeNull)
        {
            rhs = string.Empty;
        }
        else if(type == kStringTypeHash)
        {
            int hashCode = 0;
            i = NetworkSerializer.ReadInt(bytes.ToList(), i, ref hashCode);
            rhs = _hashToString.GetValue(hashCode);
        }
        else if(type == kStringTypeRaw)
        {
            return ReadString_Internal(bytes.ToList(), i, ref rhs);
        }

        return i;
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }

    private void AddString_Internal(List<byte> bytes, string rhs)
    {
        // One length byte, so the ASCII body must be at most 255 bytes; characters outside ASCII
        // are encoded as '?'.
        byte[] stringBytes = Encoding.ASCII.GetBytes(rhs ?? string.Empty);
        bytes.Add((byte)stringBytes.Length);
        bytes.AddRange(stringBytes);
    }
    
    private int ReadString_Internal(List<byte> bytes, int i, ref string rhs)
    {
        // Example: bytes 3, 'a', 'b', 'c' at i give "abc" and return i + 4.
        byte length = bytes[i];
        rhs = Encoding.ASCII.GetString(bytes.GetRange(i + 1, length).ToArray());
        return i + length + 1;
    }
    
    [Inject]
    private void OnInject(IFortressDataCache FortressDataCache)
    {
        // Each table key is cached as is. Each value goes to the typed Cache overload below, which
        // picks its prefab or scene names. Faction keys are not cached.
        FortressDataCache.WhenReady().Subscribe((_) => 
        {
            FortressDataCache.GetTable<UnitDataTable>().ForEach((kvp) =>
            {
                Cache(kvp.Key);
                Cache(kvp.Value);
            });

            FortressDataCache.GetTable<ProjectileDataTable>().ForEach((kvp) =>
            {
                Cache(kvp.Key);
                Cache(kvp.Value);
            });
            
            FortressDataCache.GetTable<AbilityDataTable>().ForEach((kvp) =>
            {
                Cache(kvp.Key);
                Cache(kvp.Value);
            });
            
            FortressDataCache.GetTable<FactionDataTable>().ForEach((kvp) =>
            {
                Cache(kvp.Value);
            });
        })
        .AddTo(_disposables);
    }

    private void Cache(UnitData unitData)
    {
        Cache(unitData.prefab);
    }

    private void Cache(AbilityData abilityData)
    {
        // Every effect's prefab name is cached.
        foreach(AbilityEffectData effect in abilityData.abilityEffects)
        {
            Cache(effect.prefab);
        }
    }

    private void Cache(ProjectileData projectileData)
    {
        Cache(projectileData.prefab);
    }

    private void Cache(FactionData factionData)
    {
        Cache(factionData.sceneTop);
        Cache(factionData.sceneBottom);
    }
}
