// Stand-in for Unity's UnityEngine.Resources (Unity is not on these machines): assets are files under
// StandIn.Player.ResourcesRoot (the repo's Assets/Resources), named without extension: <path>.prefab is a prefab and
// <path>.asset a ScriptableObject (format in StandIn/PrefabFile.cs), any other <path>.<ext> or <path> itself a TextAsset.
// Paths ignore case, as Unity's do. A missing prefab or text is null; any other missing asset type (Sprite, AudioClip, ...)
// loads as a blank instance.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Serves Unity's Resources API from files on disk through Find, which picks a prefab, .asset
    /// or text file by the requested type. Each result is cached by path and kind, null included,
    /// so repeated loads return the same instance. Besides Player.FindObjects' results,
    /// FindObjectsOfTypeAll searches only that cache, so it finds only assets already loaded here.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance) { return Find(path, systemTypeInstance, true); }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>
        /// The asset is loaded at this call, before the request is returned, whereas Unity loads it
        /// over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(Player.ResourcesRoot, path);
            var names = Directory.Exists(dir)
                ? Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).Select(f => path + "/" + Path.GetFileNameWithoutExtension(f)).Distinct()
                : new[] { path };
            return names.Select(n => Find(n, systemTypeInstance, false)).Where(o => o != null).ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = Player.FindObjects(type, true);
            foreach (var asset in cache.Values)
            {
                var go = asset as GameObject;
                if (go != null) found.AddRange(go.GetComponentsInChildren<Transform>(true).SelectMany(t => new Object[] { t.gameObject }.Concat(t.gameObject.components.Cast<Object>())).Where(type.IsInstanceOfType));
                else if (type.IsInstanceOfType(asset)) found.Add(asset);
            }
            return found.ToArray();
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }

        public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }
        public static T GetBuiltinResource<T>(string path) where T : Object { return (T)GetBuiltinResource(typeof(T), path); }
        /// <summary>
        /// Does nothing here: the asset stays in the cache and later loads return the same
        /// instance, whereas Unity frees it.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(null); }

        static Object Find(string path, Type type, bool blank)
        {
            var file = OnDisk(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var prefab = Cached(path + ".prefab", () => File.Exists(file + ".prefab") ? PrefabFile.Load(file + ".prefab") : null) as GameObject;
                if (prefab != null || type != typeof(Object)) return prefab == null || !typeof(Component).IsAssignableFrom(type) ? prefab : prefab.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                var asset = Cached(path + ".asset", () => File.Exists(file + ".asset") ? PrefabFile.LoadAsset(file + ".asset", type) : null);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                return Cached(path + ".text", () =>
                {
                    var dir = Path.GetDirectoryName(file);
                    var match = File.Exists(file) ? file : Directory.Exists(dir)
                        ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault(f => !f.EndsWith(".prefab") && !f.EndsWith(".asset") && !f.EndsWith(".meta"))
                        : null;
                    return match == null ? null : new TextAsset { name = Path.GetFileName(path), _bytes = File.ReadAllBytes(match) };
                });
            }
            if (!blank || type.IsAbstract) return null;
            return Cached(path + "|" + type.FullName, () => { var o = Serializer.Create(type); o.name = Path.GetFileName(path); return o; });
        }

        // Unity's resource paths ignore case; the files on this disk may not.
        static string OnDisk(string path)
        {
            var dir = Player.ResourcesRoot;
            var parts = path.Split('/');
            for (var i = 0; i < parts.Length; i++)
            {
                var part = parts[i];
                var last = i == parts.Length - 1;
                var entry = !Directory.Exists(dir) ? null : Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).FirstOrDefault(n =>
                    n.Length >= part.Length && string.Compare(n, 0, part, 0, part.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (n.Length == part.Length || last && n[part.Length] == '.'));
                dir = Path.Combine(dir, entry == null ? part : entry.Substring(0, part.Length));
            }
            return dir;
        }

        static Object Cached(string key, Func<Object> load)
        {
            Object o;
            if (!cache.TryGetValue(key, out o)) cache[key] = o = load();
            return o;
        }
    }
}
