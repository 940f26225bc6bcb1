/*
 * Declares assertion checks for truth, approximate float equality, generic equality and null
 * references; each check has an overload that adds a message.
 */
using System.Collections.Generic;

public interface IAssert {

/// <summary>
/// When set, a failed check throws an exception instead of only being logged.
/// </summary>
bool raiseExceptions { get; set; }
void IsTrue(bool condition);
void IsTrue(bool condition, string message);
void IsFalse(bool condition);
void IsFalse(bool condition, string message);
void AreApproximatelyEqual(float expected, float actual);
void AreApproximatelyEqual(float expected, float actual, string message);
/// <summary>
/// Takes an explicit margin for how far expected and actual may differ; the shorter overloads pass
/// no margin of their own.
/// </summary>
void AreApproximatelyEqual(float expected, float actual, float tolerance);
void AreApproximatelyEqual(float expected, float actual, float tolerance, string message);
void AreNotApproximatelyEqual(float expected, float actual);
void AreNotApproximatelyEqual(float expected, float actual, string message);
void AreNotApproximatelyEqual(float expected, float actual, float tolerance);
void AreNotApproximatelyEqual(float expected, float actual, float tolerance, string message);
void AreEqual<T>(T expected, T actual);
void AreEqual<T>(T expected, T actual, string message);
void AreEqual<T>(T expected, T actual, string message, IEqualityComparer<T> comparer);
void AreNotEqual<T>(T expected, T actual);
void AreNotEqual<T>(T expected, T actual, string message);
void AreNotEqual<T>(T expected, T actual, string message, IEqualityComparer<T> comparer);
/// <summary>
/// The class constraint limits these checks to reference types, so a struct argument is rejected at
/// compile time.
/// </summary>
void IsNull<T>(T value) where T : class;
void IsNull<T>(T value, string message) where T : class;
void IsNotNull<T>(T value) where T : class;
void IsNotNull<T>(T value, string message) where T : class;
}
