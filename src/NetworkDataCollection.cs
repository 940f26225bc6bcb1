/*
 * A serializable map from an enum key to one INetworkData record per key. ToBytes writes a count
 * byte, then for each entry a type byte followed by that record's own bytes as a single range.
 * FromBytes reads the count, and for each entry it maps the type byte back to the enum, creates an
 * empty record through the supplied factory, and lets that record decode its range. Byte and enum
 * conversions are built lazily from the enum's values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class NetworkDataCollection<T> : INetworkDataCollection<T>
    where T : struct, IComparable // T == enumeration, rEg: "Type { A, B, C };"
{
    /// <summary>
    /// Holds one record per key. Adding a second record of the same type replaces the first.
    /// </summary>
    Dictionary<T, INetworkData> _networkData = new Dictionary<T, INetworkData>();

    Dictionary<T, byte> _typeToByte_internal;
    Dictionary<byte, T> _byteToType_internal;

    Func<T, INetworkData> _networkDataFactory;

    public NetworkDataCollection(Func<T, INetworkData> networkDataFactory, Func<INetworkData, T> toParameterType, params INetworkData[] args)
    {
        if (typeof(T).IsEnum == false)
        {
            throw new System.ArgumentException("T must be an Enum type");
        }

        _networkDataFactory = networkDataFactory;

        foreach (var arg in args)
        {
            var parameterType = toParameterType(arg);
            _networkData[parameterType] = arg;
        }
    }

    /// <summary>
    /// The `as U` cast yields null when the stored record is of a different class than U.
    /// </summary>
    public U Get<U>(T parameterType) where U : class, INetworkData
    {
        return _networkData.TryGetValue(parameterType, null) as U;
    }

    public override string ToString()
    {
        var str = "{";
        foreach (var kp in _networkData)
        {
            str += "\n " + kp.Key + ": " + kp.Value;
        }
        str += "\n}";
        return str;
    }

    #region INetworkData

    // Generic serialization
    public byte[] ToBytes(INetworkSerializer NetworkSerializer)
    {
        var bytes = new List<byte>();

        // The count is cast to a byte, so the format allows at most 255 entries.
        NetworkSerializer.AddByte(bytes, (byte)_networkData.Count);
        // Dictionary order is not fixed, but each entry carries its own type byte, so the reader
        // does not depend on the order.
        foreach (var kp in _networkData)
        {
            var parameterType = kp.Key;
            var networkData = kp.Value;

            AddNetworkData(NetworkSerializer, bytes, parameterType, networkData);
        }

        return bytes.ToArray();
    }

    // Generic deserialization
    public INetworkDataCollection<T> FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes)
    {
        var dataBytes = new List<byte>(bytes);

        var i = 0;
        byte count = 0;
        i = NetworkSerializer.ReadByte(dataBytes, i, ref count);
        // Decoded entries are merged into the existing map. Keys already present but not in the
        // bytes stay, and keys that are in the bytes are overwritten.
        for (int j = 0; j < count; j++)
        {
            i = ReadNetworkData(NetworkSerializer, dataBytes, i);
        }

        return this;
    }

    void AddNetworkData(INetworkSerializer NetworkSerializer, List<byte> bytes, T parameterType, INetworkData networkData)
    {
        var originalCount = bytes.Count;
        
        NetworkSerializer.AddByte(bytes, TypeToByte[parameterType]);
        NetworkSerializer.AddByteRange(bytes, networkData.ToBytes(NetworkSerializer));

        var currentCount = bytes.Count;
        var bytesCount = currentCount - originalCount;
    }

    /// <summary>
    /// Both maps are built once, on first use, from every value of T.
    /// </summary>
    void UpdateConversions()
    {
        if (_typeToByte_internal == null || _byteToType_internal == null)
        {
            _typeToByte_internal = new Dictionary<T, byte>();
            _byteToType_internal = new Dictionary<byte, T>();

            var values = (T[])System.Enum.GetValues(typeof(T));
            foreach (var value in values)
            {
                var enumValue = (T)System.Enum.Parse(typeof(T), value.ToString());
                // Uses the enum's underlying numeric value. A value outside 0 to 255 makes
                // Convert.ToByte throw an OverflowException.
                var enumByte = System.Convert.ToByte(enumValue);
                _typeToByte_internal[enumValue] = enumByte;
                _byteToType_internal[enumByte] = enumValue;
            }
        }
    }

    Dictionary<T, byte> TypeToByte
    {
        get
        {
            UpdateConversions();
            return _typeToByte_internal;
        }
    }

    Dictionary<byte, T> ByteToType
    {
        get
        {
            UpdateConversions();
            return _byteToType_internal;
        }
    }

    int ReadNetworkData(INetworkSerializer NetworkSerializer, List<byte> bytes, int i)
    {
        byte eType = 0;
        i = NetworkSerializer.ReadByte(bytes, i, ref eType);

        byte[] dataBytes = null;
        i = NetworkSerializer.ReadByteRange(bytes, i, ref dataBytes);

        // A type byte with no matching enum value throws KeyNotFoundException here.
        var parameterType = ByteToType[eType];
        _networkData[parameterType] = ReadNetworkData_FromBytes(NetworkSerializer, parameterType, dataBytes);

        return i;
    }

    INetworkData ReadNetworkData_FromBytes(INetworkSerializer NetworkSerializer, T parameterType, byte[] dataBytes)
    {
        if (dataBytes == null)
            return null;

        // The factory must return an instance for every type that can appear on the wire.
        var networkData = _networkDataFactory(parameterType);
        return networkData.FromBytes(NetworkSerializer, dataBytes);
    }

    static string BytesToString(IEnumerable<byte> bytes)
    {
        // Formats the byte count and the bytes in hex, for example "[2][0A FF]".
        return "[" + bytes.Count() + "][" + string.Join(" ", bytes.Select(b => b.ToString("X2")).ToArray()) + "]";
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are removed at compile time
    /// unless DEBUG_BYTES is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_BYTES")]
    void DebugBytes(object msg)
    {
        DebugEx.Log(new Color(1f, 0.5f, 0.5f, 1f), msg);
    }

    [System.Diagnostics.Conditional("DEBUG_LOG")]
    void DebugLog(object msg)
    {
        DebugEx.Log(new Color(1f, 0.5f, 0.5f, 1f), msg);
    }

    #endregion
}
