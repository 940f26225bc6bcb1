// Stand-in for Unity's UnityEngine.Sprite (Unity is not on these machines): an image region of a texture; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default(Vector4))
        {
            return new Sprite();
        }
    }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
}
