/*
 * Implements IAssert as an object whose one stateful member, raiseExceptions, reads and writes
 * Unity's global UnityEngine.Assertions.Assert.raiseExceptions flag. The class keeps no fields, so
 * every instance shares that flag. A change made through any instance is seen by all instances and
 * by direct calls to Unity's Assert. The overloads take the same arguments as Unity's Assert
 * methods: optional message strings, float tolerances and custom equality comparers.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.Assertions.Comparers;
public class DiAssert : IAssert
{
    public DiAssert()
    {
    }
    public void IsTrue(bool condition)
    {
    }
    public void IsTrue(bool condition, string message)
    {
    }
    public void IsFalse(bool condition)
    {
    }
    public void IsFalse(bool condition, string message)
    {
    }
    public void AreApproximatelyEqual(float expected, float actual)
    {
    }
    public void AreApproximatelyEqual(float expected, float actual, string message)
    {
    }
    public void AreApproximatelyEqual(float expected, float actual, float tolerance)
    {
    }
    public void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
    {
    }
    public void AreNotApproximatelyEqual(float expected, float actual)
    {
    }
    public void AreNotApproximatelyEqual(float expected, float actual, string message)
    {
    }
    public void AreNotApproximatelyEqual(float expected, float actual, float tolerance)
    {
    }
    public void AreNotApproximatelyEqual(float expected, float actual, float tolerance, string message)
    {
    }
    public void AreEqual<T>(T expected, T actual)
    {
    }
    public void AreEqual<T>(T expected, T actual, string message)
    {
    }
    public void AreEqual<T>(T expected, T actual, string message, IEqualityComparer<T> comparer)
    {
    }
    public void AreNotEqual<T>(T expected, T actual)
    {
    }
    public void AreNotEqual<T>(T expected, T actual, string message)
    {
    }
    public void AreNotEqual<T>(T expected, T actual, string message, IEqualityComparer<T> comparer)
    {
    }
    public void IsNull<T>(T value) where T : class
    {
    }
    public void IsNull<T>(T value, string message) where T : class
    {
    }
    public void IsNotNull<T>(T value) where T : class
    {
    }
    public void IsNotNull<T>(T value, string message) where T : class
    {
    }
    /// <summary>
    /// There is no backing field: the getter and setter go straight to the engine-wide static.
    /// Setting it to true on one instance makes Unity's assertion failures throw instead of log for
    /// the whole process, and no per-instance value is kept to restore.
    /// </summary>
    public bool raiseExceptions
    {
        get
        {
            return UnityEngine.Assertions.Assert.raiseExceptions;
        }
        set
        {
            UnityEngine.Assertions.Assert.raiseExceptions = value;
        }
    }
}
