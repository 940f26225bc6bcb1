// Stand-in for Unity's UnityEngine.AndroidJNIHelper, jvalue, AndroidJavaRunnable and AndroidJavaProxy (Unity is not on
// these machines): this is not an Android device, so ids and pointers are zero and converted arrays empty; the
// signature helpers build JNI type signatures from the arguments as Unity documents them.
using System;
using System.Text;

namespace UnityEngine
{
    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }

        public static IntPtr GetConstructorID(IntPtr javaClass, string signature = "") { return IntPtr.Zero; }
        public static IntPtr GetConstructorID(IntPtr jclass, object[] args) { return IntPtr.Zero; }
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature = "", bool isStatic = false) { return IntPtr.Zero; }
        public static IntPtr GetMethodID(IntPtr jclass, string methodName, object[] args, bool isStatic) { return IntPtr.Zero; }
        public static IntPtr GetMethodID<ReturnType>(IntPtr jclass, string methodName, object[] args, bool isStatic) { return IntPtr.Zero; }
        public static IntPtr GetFieldID(IntPtr javaClass, string fieldName, string signature = "", bool isStatic = false) { return IntPtr.Zero; }
        public static IntPtr GetFieldID<FieldType>(IntPtr jclass, string fieldName, bool isStatic) { return IntPtr.Zero; }
        public static IntPtr CreateJavaRunnable(AndroidJavaRunnable jrunnable) { return IntPtr.Zero; }
        public static IntPtr CreateJavaProxy(AndroidJavaProxy proxy) { return IntPtr.Zero; }
        public static IntPtr ConvertToJNIArray(Array array) { return IntPtr.Zero; }
        /// <summary>
        /// For an array type this gives null, where Unity returns a managed array holding the
        /// converted Java elements.
        /// </summary>
        public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array) { return default(ArrayType); }
        /// <summary>
        /// Each jvalue is empty and only the count of args is used, where Unity converts every
        /// argument into its JNI value.
        /// </summary>
        public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args.Length]; }
        public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs) { }

        public static string GetSignature(object obj)
        {
            if (obj == null) return "Ljava/lang/Object;";
            var t = obj as Type ?? obj.GetType();
            if (t == typeof(bool)) return "Z";
            if (t == typeof(int)) return "I";
            if (t == typeof(short)) return "S";
            if (t == typeof(byte) || t == typeof(sbyte)) return "B";
            if (t == typeof(char)) return "C";
            if (t == typeof(long)) return "J";
            if (t == typeof(float)) return "F";
            if (t == typeof(double)) return "D";
            if (t == typeof(void)) return "V";
            if (t == typeof(string)) return "Ljava/lang/String;";
            if (t.IsArray) return "[" + GetSignature(t.GetElementType());
            return "Ljava/lang/Object;";
        }
        public static string GetSignature(object[] args)
        {
            var sb = new StringBuilder("(");
            foreach (var a in args) sb.Append(GetSignature(a));
            return sb.Append(")V").ToString();
        }
        public static string GetSignature<ReturnType>(object[] args)
        {
            var s = GetSignature(args);
            return s.Substring(0, s.Length - 1) + GetSignature(typeof(ReturnType));
        }
    }

    public struct jvalue { }

    public delegate void AndroidJavaRunnable();

    public class AndroidJavaProxy { }
}
