/*
 * Provides a 16-bit identifier that serializes as two bytes or a JSON number and compares by
 * value. The parameterless constructor draws the next value from one of four static counters
 * chosen by the static Mode, each offset into its own band. A shared lock guards the counters, and
 * a shortage event is raised near the end of each band. When a band runs out, its counter jumps
 * back to a mid-band value. The other constructors rebuild an identifier from bytes, a raw value
 * or four hex digits.
 */
using System;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;
using UniRx;
using System.Runtime.CompilerServices;


public class UniqueIdentifierAttribute : PropertyAttribute
{
    public UniqueIdentifierAttribute()
    {
    }
}

[System.Serializable]
public class UniqueIdentifier : IComparable<UniqueIdentifier>
{
    /// <summary>
    /// Static and shared by all threads; it selects the counter and band for every new
    /// parameterless identifier.
    /// </summary>
    public static IdStorageMode Mode = IdStorageMode.Initial;

    private ushort Data;
    
    /// <summary>
    /// Json.NET reads and writes the value through this property, and can use the private setter
    /// because of the JsonProperty attribute.
    /// </summary>
    [JsonProperty]
    public ushort _Data
    {
        get { return Data; }
        private set { Data = value; }
    }

    /// <summary>
    /// Value 0 lies outside every band the parameterless constructor fills.
    /// </summary>
    [NonSerialized]
    public static readonly UniqueIdentifier zero = new UniqueIdentifier(0);

    #region Constructors

    public UniqueIdentifier()
    {
        lock (_lock)
        {
            // LOBBY AND GENERAL DUTIES ========================
            if (Mode == IdStorageMode.Initial)
            {
                // Wrap around to just below 2k
                if (_count_initial >= 1999) // 0x1 - 0x7CF
                {
                    _count_initial = 1000;
                    Debug.LogWarning("UniqueIdentifier Wraparound Occured");
                }
                // Fire event to deal with identifier shortages
                else if (_count_initial >= 1979) // Left 20 room in case of long async operations
                {
                    // The shortage notice is raised while the lock is held, before this value is
                    // assigned.
                    Functional.SafeEvaluate(_onIdentifierShortage);
                }

                // Initial band is 1..1999. After a wrap the counter restarts at 1000, so the next
                // value is 1001. The shortage notice fires for counts 1979 through 1998.
                _Data = (ushort)(1 + _count_initial++);
            }
            // BATTLE PREPARATION ==============================
            else if (Mode == IdStorageMode.BeforeBattle)
            {
                // Wrap around if count reaches 1k when preparing to battle
                if (_count_beforeBattle >= 1000) // 0x7D0 - 0xBB7
                {
                    _count_beforeBattle = 500;
                    Debug.LogWarning("UniqueIdentifier Wraparound Occured");
                }
                // Fire event to deal with identifier shortages
                else if (_count_beforeBattle >= (1000 - 20)) // Left 20 room in case of long async operations 
                {
                    Functional.SafeEvaluate(_onIdentifierShortage);
                }

                // Band 2000..2999; a wrap resumes at 2500.
                _Data = (ushort)(2000 + _count_beforeBattle++);
            }
            // BATTLE IS PROCEEDING ============================
            else if (Mode == IdStorageMode.BattleHost)
            {
                if (_count_battleHost >= 31250) // 0xBB8 - 0x85C9
                {
                    _count_battleHost = 2000;
                    Debug.LogWarning("UniqueIdentifier Wraparound Occured");
                }
                // Fire event to deal with identifier shortages
                else if (_count_battleHost >= (31250 - 20)) // Left 20 room in case of long async operations 
                {
                    Functional.SafeEvaluate(_onIdentifierShortage);
                }

                // Band 3000..34249; a wrap resumes at 5000.
                _Data = (ushort)(3000 + _count_battleHost++);
            }
            else if (Mode == IdStorageMode.BattleClient)
            {
                if (_count_battleClient >= 31250) // 0x85CA - 0xFFDB
                {
                    _count_battleClient = 2000;
                    Debug.LogWarning("UniqueIdentifier Wraparound Occured");
                }
                // Fire event to deal with identifier shortages
                else if (_count_battleClient >= (31250 - 20)) // Left 20 room in case of long async operations 
                {
                    Functional.SafeEvaluate(_onIdentifierShortage);
                }

                // Band 34250..65499, directly after the host band; a wrap resumes at 36250.
                _Data = (ushort)(34250 + _count_battleClient++);
            }
            else
            {
                // Any other mode only logs, leaving the value at 0.
                Debug.Log("WTF");
            }
        }
    }

    public UniqueIdentifier(byte[] bytes)
    {
        _Data = 0;
        // Low byte first, matching ToBytes: {0x34, 0x12} gives 0x1234.
        _Data |= bytes[0];
        _Data |= (ushort)(((ushort)bytes[1]) << 8);
    }

    public UniqueIdentifier(byte byte0, byte byte1)
    {
        _Data = 0;
        _Data |= byte0;
        _Data |= (ushort)(((ushort)byte1) << 8);
    }

    public UniqueIdentifier(ushort data)
    {
        _Data = data;
    }

    public UniqueIdentifier(string str)
    {
        if(str.Length != 4)
        {
            throw new System.ArgumentException("Invalid string for UniqueIdentifier");
        }

        // Exactly four hex digits: "0bb8" gives 3000.
        _Data = System.Convert.ToUInt16(str.Substring(0, 4), 16);
    }

    #endregion

    // POSSIBLE IDS CATEGORIZATION ================================
    private static object _lock = new object();
    // Category 0
    private static ushort _count_initial = 0;
    // Category 1
    private static ushort _count_beforeBattle = 0;
    // Category 2
    private static ushort _count_battleHost = 0;
    // Category 3
    private static ushort _count_battleClient = 0;
    //=============================================================

    public static IObservable<Unit> ObserveIdentifierShortage()
    {
        // Each subscription adds a handler to the static event, and disposing it removes the
        // handler again.
        return Observable.FromEvent(
            action => {
                _onIdentifierShortage += action ;
            },
            action => {
                _onIdentifierShortage -= action;
            });
    }

    private static event Action _onIdentifierShortage;
    
    public byte[] ToBytes()
    {
        return new byte[]{(byte)(Data & 0xFF), (byte)((Data >> 8) & 0xFF)};
    }

    public override int GetHashCode()
    {
        // A ushort's hash is its own value, so CompareTo effectively compares values.
        return _Data.GetHashCode();
    }

    public override string ToString()
    {
        // Pads to 16 characters: 3000 gives "0000000000000bb8".
        string asHex = _Data.ToString("x");
        return asHex.PadLeft(16, '0');
    }

    public override bool Equals(object obj)
    {
        UniqueIdentifier iheid = obj as UniqueIdentifier;

        // object.Equals is used for the null check because == here would call the overloaded
        // operator.
        if(object.Equals(iheid, null))
        {
            return false;
        }

        return Data == iheid.Data;
    }

    public static bool operator ==(UniqueIdentifier a, UniqueIdentifier b)
    {
        // object.Equals avoids recursing into this operator when testing for null; two nulls are
        // equal, one null is not.
        if(object.Equals(a, null))
        {
            return object.Equals(b, null) ? true : false;
        }

        if(object.Equals(b, null))
        {
            return false;
        }

        return a.Data == b.Data;
    }

    public static bool operator !=(UniqueIdentifier a, UniqueIdentifier b)
    {
        if(object.Equals(a, null))
        {
            return object.Equals(b, null) ? false : true;
        }

        if(object.Equals(b, null))
        {
            return true;
        }

        return a.Data != b.Data;
    }

    public int CompareTo(UniqueIdentifier other)
    {
        // Both hashes lie in 0..65535, so the difference cannot overflow: 3000 against 2000 gives
        // 1000.
        return this.GetHashCode() - other.GetHashCode();
    }

    public static void ClearBattleIds()
    {
        // The Initial counter is left as is.
        _count_beforeBattle = 0;
        _count_battleHost = 0;
        _count_battleClient = 0;
    }

    #region Cheats

    /// <summary>
    /// Jumps close to the end of a band: 31230 makes the next host identifier 34230 and raises the
    /// shortage notice.
    /// </summary>
    public static void CheatSetCountBattleHost(ushort c)
    {
        _count_battleHost = c;
    }

    public static void CheatSetCountBattleClient(ushort c)
    {
        _count_battleClient = c;
    }

    #endregion
}
