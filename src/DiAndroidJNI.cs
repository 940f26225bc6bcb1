/*
 * Exposes UnityEngine.AndroidJNI through the IAndroidJNI interface. Every instance method passes
 * its arguments to the static AndroidJNI method of the same name and returns that result
 * unchanged, with no checks, conversion or state of its own. A typical sequence runs in this
 * order: FindClass, then GetMethodID or GetFieldID with a JNI type signature, then a Call, Get or
 * Set method using that ID, then DeleteLocalRef on the references returned along the way. The JNI
 * rules noted on the methods below hold because JNI requires them; this class does not enforce any
 * of them.
 */
using System;
using UnityEngine;

/// <summary>
/// AndroidJNI provides access to native JNI methods of Android.
/// </summary>
public class DiAndroidJNI : IAndroidJNI
{
    /// <summary>
    /// The class has no fields, so all instances behave the same way.
    /// </summary>
    public DiAndroidJNI() { }
    /// <summary>
    /// Attaches the calling thread to the Java VM and returns the JNI status code, which is zero on
    /// success. A thread that the VM did not start must do this before it makes any other call
    /// here.
    /// </summary>
    public int AttachCurrentThread()
    {
        return AndroidJNI.AttachCurrentThread();
    }
    /// <summary>
    /// Returns the JNI status code, which is zero on success. Call it on a thread that was attached
    /// with AttachCurrentThread before that thread ends.
    /// </summary>
    public int DetachCurrentThread()
    {
        return AndroidJNI.DetachCurrentThread();
    }
    /// <summary>
    /// The JNI version is packed with the major number in the high 16 bits and the minor number in
    /// the low 16 bits. For example, 0x00010006 &gt;&gt; 16 gives 1 and 0x00010006 &amp; 0xFFFF
    /// gives 6, which is version 1.6.
    /// </summary>
    public int GetVersion()
    {
        return AndroidJNI.GetVersion();
    }
    /// <summary>
    /// The name uses slashes, as in "java/lang/String", and nested classes use "$", as in
    /// "java/util/Map$Entry". The result is a local reference, or zero with an exception pending if
    /// the class is not found.
    /// </summary>
    public System.IntPtr FindClass(string name)
    {
        return AndroidJNI.FindClass(name);
    }
    public System.IntPtr FromReflectedMethod(System.IntPtr refMethod)
    {
        return AndroidJNI.FromReflectedMethod(refMethod);
    }
    public System.IntPtr FromReflectedField(System.IntPtr refField)
    {
        return AndroidJNI.FromReflectedField(refField);
    }
    /// <summary>
    /// isStatic must match the kind of methodID. The result is a local reference to a Method or
    /// Constructor object.
    /// </summary>
    public System.IntPtr ToReflectedMethod(System.IntPtr clazz, System.IntPtr methodID, bool isStatic)
    {
        return AndroidJNI.ToReflectedMethod(clazz, methodID, isStatic);
    }
    public System.IntPtr ToReflectedField(System.IntPtr clazz, System.IntPtr fieldID, bool isStatic)
    {
        return AndroidJNI.ToReflectedField(clazz, fieldID, isStatic);
    }
    /// <summary>
    /// Returns zero for java.lang.Object and for interfaces, which have no superclass.
    /// </summary>
    public System.IntPtr GetSuperclass(System.IntPtr clazz)
    {
        return AndroidJNI.GetSuperclass(clazz);
    }
    /// <summary>
    /// Argument order matters: the result is true when an object of clazz1 can be cast to clazz2.
    /// For example, (String, Object) is true and (Object, String) is false.
    /// </summary>
    public bool IsAssignableFrom(System.IntPtr clazz1, System.IntPtr clazz2)
    {
        return AndroidJNI.IsAssignableFrom(clazz1, clazz2);
    }
    /// <summary>
    /// Marks obj, which must be a Throwable, as the pending Java exception and returns zero on
    /// success. No C# exception is raised. Until the exception is cleared or control returns to
    /// Java, only the exception methods here may be called.
    /// </summary>
    public int Throw(System.IntPtr obj)
    {
        return AndroidJNI.Throw(obj);
    }
    /// <summary>
    /// Constructs clazz, which must be a Throwable subclass, with message as its only constructor
    /// argument, and leaves the new object pending as the exception.
    /// </summary>
    public int ThrowNew(System.IntPtr clazz, string message)
    {
        return AndroidJNI.ThrowNew(clazz, message);
    }
    /// <summary>
    /// Returns a local reference to the pending exception, or zero if there is none. The exception
    /// stays pending; ExceptionClear or ExceptionDescribe clears it.
    /// </summary>
    public System.IntPtr ExceptionOccurred()
    {
        return AndroidJNI.ExceptionOccurred();
    }
    /// <summary>
    /// Prints the pending exception and its stack trace to the system error channel, which is
    /// logcat on Android, and clears the exception as a side effect.
    /// </summary>
    public void ExceptionDescribe()
    {
        AndroidJNI.ExceptionDescribe();
    }
    public void ExceptionClear()
    {
        AndroidJNI.ExceptionClear();
    }
    /// <summary>
    /// JNI aborts the VM here, so this call does not return.
    /// </summary>
    public void FatalError(string message)
    {
        AndroidJNI.FatalError(message);
    }
    /// <summary>
    /// Opens a frame that guarantees room for capacity local references and returns zero on
    /// success. Each push needs exactly one matching PopLocalFrame.
    /// </summary>
    public int PushLocalFrame(int capacity)
    {
        return AndroidJNI.PushLocalFrame(capacity);
    }
    /// <summary>
    /// Frees every local reference created since the matching push. result survives as a new local
    /// reference in the outer frame and that reference is returned; passing zero keeps nothing and
    /// returns zero. For example, after making 100 temporary references, pass the one to keep.
    /// </summary>
    public System.IntPtr PopLocalFrame(System.IntPtr result)
    {
        return AndroidJNI.PopLocalFrame(result);
    }

    /// <summary>
    /// A global reference stays valid across calls and threads until DeleteGlobalRef is called.
    /// Each one needs exactly one delete, or the Java object can never be collected.
    /// </summary>
    public System.IntPtr NewGlobalRef(System.IntPtr obj)
    {
        return AndroidJNI.NewGlobalRef(obj);
    }
    /// <summary>
    /// obj must be a global reference. After this call the handle is invalid.
    /// </summary>
    public void DeleteGlobalRef(System.IntPtr obj)
    {
        AndroidJNI.DeleteGlobalRef(obj);
    }
    /// <summary>
    /// The new local reference points to the same object and is valid only on the current thread
    /// and in the current frame.
    /// </summary>
    public System.IntPtr NewLocalRef(System.IntPtr obj)
    {
        return AndroidJNI.NewLocalRef(obj);
    }
    /// <summary>
    /// Frees a local reference before its frame ends. This matters in loops, because JNI guarantees
    /// only 16 local slots unless EnsureLocalCapacity or PushLocalFrame asks for more.
    /// </summary>
    public void DeleteLocalRef(System.IntPtr obj)
    {
        AndroidJNI.DeleteLocalRef(obj);
    }
    /// <summary>
    /// Compares object identity, not Java equals. Two different handles to the same object give
    /// true.
    /// </summary>
    public bool IsSameObject(System.IntPtr obj1, System.IntPtr obj2)
    {
        return AndroidJNI.IsSameObject(obj1, obj2);
    }
    /// <summary>
    /// Returns zero on success, or a negative value with OutOfMemoryError pending.
    /// </summary>
    public int EnsureLocalCapacity(int capacity)
    {
        return AndroidJNI.EnsureLocalCapacity(capacity);
    }

    /// <summary>
    /// No constructor runs, so every field keeps its default value of zero, false or null.
    /// </summary>
    public System.IntPtr AllocObject(System.IntPtr clazz)
    {
        return AndroidJNI.AllocObject(clazz);
    }
    /// <summary>
    /// methodID must be a constructor ID, looked up under the name "&lt;init&gt;" with a signature
    /// ending in V, such as "(Ljava/lang/String;)V". args holds one jvalue per parameter, in order.
    /// </summary>
    public System.IntPtr NewObject(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.NewObject(clazz, methodID, args);
    }
    public System.IntPtr GetObjectClass(System.IntPtr obj)
    {
        return AndroidJNI.GetObjectClass(obj);
    }
    /// <summary>
    /// In JNI, a zero (null) obj counts as an instance of any class.
    /// </summary>
    public bool IsInstanceOf(System.IntPtr obj, System.IntPtr clazz)
    {
        return AndroidJNI.IsInstanceOf(obj, clazz);
    }

    /// <summary>
    /// sig is a JNI descriptor; for example, "(I)Ljava/lang/String;" means the method takes an int
    /// and returns a String. If no such method exists, the result is zero with NoSuchMethodError
    /// pending. IDs stay valid while the class is loaded, so they can be cached.
    /// </summary>
    public System.IntPtr GetMethodID(System.IntPtr clazz, string name, string sig)
    {
        return AndroidJNI.GetMethodID(clazz, name, sig);
    }
    public System.IntPtr GetFieldID(System.IntPtr clazz, string name, string sig)
    {
        return AndroidJNI.GetFieldID(clazz, name, sig);
    }
    /// <summary>
    /// Static IDs work only with the CallStatic and static field methods, and instance IDs only
    /// with the instance ones. Mixing them is undefined in JNI.
    /// </summary>
    public System.IntPtr GetStaticMethodID(System.IntPtr clazz, string name, string sig)
    {
        return AndroidJNI.GetStaticMethodID(clazz, name, sig);
    }
    public System.IntPtr GetStaticFieldID(System.IntPtr clazz, string name, string sig)
    {
        return AndroidJNI.GetStaticFieldID(clazz, name, sig);
    }

    /// <summary>
    /// Returns a local reference to a new java.lang.String.
    /// </summary>
    public System.IntPtr NewStringUTF(string bytes)
    {
        return AndroidJNI.NewStringUTF(bytes);
    }
    /// <summary>
    /// Counts bytes of modified UTF-8, not characters. For example, "aé" is 3 bytes (1 for a, 2 for
    /// é) but only 2 characters.
    /// </summary>
    public int GetStringUTFLength(System.IntPtr str)
    {
        return AndroidJNI.GetStringUTFLength(str);
    }
    /// <summary>
    /// Returns a managed string copied from the Java string.
    /// </summary>
    public string GetStringUTFChars(System.IntPtr str)
    {
        return AndroidJNI.GetStringUTFChars(str);
    }

    /// <summary>
    /// Choose the Call variant that matches the method's declared return type; for example, a "()I"
    /// method needs CallIntMethod. This one is for methods returning java.lang.String. Any
    /// exception the Java method throws stays pending, so check ExceptionOccurred.
    /// </summary>
    public string CallStringMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStringMethod(obj, methodID, args);
    }
    /// <summary>
    /// Returns a local reference, which the caller should free with DeleteLocalRef.
    /// </summary>
    public System.IntPtr CallObjectMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallObjectMethod(obj, methodID, args);
    }
    public int CallIntMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallIntMethod(obj, methodID, args);
    }
    public bool CallBooleanMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallBooleanMethod(obj, methodID, args);
    }
    public short CallShortMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallShortMethod(obj, methodID, args);
    }
    public byte CallByteMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallByteMethod(obj, methodID, args);
    }
    public char CallCharMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallCharMethod(obj, methodID, args);
    }
    public float CallFloatMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallFloatMethod(obj, methodID, args);
    }
    public double CallDoubleMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallDoubleMethod(obj, methodID, args);
    }
    public long CallLongMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallLongMethod(obj, methodID, args);
    }
    public void CallVoidMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
    {
        AndroidJNI.CallVoidMethod(obj, methodID, args);
    }

    /// <summary>
    /// fieldID must come from GetFieldID with a matching descriptor, such as "I" for int or
    /// "Ljava/lang/String;" for String. The Get and Set methods read and write the field directly,
    /// without calling any Java getter or setter.
    /// </summary>
    public string GetStringField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStringField(obj, fieldID);
    }
    /// <summary>
    /// Returns a local reference to the field's object.
    /// </summary>
    public System.IntPtr GetObjectField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetObjectField(obj, fieldID);
    }
    public bool GetBooleanField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetBooleanField(obj, fieldID);
    }
    public byte GetByteField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetByteField(obj, fieldID);
    }
    public char GetCharField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetCharField(obj, fieldID);
    }
    public short GetShortField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetShortField(obj, fieldID);
    }
    public int GetIntField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetIntField(obj, fieldID);
    }
    public long GetLongField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetLongField(obj, fieldID);
    }
    public float GetFloatField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetFloatField(obj, fieldID);
    }
    public double GetDoubleField(System.IntPtr obj, System.IntPtr fieldID)
    {
        return AndroidJNI.GetDoubleField(obj, fieldID);
    }

    /// <summary>
    /// val is passed through as a C# string and becomes the field's String value.
    /// </summary>
    public void SetStringField(System.IntPtr obj, System.IntPtr fieldID, string val)
    {
        AndroidJNI.SetStringField(obj, fieldID, val);
    }
    public void SetObjectField(System.IntPtr obj, System.IntPtr fieldID, System.IntPtr val)
    {
        AndroidJNI.SetObjectField(obj, fieldID, val);
    }
    public void SetBooleanField(System.IntPtr obj, System.IntPtr fieldID, bool val)
    {
        AndroidJNI.SetBooleanField(obj, fieldID, val);
    }
    public void SetByteField(System.IntPtr obj, System.IntPtr fieldID, byte val)
    {
        AndroidJNI.SetByteField(obj, fieldID, val);
    }
    public void SetCharField(System.IntPtr obj, System.IntPtr fieldID, char val)
    {
        AndroidJNI.SetCharField(obj, fieldID, val);
    }
    public void SetShortField(System.IntPtr obj, System.IntPtr fieldID, short val)
    {
        AndroidJNI.SetShortField(obj, fieldID, val);
    }
    public void SetIntField(System.IntPtr obj, System.IntPtr fieldID, int val)
    {
        AndroidJNI.SetIntField(obj, fieldID, val);
    }
    public void SetLongField(System.IntPtr obj, System.IntPtr fieldID, long val)
    {
        AndroidJNI.SetLongField(obj, fieldID, val);
    }
    public void SetFloatField(System.IntPtr obj, System.IntPtr fieldID, float val)
    {
        AndroidJNI.SetFloatField(obj, fieldID, val);
    }
    public void SetDoubleField(System.IntPtr obj, System.IntPtr fieldID, double val)
    {
        AndroidJNI.SetDoubleField(obj, fieldID, val);
    }

    /// <summary>
    /// clazz is a class reference, for example from FindClass, and methodID must come from
    /// GetStaticMethodID. The same return-type matching applies as for the instance Call methods.
    /// </summary>
    public string CallStaticStringMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticStringMethod(clazz, methodID, args);
    }
    public System.IntPtr CallStaticObjectMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticObjectMethod(clazz, methodID, args);
    }
    public int CallStaticIntMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticIntMethod(clazz, methodID, args);
    }
    public bool CallStaticBooleanMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticBooleanMethod(clazz, methodID, args);
    }
    public short CallStaticShortMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticShortMethod(clazz, methodID, args);
    }
    public byte CallStaticByteMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticByteMethod(clazz, methodID, args);
    }
    public char CallStaticCharMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticCharMethod(clazz, methodID, args);
    }
    public float CallStaticFloatMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticFloatMethod(clazz, methodID, args);
    }
    public double CallStaticDoubleMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticDoubleMethod(clazz, methodID, args);
    }
    public long CallStaticLongMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        return AndroidJNI.CallStaticLongMethod(clazz, methodID, args);
    }
    public void CallStaticVoidMethod(System.IntPtr clazz, System.IntPtr methodID, jvalue[] args)
    {
        AndroidJNI.CallStaticVoidMethod(clazz, methodID, args);
    }

    /// <summary>
    /// fieldID must come from GetStaticFieldID on clazz or one of its superclasses.
    /// </summary>
    public string GetStaticStringField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticStringField(clazz, fieldID);
    }
    public System.IntPtr GetStaticObjectField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticObjectField(clazz, fieldID);
    }
    public bool GetStaticBooleanField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticBooleanField(clazz, fieldID);
    }
    public byte GetStaticByteField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticByteField(clazz, fieldID);
    }
    public char GetStaticCharField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticCharField(clazz, fieldID);
    }
    public short GetStaticShortField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticShortField(clazz, fieldID);
    }
    public int GetStaticIntField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticIntField(clazz, fieldID);
    }
    public long GetStaticLongField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticLongField(clazz, fieldID);
    }
    public float GetStaticFloatField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticFloatField(clazz, fieldID);
    }
    public double GetStaticDoubleField(System.IntPtr clazz, System.IntPtr fieldID)
    {
        return AndroidJNI.GetStaticDoubleField(clazz, fieldID);
    }

    public void SetStaticStringField(System.IntPtr clazz, System.IntPtr fieldID, string val)
    {
        AndroidJNI.SetStaticStringField(clazz, fieldID, val);
    }
    public void SetStaticObjectField(System.IntPtr clazz, System.IntPtr fieldID, System.IntPtr val)
    {
        AndroidJNI.SetStaticObjectField(clazz, fieldID, val);
    }
    public void SetStaticBooleanField(System.IntPtr clazz, System.IntPtr fieldID, bool val)
    {
        AndroidJNI.SetStaticBooleanField(clazz, fieldID, val);
    }
    public void SetStaticByteField(System.IntPtr clazz, System.IntPtr fieldID, byte val)
    {
        AndroidJNI.SetStaticByteField(clazz, fieldID, val);
    }
    public void SetStaticCharField(System.IntPtr clazz, System.IntPtr fieldID, char val)
    {
        AndroidJNI.SetStaticCharField(clazz, fieldID, val);
    }
    public void SetStaticShortField(System.IntPtr clazz, System.IntPtr fieldID, short val)
    {
        AndroidJNI.SetStaticShortField(clazz, fieldID, val);
    }
    public void SetStaticIntField(System.IntPtr clazz, System.IntPtr fieldID, int val)
    {
        AndroidJNI.SetStaticIntField(clazz, fieldID, val);
    }
    public void SetStaticLongField(System.IntPtr clazz, System.IntPtr fieldID, long val)
    {
        AndroidJNI.SetStaticLongField(clazz, fieldID, val);
    }
    public void SetStaticFloatField(System.IntPtr clazz, System.IntPtr fieldID, float val)
    {
        AndroidJNI.SetStaticFloatField(clazz, fieldID, val);
    }
    public void SetStaticDoubleField(System.IntPtr clazz, System.IntPtr fieldID, double val)
    {
        AndroidJNI.SetStaticDoubleField(clazz, fieldID, val);
    }

    /// <summary>
    /// Each To method builds a new Java array holding a copy of the managed elements and returns a
    /// local reference to it. Later changes to either array do not show in the other.
    /// </summary>
    public System.IntPtr ToBooleanArray(bool[] array)
    {
        return AndroidJNI.ToBooleanArray(array);
    }
    public System.IntPtr ToByteArray(byte[] array)
    {
        return AndroidJNI.ToByteArray(array);
    }
    public System.IntPtr ToCharArray(char[] array)
    {
        return AndroidJNI.ToCharArray(array);
    }
    public System.IntPtr ToShortArray(short[] array)
    {
        return AndroidJNI.ToShortArray(array);
    }
    public System.IntPtr ToIntArray(int[] array)
    {
        return AndroidJNI.ToIntArray(array);
    }
    public System.IntPtr ToLongArray(long[] array)
    {
        return AndroidJNI.ToLongArray(array);
    }
    public System.IntPtr ToFloatArray(float[] array)
    {
        return AndroidJNI.ToFloatArray(array);
    }
    public System.IntPtr ToDoubleArray(double[] array)
    {
        return AndroidJNI.ToDoubleArray(array);
    }
    /// <summary>
    /// arrayClass sets the element class of the new array, so every entry must be an instance of
    /// it.
    /// </summary>
    public System.IntPtr ToObjectArray(System.IntPtr[] array, System.IntPtr arrayClass)
    {
        return AndroidJNI.ToObjectArray(array, arrayClass);
    }
    public System.IntPtr ToObjectArray(System.IntPtr[] array)
    {
        return AndroidJNI.ToObjectArray(array);
    }

    /// <summary>
    /// Each From method copies the Java array into a new managed array whose length equals
    /// GetArrayLength.
    /// </summary>
    public bool[] FromBooleanArray(System.IntPtr array)
    {
        return AndroidJNI.FromBooleanArray(array);
    }
    public byte[] FromByteArray(System.IntPtr array)
    {
        return AndroidJNI.FromByteArray(array);
    }
    public char[] FromCharArray(System.IntPtr array)
    {
        return AndroidJNI.FromCharArray(array);
    }
    public short[] FromShortArray(System.IntPtr array)
    {
        return AndroidJNI.FromShortArray(array);
    }
    public int[] FromIntArray(System.IntPtr array)
    {
        return AndroidJNI.FromIntArray(array);
    }
    public long[] FromLongArray(System.IntPtr array)
    {
        return AndroidJNI.FromLongArray(array);
    }
    public float[] FromFloatArray(System.IntPtr array)
    {
        return AndroidJNI.FromFloatArray(array);
    }
    public double[] FromDoubleArray(System.IntPtr array)
    {
        return AndroidJNI.FromDoubleArray(array);
    }
    public System.IntPtr[] FromObjectArray(System.IntPtr array)
    {
        return AndroidJNI.FromObjectArray(array);
    }

    public int GetArrayLength(System.IntPtr array)
    {
        return AndroidJNI.GetArrayLength(array);
    }

    /// <summary>
    /// Primitive arrays start filled with zero or false.
    /// </summary>
    public System.IntPtr NewBooleanArray(int size)
    {
        return AndroidJNI.NewBooleanArray(size);
    }
    public System.IntPtr NewByteArray(int size)
    {
        return AndroidJNI.NewByteArray(size);
    }
    public System.IntPtr NewCharArray(int size)
    {
        return AndroidJNI.NewCharArray(size);
    }
    public System.IntPtr NewShortArray(int size)
    {
        return AndroidJNI.NewShortArray(size);
    }
    public System.IntPtr NewIntArray(int size)
    {
        return AndroidJNI.NewIntArray(size);
    }
    public System.IntPtr NewLongArray(int size)
    {
        return AndroidJNI.NewLongArray(size);
    }
    public System.IntPtr NewFloatArray(int size)
    {
        return AndroidJNI.NewFloatArray(size);
    }
    public System.IntPtr NewDoubleArray(int size)
    {
        return AndroidJNI.NewDoubleArray(size);
    }
    /// <summary>
    /// Every one of the size elements starts as obj; pass zero to fill the array with nulls.
    /// </summary>
    public System.IntPtr NewObjectArray(int size, System.IntPtr clazz, System.IntPtr obj)
    {
        return AndroidJNI.NewObjectArray(size, clazz, obj);
    }

    /// <summary>
    /// index must be between zero and GetArrayLength minus one. Each call reads a single element.
    /// </summary>
    public bool GetBooleanArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetBooleanArrayElement(array, index);
    }
    public byte GetByteArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetByteArrayElement(array, index);
    }
    public char GetCharArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetCharArrayElement(array, index);
    }
    public short GetShortArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetShortArrayElement(array, index);
    }
    public int GetIntArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetIntArrayElement(array, index);
    }
    public long GetLongArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetLongArrayElement(array, index);
    }
    public float GetFloatArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetFloatArrayElement(array, index);
    }
    public double GetDoubleArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetDoubleArrayElement(array, index);
    }
    /// <summary>
    /// Returns a local reference to the element.
    /// </summary>
    public System.IntPtr GetObjectArrayElement(System.IntPtr array, int index)
    {
        return AndroidJNI.GetObjectArrayElement(array, index);
    }

    /// <summary>
    /// The boolean value is passed as a byte.
    /// </summary>
    public void SetBooleanArrayElement(System.IntPtr array, int index, byte val)
    {
        AndroidJNI.SetBooleanArrayElement(array, index, val);
    }
    public void SetByteArrayElement(System.IntPtr array, int index, sbyte val)
    {
        AndroidJNI.SetByteArrayElement(array, index, val);
    }
    public void SetCharArrayElement(System.IntPtr array, int index, char val)
    {
        AndroidJNI.SetCharArrayElement(array, index, val);
    }
    public void SetShortArrayElement(System.IntPtr array, int index, short val)
    {
        AndroidJNI.SetShortArrayElement(array, index, val);
    }
    public void SetIntArrayElement(System.IntPtr array, int index, int val)
    {
        AndroidJNI.SetIntArrayElement(array, index, val);
    }
    public void SetLongArrayElement(System.IntPtr array, int index, long val)
    {
        AndroidJNI.SetLongArrayElement(array, index, val);
    }
    public void SetFloatArrayElement(System.IntPtr array, int index, float val)
    {
        AndroidJNI.SetFloatArrayElement(array, index, val);
    }
    public void SetDoubleArrayElement(System.IntPtr array, int index, double val)
    {
        AndroidJNI.SetDoubleArrayElement(array, index, val);
    }
    /// <summary>
    /// obj must be assignable to the array's element class, or JNI leaves ArrayStoreException
    /// pending.
    /// </summary>
    public void SetObjectArrayElement(System.IntPtr array, int index, System.IntPtr obj)
    {
        AndroidJNI.SetObjectArrayElement(array, index, obj);
    }
}
