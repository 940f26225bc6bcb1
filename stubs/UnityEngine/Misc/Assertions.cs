// Stand-in for Unity's UnityEngine.Assertions (Unity is not on these machines): Assert.raiseExceptions, false by default as in
// Unity, and the float comparer's absolute and relative checks.
using System;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions = false;
    }
}

namespace UnityEngine.Assertions.Comparers
{
    public class FloatComparer
    {
        // Equal when the values are at most error apart: with error 0.01, 1.00 and 1.005 are equal.
        public static bool AreEqual(float expected, float actual, float error) { return Math.Abs(actual - expected) <= error; }

        // Equal when the gap, measured against the larger of the two magnitudes, is at most error.
        public static bool AreEqualRelative(float expected, float actual, float error)
        {
            if (expected == actual) return true;
            return Math.Abs(actual - expected) / Math.Max(Math.Abs(expected), Math.Abs(actual)) <= error;
        }
    }
}
