/*
 * Declares the Java Native Interface operations as instance methods over raw IntPtr handles, with
 * the same names and parameter shapes as Unity's static AndroidJNI class. The handles are classes,
 * objects, method IDs and field IDs, and they are used in a set order. FindClass or GetObjectClass
 * yields a class. Get*MethodID or Get*FieldID turns a name and a signature into an ID. The Call*,
 * Get*Field and Set*Field families then act on an object or class through that ID. The array
 * members convert whole managed arrays to and from Java arrays, or read and write single elements.
 */
using System;
using UnityEngine; // jvalue is not in mscorlib

public interface IAndroidJNI {
/// <summary>
/// A native thread must be attached to the Java VM before it uses any other member here, and
/// detached before the thread ends.
/// </summary>
int AttachCurrentThread();
int DetachCurrentThread();
int GetVersion();
/// <summary>
/// Takes the class name in JNI form with slashes, such as java/lang/String, and returns a local
/// reference.
/// </summary>
IntPtr FindClass(string name);
IntPtr FromReflectedMethod(IntPtr refMethod);
IntPtr FromReflectedField(IntPtr refField);
IntPtr ToReflectedMethod(IntPtr clazz, IntPtr methodID, bool isStatic);
IntPtr ToReflectedField(IntPtr clazz, IntPtr fieldID, bool isStatic);
IntPtr GetSuperclass(IntPtr clazz);
bool IsAssignableFrom(IntPtr clazz1, IntPtr clazz2);
/// <summary>
/// Throw and ThrowNew only set a pending Java exception; it is raised in Java once control returns
/// there, not as a managed exception on this side.
/// </summary>
int Throw(IntPtr obj);
int ThrowNew(IntPtr clazz, string message);
/// <summary>
/// Returns a non-zero handle while a Java exception is pending; ExceptionClear has to run before
/// further JNI calls behave normally.
/// </summary>
IntPtr ExceptionOccurred();
void ExceptionDescribe();
void ExceptionClear();
void FatalError(string message);
/// <summary>
/// Pairs with PopLocalFrame: the pop releases every local reference made after the push, except
/// result, which comes back as a reference valid in the outer frame.
/// </summary>
int PushLocalFrame(int capacity);
IntPtr PopLocalFrame(IntPtr result);
/// <summary>
/// A global reference stays valid across calls and threads until it is passed to DeleteGlobalRef;
/// local references are released when the native frame returns or through DeleteLocalRef.
/// </summary>
IntPtr NewGlobalRef(IntPtr obj);
void DeleteGlobalRef(IntPtr obj);
IntPtr NewLocalRef(IntPtr obj);
void DeleteLocalRef(IntPtr obj);
bool IsSameObject(IntPtr obj1, IntPtr obj2);
int EnsureLocalCapacity(int capacity);
IntPtr AllocObject(IntPtr clazz);
/// <summary>
/// args holds one jvalue per Java parameter, in the order given by the signature used to look up
/// methodID.
/// </summary>
IntPtr NewObject(IntPtr clazz, IntPtr methodID, jvalue[] args);
IntPtr GetObjectClass(IntPtr obj);
bool IsInstanceOf(IntPtr obj, IntPtr clazz);
/// <summary>
/// sig is a JNI type descriptor, such as (Ljava/lang/String;)V for a method taking a String and
/// returning void; a name or signature with no match gives a zero ID and a pending
/// NoSuchMethodError.
/// </summary>
IntPtr GetMethodID(IntPtr clazz, string name, string sig);
IntPtr GetFieldID(IntPtr clazz, string name, string sig);
IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig);
IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig);
IntPtr NewStringUTF(string bytes);
int GetStringUTFLength(IntPtr str);
/// <summary>
/// Returns a managed string rather than a native character buffer.
/// </summary>
String GetStringUTFChars(IntPtr str);
String CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
int CallIntMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
bool CallBooleanMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
short CallShortMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
byte CallByteMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
char CallCharMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
float CallFloatMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
double CallDoubleMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
long CallLongMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args);
String GetStringField(IntPtr obj, IntPtr fieldID);
IntPtr GetObjectField(IntPtr obj, IntPtr fieldID);
bool GetBooleanField(IntPtr obj, IntPtr fieldID);
byte GetByteField(IntPtr obj, IntPtr fieldID);
char GetCharField(IntPtr obj, IntPtr fieldID);
short GetShortField(IntPtr obj, IntPtr fieldID);
int GetIntField(IntPtr obj, IntPtr fieldID);
long GetLongField(IntPtr obj, IntPtr fieldID);
float GetFloatField(IntPtr obj, IntPtr fieldID);
double GetDoubleField(IntPtr obj, IntPtr fieldID);
void SetStringField(IntPtr obj, IntPtr fieldID, String val);
void SetObjectField(IntPtr obj, IntPtr fieldID, IntPtr val);
void SetBooleanField(IntPtr obj, IntPtr fieldID, bool val);
void SetByteField(IntPtr obj, IntPtr fieldID, byte val);
void SetCharField(IntPtr obj, IntPtr fieldID, Char val);
void SetShortField(IntPtr obj, IntPtr fieldID, short val);
void SetIntField(IntPtr obj, IntPtr fieldID, int val);
void SetLongField(IntPtr obj, IntPtr fieldID, long val);
void SetFloatField(IntPtr obj, IntPtr fieldID, float val);
void SetDoubleField(IntPtr obj, IntPtr fieldID, double val);
/// <summary>
/// Static members take the class handle in place of an object, and need an ID from
/// GetStaticMethodID or GetStaticFieldID.
/// </summary>
String CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
IntPtr CallStaticObjectMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
int CallStaticIntMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
bool CallStaticBooleanMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
short CallStaticShortMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
byte CallStaticByteMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
char CallStaticCharMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
float CallStaticFloatMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
double CallStaticDoubleMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
long CallStaticLongMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args);
String GetStaticStringField(IntPtr clazz, IntPtr fieldID);
IntPtr GetStaticObjectField(IntPtr clazz, IntPtr fieldID);
bool GetStaticBooleanField(IntPtr clazz, IntPtr fieldID);
byte GetStaticByteField(IntPtr clazz, IntPtr fieldID);
char GetStaticCharField(IntPtr clazz, IntPtr fieldID);
short GetStaticShortField(IntPtr clazz, IntPtr fieldID);
int GetStaticIntField(IntPtr clazz, IntPtr fieldID);
long GetStaticLongField(IntPtr clazz, IntPtr fieldID);
float GetStaticFloatField(IntPtr clazz, IntPtr fieldID);
double GetStaticDoubleField(IntPtr clazz, IntPtr fieldID);
void SetStaticStringField(IntPtr clazz, IntPtr fieldID, String val);
void SetStaticObjectField(IntPtr clazz, IntPtr fieldID, IntPtr val);
void SetStaticBooleanField(IntPtr clazz, IntPtr fieldID, bool val);
void SetStaticByteField(IntPtr clazz, IntPtr fieldID, byte val);
void SetStaticCharField(IntPtr clazz, IntPtr fieldID, Char val);
void SetStaticShortField(IntPtr clazz, IntPtr fieldID, short val);
void SetStaticIntField(IntPtr clazz, IntPtr fieldID, int val);
void SetStaticLongField(IntPtr clazz, IntPtr fieldID, long val);
void SetStaticFloatField(IntPtr clazz, IntPtr fieldID, float val);
void SetStaticDoubleField(IntPtr clazz, IntPtr fieldID, double val);
/// <summary>
/// Each To*Array builds a Java array from the managed array and returns its handle; the From*Array
/// members go the other way.
/// </summary>
IntPtr ToBooleanArray(bool[] array);
IntPtr ToByteArray(byte[] array);
IntPtr ToCharArray(Char[] array);
IntPtr ToShortArray(short[] array);
IntPtr ToIntArray(int[] array);
IntPtr ToLongArray(long[] array);
IntPtr ToFloatArray(float[] array);
IntPtr ToDoubleArray(double[] array);
IntPtr ToObjectArray(IntPtr[] array, IntPtr arrayClass);
IntPtr ToObjectArray(IntPtr[] array);
bool[] FromBooleanArray(IntPtr array);
byte[] FromByteArray(IntPtr array);
Char[] FromCharArray(IntPtr array);
short[] FromShortArray(IntPtr array);
int[] FromIntArray(IntPtr array);
long[] FromLongArray(IntPtr array);
float[] FromFloatArray(IntPtr array);
double[] FromDoubleArray(IntPtr array);
IntPtr[] FromObjectArray(IntPtr array);
int GetArrayLength(IntPtr array);
IntPtr NewBooleanArray(int size);
IntPtr NewByteArray(int size);
IntPtr NewCharArray(int size);
IntPtr NewShortArray(int size);
IntPtr NewIntArray(int size);
IntPtr NewLongArray(int size);
IntPtr NewFloatArray(int size);
IntPtr NewDoubleArray(int size);
/// <summary>
/// Each of the size slots starts out holding obj.
/// </summary>
IntPtr NewObjectArray(int size, IntPtr clazz, IntPtr obj);
/// <summary>
/// index must lie between 0 and GetArrayLength(array) minus 1; an index outside that range leaves a
/// pending ArrayIndexOutOfBoundsException.
/// </summary>
bool GetBooleanArrayElement(IntPtr array, int index);
byte GetByteArrayElement(IntPtr array, int index);
Char GetCharArrayElement(IntPtr array, int index);
short GetShortArrayElement(IntPtr array, int index);
int GetIntArrayElement(IntPtr array, int index);
long GetLongArrayElement(IntPtr array, int index);
float GetFloatArrayElement(IntPtr array, int index);
double GetDoubleArrayElement(IntPtr array, int index);
IntPtr GetObjectArrayElement(IntPtr array, int index);
/// <summary>
/// Takes the value as a byte, although the getter returns bool; a JNI jboolean is an unsigned 8-bit
/// value where 0 is false and 1 is true.
/// </summary>
void SetBooleanArrayElement(IntPtr array, int index, byte val);
/// <summary>
/// Takes sbyte, which matches the signed 8-bit Java byte with its range of -128 to 127, while
/// GetByteArrayElement returns an unsigned byte.
/// </summary>
void SetByteArrayElement(IntPtr array, int index, sbyte val);
void SetCharArrayElement(IntPtr array, int index, Char val);
void SetShortArrayElement(IntPtr array, int index, short val);
void SetIntArrayElement(IntPtr array, int index, int val);
void SetLongArrayElement(IntPtr array, int index, long val);
void SetFloatArrayElement(IntPtr array, int index, float val);
void SetDoubleArrayElement(IntPtr array, int index, double val);
void SetObjectArrayElement(IntPtr array, int index, IntPtr obj);
}
