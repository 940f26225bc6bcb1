// Stand-in for Unity's UnityEngine.RectTransform (Unity is not on these machines): holds the layout values that are set.

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
    }
}
