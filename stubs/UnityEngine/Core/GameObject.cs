// Stand-in for Unity's UnityEngine.GameObject (Unity is not on these machines): components by type and interface,
// active state with Awake/OnEnable/OnDisable run by the stand-in player loop, tags, layers, Find and its scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal int sceneHandle;
        internal bool isAsset, destroying;
        internal bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            components.Add(new Transform { gameObject = this });
            if (!asset) { sceneHandle = SceneManager.NewObjectHandle(); Player.objects.Add(this); }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here; Unity reports an error when a tag is set that isn't defined
        /// in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Scene scene { get { return new Scene(transform.root.gameObject.sceneHandle); } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            if (isAsset || was == activeInHierarchy) return;
            if (value) Player.ActivateTree(this); else Player.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// No [DisallowMultipleComponent] check is made here; Unity refuses to add a second
        /// component of such a type.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            AddRequired(componentType, t => AddComponent(t));
            var c = (Component)Serializer.Create(componentType);
            Attach(c);
            var mb = c as MonoBehaviour;
            if (mb != null && !isAsset && Player.Suspended == 0 && activeInHierarchy) Player.Activate(mb);
            return c;
        }

        // Unity keeps the components that a [RequireComponent] names on the object.
        internal void AddRequired(Type componentType, Action<Type> add)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1 })
                    if (t != null && GetComponent(t) == null) add(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            var rt = c as RectTransform;
            if (rt != null && !(components[0] is RectTransform)) { rt.TakeOver(transform); components[0] = rt; }
            else components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null && !isAsset) Player.Register(mb);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return InChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return InChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return InChildren(type, includeInactive).ToArray(); }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return InParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive) { return InParent(type, includeInactive).ToArray(); }

        // The object asked is searched whatever its state (the game looks its own parts up on a hidden menu); below it,
        // only active objects unless includeInactive.
        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            foreach (var c in components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var child in transform.children.ToArray())
                foreach (var c in child.gameObject.Below(type, includeInactive)) yield return c;
        }

        IEnumerable<Component> Below(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in InChildren(type, includeInactive)) yield return c;
        }

        IEnumerable<Component> InParent(Type type, bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components) if (type.IsInstanceOfType(c)) yield return c;
        }

        public static GameObject Find(string name)
        {
            var path = name.TrimStart('/');
            var parts = path.Split('/');
            foreach (var root in Player.objects.ToArray())
            {
                if (!root.activeInHierarchy || root.name != parts[parts.Length - 1]) continue;
                var t = root.transform;
                var ok = true;
                for (var i = parts.Length - 2; ok && i >= 0; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
                if (ok && (!name.StartsWith("/") || t.parent == null)) return root;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Player.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
        /// <summary>
        /// Only a Transform is put on the new object here; Unity also adds a MeshFilter, a
        /// MeshRenderer and a matching collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
    }
}
