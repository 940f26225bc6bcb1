// Stand-in for Unity's UnityEngine.Texture, Texture2D and TextureFormat (Unity is not on these machines):
// a texture keeps its size; nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
    }

    public enum TextureFormat { RGBA32 = 4, DXT1 = 10 }
}
