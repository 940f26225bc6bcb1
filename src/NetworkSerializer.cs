/*
 * Packs game values into a growing byte list and reads them back by index. Each Add appends to the
 * list. Each Read takes the start index, stores the value through its ref argument and returns the
 * index just past it, so reads must come in the same order and with the same types as the writes.
 * Floats, vectors and quaternions use a 2-byte fixed-point form; vectors and quaternions also skip
 * zero components behind a flag byte. Strings go through the injected string lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class NetworkSerializer : INetworkSerializer
{
    /// <summary>
    /// One bit per component in the flag byte written before a vector or quaternion; a clear bit
    /// means the component is zero and has no bytes.
    /// </summary>
    private const byte kVector3Flag_x = 0x1;
    private const byte kVector3Flag_y = 0x2;
    private const byte kVector3Flag_z = 0x4;
    private const byte kQuaternionFlag_w = 0x1;
    private const byte kQuaternionFlag_x = 0x2;
    private const byte kQuaternionFlag_y = 0x4;
    private const byte kQuaternionFlag_z = 0x8;

    [Inject] private IStringLookup StringLookup;

    #region Reading/Writing Helpers

    public void AddBool(List<byte> bytes, bool b)
    {
        bytes.Add(b ? (byte)1 : (byte)0);
    }

    public int ReadBool(List<byte> bytes, int i, ref bool rhs)
    {
        // Any nonzero byte reads as true.
        rhs = bytes[i] != 0;
        return i + 1;
    }

    /// <summary>
    /// Compact 2-byte form with two decimal places, see ToBytes; use AddFloat32 for full precision.
    /// </summary>
    public void AddFloat(List<byte> bytes, float rhs)
    {
        bytes.AddRange(ToBytes(rhs));
    }

    /// <summary>
    /// Must pair with AddFloat: it consumes 2 bytes, where ReadFloat32 consumes 4.
    /// </summary>
    public int ReadFloat(List<byte> bytes, int i, ref float rhs)
    {
        rhs = ToFloat(bytes.ToArray(), i);
        return i + 2;
    }

    public void AddFloat32(List<byte> bytes, float rhs)
    {
        // Four bytes in platform byte order via BitConverter, with no loss of precision.
        bytes.AddRange(System.BitConverter.GetBytes(rhs));
    }

    public int ReadFloat32(List<byte> bytes, int i, ref float rhs)
    {
        rhs = System.BitConverter.ToSingle(bytes.ToArray(), i);
        return i + 4;
    }

    /// <summary>
    /// Prefixed by a ushort length, so arrays must be at most 65535 bytes. Null and empty both
    /// write length 0 and read back as null.
    /// </summary>
    public void AddByteRange(List<byte> bytes, byte[] rhs)
    {
        if(rhs == null || rhs.Length == 0)
        {
            AddUShort(bytes, 0);
            return;
        }

        AddUShort(bytes, (ushort)rhs.Length);
        bytes.AddRange(rhs);
    }

    public int ReadByteRange(List<byte> bytes, int i, ref byte[] rhs)
    {
        ushort length = 0;
        i = ReadUShort(bytes, i, ref length);

        if(length == 0)
        {
            rhs = null;
            return i;
        }

        // GetRange throws if fewer than length bytes remain after the prefix.
        rhs = bytes.GetRange(i, length).ToArray();
        return i + length;
    }

    public void AddByte(List<byte> bytes, byte rhs)
    {
        bytes.Add(rhs);
    }

    public int ReadByte(List<byte> bytes, int i, ref byte rhs)
    {
        rhs = bytes[i];
        return i + 1;
    }

    public void AddInt(List<byte> bytes, int rhs)
    {
        bytes.AddRange(System.BitConverter.GetBytes(rhs));
    }
    
    public int ReadInt(List<byte> bytes, int i, ref int rhs)
    {
        rhs = System.BitConverter.ToInt32(bytes.ToArray(), i);
        return i + 4;
    }
    
    public void AddUShort(List<byte> bytes, ushort rhs)
    {
        bytes.AddRange(System.BitConverter.GetBytes(rhs));
    }
    
    public int ReadUShort(List<byte> bytes, int i, ref ushort rhs)
    {
        rhs = System.BitConverter.ToUInt16(bytes.ToArray(), i);
        return i + 2;
    }
    
    public void AddShort(List<byte> bytes, short rhs)
    {
        bytes.AddRange(System.BitConverter.GetBytes(rhs));
    }
    
    public int ReadShort(List<byte> bytes, int i, ref short rhs)
    {
        rhs = System.BitConverter.ToInt16(bytes.ToArray(), i);
        return i + 2;
    }

    /// <summary>
    /// One byte per value. The boxed value is unboxed as int, so only enums with an int underlying
    /// type work, and values above 255 keep only their low byte.
    /// </summary>
    public void AddEnum<T>(List<byte> bytes, T rhs)
    {
        if(!typeof(T).IsEnum)
        {
            throw new System.ArgumentException("T must be an enum");
        }

        bytes.Add((byte)(int)(object)rhs);
    }

    public int ReadEnum<T>(List<byte> bytes, int i, ref T rhs)
    {
        // Reads one byte back as the int value of T, with no enum check.
        rhs = (T)(object)(int)bytes[i];
        return i + 1;
    }

    public void AddString(List<byte> bytes, string rhs)
    {
        // The string lookup writes a type byte, then nothing, a 4-byte hash or a raw
        // length-prefixed body.
        StringLookup.AddBytes(bytes, rhs);
    }
    
    public int ReadString(List<byte> bytes, int i, ref string rhs)
    {
        return StringLookup.ReadBytes(bytes, i, ref rhs);
    }
    
    /// <summary>
    /// Example (1.5, 0, -2): flag 0x5, then 150 and -200 as shorts, 5 bytes in total. Vector3.zero
    /// is the flag byte alone.
    /// </summary>
    public void AddVector3(List<byte> bytes, Vector3 vector)
    {
        byte flag = 0x0;

        if(vector.x != 0f)
        {
            flag = (byte)(flag | kVector3Flag_x);
        }
        if(vector.y != 0f)
        {
            flag = (byte)(flag | kVector3Flag_y);
        }
        if(vector.z != 0f)
        {
            flag = (byte)(flag | kVector3Flag_z);
        }

        AddByte(bytes, flag);

        if(HasFlag(flag, kVector3Flag_x))
        {
            bytes.AddRange(ToBytes(vector.x));
        }
        if(HasFlag(flag, kVector3Flag_y))
        {
            bytes.AddRange(ToBytes(vector.y));
        }
        if(HasFlag(flag, kVector3Flag_z))
        {
            bytes.AddRange(ToBytes(vector.z));
        }
    }
    
    /// <summary>
    /// Components whose bit is clear are set to 0, so the vector is fully overwritten whatever it
    /// held before.
    /// </summary>
    public int ReadVector3(List<byte> bytes, int i, ref Vector3 vector)
    {
        byte[] bytesArray = bytes.ToArray();
        byte flag = 0x0;
        i = ReadByte(bytes, i, ref flag);
        
        if(HasFlag(flag, kVector3Flag_x))
        {
            vector.x = ToFloat(bytesArray, i);
            i += 2;
        }
        else
        {
            vector.x = 0f;
        }

        if(HasFlag(flag, kVector3Flag_y))
        {
            vector.y = ToFloat(bytesArray, i);
            i += 2;
        }
        else
        {
            vector.y = 0f;
        }

        if(HasFlag(flag, kVector3Flag_z))
        {
            vector.z = ToFloat(bytesArray, i);
            i += 2;
        }
        else
        {
            vector.z = 0f;
        }
        
        return i;
    }

    /// <summary>
    /// Always yields a value, never null.
    /// </summary>
    public int ReadVector3(List<byte> bytes, int i, ref Vector3? nullableVector)
    {
        Vector3 vector = Vector3.zero;
        int nextIndex = ReadVector3(bytes, i, ref vector);
        nullableVector = vector;
        return nextIndex;
    }

    /// <summary>
    /// Flag bits and values both follow w, x, y, z order. The identity rotation (0,0,0,1) takes 3
    /// bytes: flag 0x1, then w stored as 100.
    /// </summary>
    public void AddQuaternion(List<byte> bytes, Quaternion rotation)
    {
        byte flag = 0x0;

        if(rotation.w != 0f)
        {
            flag = (byte)(flag | kQuaternionFlag_w);
        }
        if(rotation.x != 0f)
        {
            flag = (byte)(flag | kQuaternionFlag_x);
        }
        if(rotation.y != 0f)
        {
            flag = (byte)(flag | kQuaternionFlag_y);
        }
        if(rotation.z != 0f)
        {
            flag = (byte)(flag | kQuaternionFlag_z);
        }

        AddByte(bytes, flag);

        if(HasFlag(flag, kQuaternionFlag_w))
        {
            bytes.AddRange(ToBytes(rotation.w));
        }
        if(HasFlag(flag, kQuaternionFlag_x))
        {
            bytes.AddRange(ToBytes(rotation.x));
        }
        if(HasFlag(flag, kQuaternionFlag_y))
        {
            bytes.AddRange(ToBytes(rotation.y));
        }
        if(HasFlag(flag, kQuaternionFlag_z))
        {
            bytes.AddRange(ToBytes(rotation.z));
        }
    }
    
    /// <summary>
    /// Reads components in the w, x, y, z order the writer used, zeroing any whose bit is clear.
    /// </summary>
    public int ReadQuaternion(List<byte> bytes, int i, ref Quaternion rotation)
    {
        byte[] bytesArray = bytes.ToArray();
        byte flag = 0x0;
        i = ReadByte(bytes, i, ref flag);
        
        if(HasFlag(flag, kQuaternionFlag_w))
        {
            rotation.w = ToFloat(bytesArray, i);
            i += 2;
        }
        else
        {
            rotation.w = 0f;
        }
        
        if(HasFlag(flag, kQuaternionFlag_x))
        {
            rotation.x = ToFloat(bytesArray, i);
            i += 2;
        }
        else
        {
            rotation.x = 0f;
        }
        
        if(HasFlag(flag, kQuaternionFlag_y))
        {
            rotation.y = ToFloat(bytesArray, i);
            i += 2;
        }
        else
        {
            rotation.y = 0f;
        }
        
        if(HasFlag(flag, kQuaternionFlag_z))
        {
            rotation.z = ToFloat(bytesArray, i);
            i += 2;
        }
        else
        {
            rotation.z = 0f;
        }

        return i;
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Inverse of ToBytes: a stored 123 becomes 1.23.
    /// </summary>
    private static float ToFloat(byte[] bytes, int i)
    {
        short b = System.BitConverter.ToInt16(bytes, i);
        return ((float)b) / 100f;
    }

    /// <summary>
    /// Scales by 100 and truncates toward zero into a short: 1.239 becomes 123 and reads back as
    /// 1.23. Only values within about ±327.67 fit the short.
    /// </summary>
    private static byte[] ToBytes(float f)
    {
        short b = (short)(f * 100f);
        return System.BitConverter.GetBytes(b);
    }

    /// <summary>
    /// True when any bit of flag is set in val.
    /// </summary>
    private static bool HasFlag(byte val, byte flag)
    {
        return (val & flag) != 0;
    }

    #endregion
}
