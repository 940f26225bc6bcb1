/*
 * Exposes UnityEngine.AndroidJNIHelper through the IAndroidJNIHelper interface, passing every
 * argument through and returning results unchanged. These helpers work out JNI IDs, signatures and
 * argument arrays from managed values, so callers do not have to write type descriptors by hand.
 * The only state involved is the static debug flag, which the property reads and writes.
 */
using System;
using UnityEngine;

/// <summary>
/// This class consists of methods that help when working with the raw Android JNI interface.
/// </summary>
public class DiAndroidJNIHelper : IAndroidJNIHelper
{
    public DiAndroidJNIHelper() {}
    /// <summary>
    /// The flag lives statically in AndroidJNIHelper, so setting it through any instance changes it
    /// for every instance and for code that calls AndroidJNIHelper directly.
    /// </summary>
    public bool debug
    {
        get { return AndroidJNIHelper.debug; }
        set { AndroidJNIHelper.debug = value; }
    }

    public IntPtr GetConstructorID(IntPtr javaClass)
    {
        return AndroidJNIHelper.GetConstructorID(javaClass);
    }
    public IntPtr GetConstructorID(IntPtr javaClass, string signature)
    {
        return AndroidJNIHelper.GetConstructorID(javaClass, signature);
    }
    public IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
    {
        return AndroidJNIHelper.GetMethodID(javaClass, methodName, signature);
    }
    public IntPtr GetMethodID(IntPtr javaClass, string methodName)
    {
        return AndroidJNIHelper.GetMethodID(javaClass, methodName);
    }
    public IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature, bool isStatic) 
    {
        return AndroidJNIHelper.GetMethodID(javaClass, methodName, signature, isStatic);
    }
    public IntPtr GetFieldID(IntPtr javaClass, string fieldName, string signature)
    {
        return AndroidJNIHelper.GetFieldID(javaClass, fieldName, signature);
    }
    public IntPtr GetFieldID(IntPtr javaClass, string fieldName)
    {
        return AndroidJNIHelper.GetFieldID(javaClass, fieldName);
    }
    public IntPtr GetFieldID(IntPtr javaClass, string fieldName, string signature, bool isStatic)
    {
        return AndroidJNIHelper.GetFieldID(javaClass, fieldName, signature, isStatic);
    }
    /// <summary>
    /// Returns a Java object reference that calls back into the given C# runnable.
    /// </summary>
    public IntPtr CreateJavaRunnable(AndroidJavaRunnable jrunnable)
    {
        return AndroidJNIHelper.CreateJavaRunnable(jrunnable);
    }
    public IntPtr CreateJavaProxy(AndroidJavaProxy proxy)
    {
        return AndroidJNIHelper.CreateJavaProxy(proxy);
    }
    public IntPtr ConvertToJNIArray(Array array)
    {
        return AndroidJNIHelper.ConvertToJNIArray(array);
    }
    /// <summary>
    /// Converts each managed argument into a jvalue, keeping the same order. Afterwards, pass the
    /// same two arrays to DeleteJNIArgArray so the Java references made for the arguments are
    /// freed.
    /// </summary>
    public jvalue[] CreateJNIArgArray(object[] args)
    {
        return AndroidJNIHelper.CreateJNIArgArray(args);
    }
    /// <summary>
    /// args must be the array that was given to CreateJNIArgArray, matched to jniArgs by index.
    /// </summary>
    public void DeleteJNIArgArray(object[] args, jvalue[] jniArgs)
    {
        AndroidJNIHelper.DeleteJNIArgArray(args, jniArgs);
    }
    public IntPtr GetConstructorID(IntPtr jclass, object[] args)
    {
        return AndroidJNIHelper.GetConstructorID(jclass, args);
    }
    public IntPtr GetMethodID(IntPtr jclass, string methodName, object[] args, bool isStatic)
    {
        return AndroidJNIHelper.GetMethodID(jclass, methodName, args, isStatic);
    }
    /// <summary>
    /// Builds a JNI type descriptor from the runtime type of obj; for example, an int gives "I".
    /// </summary>
    public string GetSignature(object obj)
    {
        return AndroidJNIHelper.GetSignature(obj);
    }
    public string GetSignature(object[] args)
    {
        return AndroidJNIHelper.GetSignature(args);
    }
    public ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array)
    {
        return AndroidJNIHelper.ConvertFromJNIArray<ArrayType>(array);
    }
    public IntPtr GetMethodID<ReturnType>(IntPtr jclass, string methodName, object[] args, bool isStatic)
    {
        return AndroidJNIHelper.GetMethodID<ReturnType>(jclass, methodName, args, isStatic);
    }
    public IntPtr GetFieldID<FieldType>(IntPtr jclass, string fieldName, bool isStatic)
    {
        return AndroidJNIHelper.GetFieldID<FieldType>(jclass, fieldName, isStatic);
    }
    /// <summary>
    /// Combines the argument descriptors with the return type. For example, args { 5 } with
    /// ReturnType string gives "(I)Ljava/lang/String;".
    /// </summary>
    public string GetSignature<ReturnType>(object[] args)
    {
        return AndroidJNIHelper.GetSignature<ReturnType>(args);
    }
}
