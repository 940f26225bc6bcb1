/*
 * Forwards EraseSwapBack, which removes myArray[index] by copying the last live entry over it.
 * size is passed by ref so the reduced count flows back to the caller.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiCullingGroup : ICullingGroup
{
    public DiCullingGroup()
    {
    }
    public void EraseSwapBack<T>(int index, T[] myArray, ref int size)
    {
        CullingGroup.EraseSwapBack<T>(index, myArray, ref size);
    }
}
