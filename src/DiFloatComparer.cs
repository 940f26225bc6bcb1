/*
 * Compares floats with Unity's FloatComparer. AreEqual treats error as an absolute bound, while
 * AreEqualRelative scales error by magnitude. So 100 and 105 with error 0.1 fail the first test
 * and pass the second.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Collections;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Assertions.Comparers;

public class DiFloatComparer : IFloatComparer
{
    public DiFloatComparer()
    {
    }
    public bool AreEqual(float expected, float actual, float error)
    {
        return UnityEngine.Assertions.Comparers.FloatComparer.AreEqual(expected, actual, error);
    }
    public bool AreEqualRelative(float expected, float actual, float error)
    {
        return UnityEngine.Assertions.Comparers.FloatComparer.AreEqualRelative(expected, actual, error);
    }
}
