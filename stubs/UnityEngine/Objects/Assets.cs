// Stand-in for Unity's UnityEngine.Material, Font and AssetBundle (Unity is not on these machines): a material keeps
// the property values set on it and has every property asked about; nothing is drawn or loaded, and there are no OS fonts.
// There are no asset bundles: every load gives null, as Unity does for a file that is not a bundle.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.m_Values) m_Values[p.Key] = p.Value;
        }

        T Get<T>(string name) { object v; return m_Values.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

        /// <summary>
        /// True for any name here, where Unity answers true only if the material's shader has that
        /// property.
        /// </summary>
        public bool HasProperty(string propertyName) { return true; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetInt(string name, int value) { m_Values[name] = (float)value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetColor(string name, Color color) { m_Values[name] = color; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get<Vector2>(name + "_ST.offset"); }
        public void SetTextureOffset(string name, Vector2 value) { m_Values[name + "_ST.offset"] = value; }
    }

    public sealed class Font : Object
    {
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname }; }
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) { return new Font { name = fontnames.Length > 0 ? fontnames[0] : "" }; }
        public static int GetMaxVertsForString(string str) { return str.Length * 4 + 4; }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) { return null; }
        public static AssetBundle LoadFromFile(string path, uint crc) { return null; }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) { return null; }
        public static AssetBundle LoadFromMemory(byte[] binary) { return null; }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return null; }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return new AssetBundleCreateRequest(); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) { return new AssetBundleCreateRequest(); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return new AssetBundleCreateRequest(); }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest() : base(() => { }) { }
        public AssetBundle assetBundle { get { return null; } }
    }
}
