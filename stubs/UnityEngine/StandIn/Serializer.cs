// Not a Unity API: the stand-in engine's version of Unity's serialization rules (Unity is not on these machines). It sets up a
// new object's serializable fields, clones GameObject trees for Instantiate and finds types by name for prefab files.
// Serialized fields: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type; in the stand-in
// engine's own classes every such field counts, as Unity's native components keep all their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine.StandIn
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting stops at 7 levels here, while Unity's serializer goes to 10. A [Serializable]
        /// class nested deeper than 7 is left null by Init and dropped by Copy, where Unity would
        /// create and copy it.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        static readonly Type[] _engineBases = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };

        public static Type FindType(string name)
        {
            Type t;
            if (_types.TryGetValue(name, out t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = asm.GetType(name)) != null) break;
            if (t == null) throw new ArgumentException("Type not found: " + name);
            return _types[name] = t;
        }

        public static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return FormatterServices.GetUninitializedObject(t);
        }

        public static Object Create(Type t)
        {
            var o = (Object)New(t);
            Init(o, 0);
            return o;
        }

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = ElementType(t);
            if (e != null) return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(e) == null && Serializable(e);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType || t == typeof(object)) return false;
            return IsEngine(t) || (t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false));
        }

        public static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (_fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && Array.IndexOf(_engineBases, t) < 0; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (IsEngine(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        list.Add(f);
            return _fields[type] = list.ToArray();
        }

        // Unity's serializer leaves no serialized string, array, list or [Serializable] class null.
        internal static void Init(object o, int depth)
        {
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                if (IsEngine(f.DeclaringType) || typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum) continue;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (depth < MaxDepth && !t.IsValueType) v = New(t);
                    f.SetValue(o, v);
                }
                if (v != null && !(v is string) && !(v is IList) && depth < MaxDepth && !IsEngine(t)) { Init(v, depth + 1); if (t.IsValueType) f.SetValue(o, v); }
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            var o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsArray)
            {
                var a = (Array)v;
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (var i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth), i);
                return r;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) l.Add(Copy(e, map, depth));
                return l;
            }
            if (depth >= MaxDepth) return null;
            var c = New(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        // Instantiate: a GameObject (or a component's GameObject) is cloned with its children and components, references inside
        // the tree pointing at the copies; other objects are copied field by field. Awake/OnEnable run if the clone is active.
        public static Object Clone(Object original, Transform parent, bool worldSpace, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                var copy = (Object)New(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) Player.Created((ScriptableObject)copy);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Player.Suspended++;
            GameObject root;
            try
            {
                root = CloneTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map)
                {
                    if (pair.Key is GameObject || pair.Key is Transform) continue;
                    var b = pair.Key as Behaviour;
                    if (b != null) ((Behaviour)pair.Value)._enabled = b._enabled;
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
                if (parent != null) root.transform.SetParent(parent, worldSpace);
                if (place != null) place(root.transform);
            }
            finally { Player.Suspended--; }
            Player.ActivateTree(root);
            Object result;
            return map.TryGetValue(original, out result) ? result : root;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, _activeSelf = source._activeSelf };
            map[source] = go;
            var st = source.transform;
            if (st is RectTransform) go.Attach((Component)New(typeof(RectTransform)));
            var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform) CopyFields(st, t, map, 0);
            map[st] = t;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)New(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in st.children) CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }
    }
}
