/*
 * Declares helpers that sit above the raw JNI calls. They look up constructor, method and field
 * IDs from names, optional signatures, or the managed argument values. They also convert managed
 * arguments and arrays to JNI form, and wrap a runnable or a proxy as a Java object handle.
 */
using System;
using UnityEngine; // jvalue is not in mscorlib

public interface IAndroidJNIHelper {
bool debug { get; set; }
IntPtr GetConstructorID (IntPtr javaClass);
IntPtr GetConstructorID (IntPtr javaClass, string signature);
IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature);
IntPtr GetMethodID(IntPtr javaClass, string methodName);
IntPtr GetMethodID(IntPtr javaClass,string methodName, string signature, bool isStatic);
IntPtr GetFieldID(IntPtr javaClass,string fieldName, string signature);
IntPtr GetFieldID(IntPtr javaClass,string fieldName);
IntPtr GetFieldID(IntPtr javaClass,string fieldName, string signature, bool isStatic);
IntPtr CreateJavaRunnable (AndroidJavaRunnable jrunnable);
IntPtr CreateJavaProxy (AndroidJavaProxy proxy);
IntPtr ConvertToJNIArray(Array array);
jvalue[] CreateJNIArgArray(object[] args);
/// <summary>
/// Takes both the source args and the jvalue array that CreateJNIArgArray built from them.
/// </summary>
void DeleteJNIArgArray(object[] args, jvalue[] jniArgs);
IntPtr GetConstructorID(IntPtr jclass, object[] args);
IntPtr GetMethodID(IntPtr jclass, string methodName, object[] args, bool isStatic);
string GetSignature(object obj);
string GetSignature(object[] args);
ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array);
IntPtr GetMethodID<ReturnType>(IntPtr jclass, string methodName, object[] args, bool isStatic);
IntPtr GetFieldID<FieldType>(IntPtr jclass,string fieldName, bool isStatic);
string GetSignature<ReturnType>(object[] args);
}
