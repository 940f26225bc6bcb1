// Stand-in for Unity's UnityEngine.Sprites.DataUtility (Unity is not on these machines): each sprite covers its whole
// texture with no border or padding.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetInnerUV(Sprite sprite) { return new Vector4(0f, 0f, 1f, 1f); }
        public static Vector4 GetOuterUV(Sprite sprite) { return new Vector4(0f, 0f, 1f, 1f); }
        public static Vector4 GetPadding(Sprite sprite) { return Vector4.zero; }
        public static Vector2 GetMinSize(Sprite sprite) { return Vector2.zero; }
    }
}
