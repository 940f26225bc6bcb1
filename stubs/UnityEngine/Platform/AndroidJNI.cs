// Stand-in for Unity's UnityEngine.AndroidJNI (Unity is not on these machines): this is not an Android device, so as
// off Android in Unity every call does nothing and returns zero, false or null.
using System;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return default(int); }
        public static int DetachCurrentThread() { return default(int); }
        public static int GetVersion() { return default(int); }
        /// <summary>
        /// Any name gives IntPtr.Zero here; on an Android device Unity looks up the Java class and
        /// returns a reference to it.
        /// </summary>
        public static IntPtr FindClass(string name) { return default(IntPtr); }
        public static IntPtr FromReflectedMethod(IntPtr refMethod) { return default(IntPtr); }
        public static IntPtr FromReflectedField(IntPtr refField) { return default(IntPtr); }
        public static IntPtr ToReflectedMethod(IntPtr clazz, IntPtr methodID, bool isStatic) { return default(IntPtr); }
        public static IntPtr ToReflectedField(IntPtr clazz, IntPtr fieldID, bool isStatic) { return default(IntPtr); }
        public static IntPtr GetSuperclass(IntPtr clazz) { return default(IntPtr); }
        public static bool IsAssignableFrom(IntPtr clazz1, IntPtr clazz2) { return default(bool); }
        public static int Throw(IntPtr obj) { return default(int); }
        public static int ThrowNew(IntPtr clazz, string message) { return default(int); }
        public static IntPtr ExceptionOccurred() { return default(IntPtr); }
        public static void ExceptionDescribe() { }
        public static void ExceptionClear() { }
        public static void FatalError(string message) { }
        public static int PushLocalFrame(int capacity) { return default(int); }
        public static IntPtr PopLocalFrame(IntPtr result) { return default(IntPtr); }
        public static IntPtr NewGlobalRef(IntPtr obj) { return default(IntPtr); }
        public static void DeleteGlobalRef(IntPtr obj) { }
        public static IntPtr NewLocalRef(IntPtr obj) { return default(IntPtr); }
        public static void DeleteLocalRef(IntPtr obj) { }
        public static bool IsSameObject(IntPtr obj1, IntPtr obj2) { return default(bool); }
        public static int EnsureLocalCapacity(int capacity) { return default(int); }
        public static IntPtr AllocObject(IntPtr clazz) { return default(IntPtr); }
        public static IntPtr NewObject(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(IntPtr); }
        public static IntPtr GetObjectClass(IntPtr obj) { return default(IntPtr); }
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) { return default(bool); }
        /// <summary>
        /// Any name and signature give IntPtr.Zero here, so an id passed on to the Call methods is
        /// zero; on an Android device Unity resolves the Java method and returns its id.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { return default(IntPtr); }
        public static IntPtr GetFieldID(IntPtr clazz, string name, string sig) { return default(IntPtr); }
        public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return default(IntPtr); }
        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return default(IntPtr); }
        public static IntPtr NewStringUTF(string bytes) { return default(IntPtr); }
        public static int GetStringUTFLength(IntPtr str) { return default(int); }
        public static string GetStringUTFChars(IntPtr str) { return null; }
        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return null; }
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(IntPtr); }
        public static int CallIntMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(int); }
        public static bool CallBooleanMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(bool); }
        public static short CallShortMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(short); }
        public static byte CallByteMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(byte); }
        public static char CallCharMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(char); }
        public static float CallFloatMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(float); }
        public static double CallDoubleMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(double); }
        public static long CallLongMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return default(long); }
        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { }
        public static string GetStringField(IntPtr obj, IntPtr fieldID) { return null; }
        public static IntPtr GetObjectField(IntPtr obj, IntPtr fieldID) { return default(IntPtr); }
        public static bool GetBooleanField(IntPtr obj, IntPtr fieldID) { return default(bool); }
        public static byte GetByteField(IntPtr obj, IntPtr fieldID) { return default(byte); }
        public static char GetCharField(IntPtr obj, IntPtr fieldID) { return default(char); }
        public static short GetShortField(IntPtr obj, IntPtr fieldID) { return default(short); }
        public static int GetIntField(IntPtr obj, IntPtr fieldID) { return default(int); }
        public static long GetLongField(IntPtr obj, IntPtr fieldID) { return default(long); }
        public static float GetFloatField(IntPtr obj, IntPtr fieldID) { return default(float); }
        public static double GetDoubleField(IntPtr obj, IntPtr fieldID) { return default(double); }
        public static void SetStringField(IntPtr obj, IntPtr fieldID, string val) { }
        public static void SetObjectField(IntPtr obj, IntPtr fieldID, IntPtr val) { }
        public static void SetBooleanField(IntPtr obj, IntPtr fieldID, bool val) { }
        public static void SetByteField(IntPtr obj, IntPtr fieldID, byte val) { }
        public static void SetCharField(IntPtr obj, IntPtr fieldID, char val) { }
        public static void SetShortField(IntPtr obj, IntPtr fieldID, short val) { }
        public static void SetIntField(IntPtr obj, IntPtr fieldID, int val) { }
        public static void SetLongField(IntPtr obj, IntPtr fieldID, long val) { }
        public static void SetFloatField(IntPtr obj, IntPtr fieldID, float val) { }
        public static void SetDoubleField(IntPtr obj, IntPtr fieldID, double val) { }
        public static string CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return null; }
        public static IntPtr CallStaticObjectMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(IntPtr); }
        public static int CallStaticIntMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(int); }
        public static bool CallStaticBooleanMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(bool); }
        public static short CallStaticShortMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(short); }
        public static byte CallStaticByteMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(byte); }
        public static char CallStaticCharMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(char); }
        public static float CallStaticFloatMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(float); }
        public static double CallStaticDoubleMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(double); }
        public static long CallStaticLongMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return default(long); }
        public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { }
        public static string GetStaticStringField(IntPtr clazz, IntPtr fieldID) { return null; }
        public static IntPtr GetStaticObjectField(IntPtr clazz, IntPtr fieldID) { return default(IntPtr); }
        public static bool GetStaticBooleanField(IntPtr clazz, IntPtr fieldID) { return default(bool); }
        public static byte GetStaticByteField(IntPtr clazz, IntPtr fieldID) { return default(byte); }
        public static char GetStaticCharField(IntPtr clazz, IntPtr fieldID) { return default(char); }
        public static short GetStaticShortField(IntPtr clazz, IntPtr fieldID) { return default(short); }
        public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID) { return default(int); }
        public static long GetStaticLongField(IntPtr clazz, IntPtr fieldID) { return default(long); }
        public static float GetStaticFloatField(IntPtr clazz, IntPtr fieldID) { return default(float); }
        public static double GetStaticDoubleField(IntPtr clazz, IntPtr fieldID) { return default(double); }
        public static void SetStaticStringField(IntPtr clazz, IntPtr fieldID, string val) { }
        public static void SetStaticObjectField(IntPtr clazz, IntPtr fieldID, IntPtr val) { }
        public static void SetStaticBooleanField(IntPtr clazz, IntPtr fieldID, bool val) { }
        public static void SetStaticByteField(IntPtr clazz, IntPtr fieldID, byte val) { }
        public static void SetStaticCharField(IntPtr clazz, IntPtr fieldID, char val) { }
        public static void SetStaticShortField(IntPtr clazz, IntPtr fieldID, short val) { }
        public static void SetStaticIntField(IntPtr clazz, IntPtr fieldID, int val) { }
        public static void SetStaticLongField(IntPtr clazz, IntPtr fieldID, long val) { }
        public static void SetStaticFloatField(IntPtr clazz, IntPtr fieldID, float val) { }
        public static void SetStaticDoubleField(IntPtr clazz, IntPtr fieldID, double val) { }
        public static IntPtr ToBooleanArray(bool[] array) { return default(IntPtr); }
        public static IntPtr ToByteArray(byte[] array) { return default(IntPtr); }
        public static IntPtr ToCharArray(char[] array) { return default(IntPtr); }
        public static IntPtr ToShortArray(short[] array) { return default(IntPtr); }
        public static IntPtr ToIntArray(int[] array) { return default(IntPtr); }
        public static IntPtr ToLongArray(long[] array) { return default(IntPtr); }
        public static IntPtr ToFloatArray(float[] array) { return default(IntPtr); }
        public static IntPtr ToDoubleArray(double[] array) { return default(IntPtr); }
        public static IntPtr ToObjectArray(IntPtr[] array, IntPtr arrayClass) { return default(IntPtr); }
        public static IntPtr ToObjectArray(IntPtr[] array) { return default(IntPtr); }
        public static bool[] FromBooleanArray(IntPtr array) { return null; }
        public static byte[] FromByteArray(IntPtr array) { return null; }
        public static char[] FromCharArray(IntPtr array) { return null; }
        public static short[] FromShortArray(IntPtr array) { return null; }
        public static int[] FromIntArray(IntPtr array) { return null; }
        public static long[] FromLongArray(IntPtr array) { return null; }
        public static float[] FromFloatArray(IntPtr array) { return null; }
        public static double[] FromDoubleArray(IntPtr array) { return null; }
        public static IntPtr[] FromObjectArray(IntPtr array) { return null; }
        public static int GetArrayLength(IntPtr array) { return default(int); }
        public static IntPtr NewBooleanArray(int size) { return default(IntPtr); }
        public static IntPtr NewByteArray(int size) { return default(IntPtr); }
        public static IntPtr NewCharArray(int size) { return default(IntPtr); }
        public static IntPtr NewShortArray(int size) { return default(IntPtr); }
        public static IntPtr NewIntArray(int size) { return default(IntPtr); }
        public static IntPtr NewLongArray(int size) { return default(IntPtr); }
        public static IntPtr NewFloatArray(int size) { return default(IntPtr); }
        public static IntPtr NewDoubleArray(int size) { return default(IntPtr); }
        public static IntPtr NewObjectArray(int size, IntPtr clazz, IntPtr obj) { return default(IntPtr); }
        public static bool GetBooleanArrayElement(IntPtr array, int index) { return default(bool); }
        public static byte GetByteArrayElement(IntPtr array, int index) { return default(byte); }
        public static char GetCharArrayElement(IntPtr array, int index) { return default(char); }
        public static short GetShortArrayElement(IntPtr array, int index) { return default(short); }
        public static int GetIntArrayElement(IntPtr array, int index) { return default(int); }
        public static long GetLongArrayElement(IntPtr array, int index) { return default(long); }
        public static float GetFloatArrayElement(IntPtr array, int index) { return default(float); }
        public static double GetDoubleArrayElement(IntPtr array, int index) { return default(double); }
        public static IntPtr GetObjectArrayElement(IntPtr array, int index) { return default(IntPtr); }
        public static void SetBooleanArrayElement(IntPtr array, int index, byte val) { }
        public static void SetByteArrayElement(IntPtr array, int index, sbyte val) { }
        public static void SetCharArrayElement(IntPtr array, int index, char val) { }
        public static void SetShortArrayElement(IntPtr array, int index, short val) { }
        public static void SetIntArrayElement(IntPtr array, int index, int val) { }
        public static void SetLongArrayElement(IntPtr array, int index, long val) { }
        public static void SetFloatArrayElement(IntPtr array, int index, float val) { }
        public static void SetDoubleArrayElement(IntPtr array, int index, double val) { }
        public static void SetObjectArrayElement(IntPtr array, int index, IntPtr obj) { }
    }
}
