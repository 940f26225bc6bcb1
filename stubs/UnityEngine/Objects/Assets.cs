// Stand-in for Unity's UnityEngine.Material, Font and AssetBundle (Unity is not on these machines):
// the names the UI, web and rendering stand-ins use; nothing is drawn or loaded, and there are no OS fonts.
namespace UnityEngine
{
    public class Material : Object { }

    public sealed class Font : Object
    {
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname }; }
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) { return new Font { name = fontnames.Length > 0 ? fontnames[0] : "" }; }
        public static int GetMaxVertsForString(string str) { return str.Length * 4 + 4; }
    }

    public class AssetBundle : Object { }
}
