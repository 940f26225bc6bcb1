// Stand-in for Unity's UnityEngine.Material, Font and AssetBundle (Unity is not on these machines):
// the names the UI and web stand-ins use; nothing is drawn or loaded.
namespace UnityEngine
{
    public class Material : Object { }
    public sealed class Font : Object { }
    public class AssetBundle : Object { }
}
