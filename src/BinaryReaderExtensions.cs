using System.IO;
using UnityEngine;

public static class BinaryReaderExtensions
{
    /// <summary>
    /// Reads x, y and z as single-precision floats.
    /// </summary>
    public static Vector3 ReadVector3(this BinaryReader @this)
    {
        return new Vector3(@this.ReadSingle(), @this.ReadSingle(), @this.ReadSingle());
    }

    /// <summary>
    /// Reads r, g, b and a as single-precision floats.
    /// </summary>
    public static Color ReadColor(this BinaryReader @this)
    {
        return new Color(@this.ReadSingle(), @this.ReadSingle(), @this.ReadSingle(), @this.ReadSingle());
    }
}
