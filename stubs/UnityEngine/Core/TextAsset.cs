// Stand-in for Unity's UnityEngine.TextAsset (Unity is not on these machines): text loaded from Resources.

namespace UnityEngine
{
    public class TextAsset : Object
    {
    }
}
