// Stand-in for Unity's UnityEngine.Texture, Texture2D, RenderTexture, Cubemap and their enums (Unity is not on these
// machines): a texture keeps its size; the active render texture and temporary ones are plain objects; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }

        public static int masterTextureLimit { get { return QualitySettings.masterTextureLimit; } set { QualitySettings.masterTextureLimit = value; } }
        public static AnisotropicFiltering anisotropicFiltering { get { return QualitySettings.anisotropicFiltering; } set { QualitySettings.anisotropicFiltering = value; } }
        public static void SetGlobalAnisotropicFilteringLimits(int forcedMin, int globalMax) { }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        static Texture2D s_White, s_Black;
        public static Texture2D whiteTexture { get { return s_White ?? (s_White = new Texture2D(4, 4) { name = "white" }); } }
        public static Texture2D blackTexture { get { return s_Black ?? (s_Black = new Texture2D(4, 4) { name = "black" }); } }
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex) { return new Texture2D(width, height, format, mipmap); }

        /// <summary>
        /// Does nothing here; in Unity it copies the given rectangle of the active render target
        /// into this texture at destX, destY.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Pixels are never stored, so any x and y give (0,0,0,0), where Unity returns the pixel
        /// held at that spot.
        /// </summary>
        public Color GetPixel(int x, int y) { return default(Color); }
    }

    public enum TextureFormat { RGBA32 = 4, DXT1 = 10 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1) { return new RenderTexture(width, height, depthBuffer, format); }
        public static void ReleaseTemporary(RenderTexture temp) { }
        public static bool SupportsStencil(RenderTexture rt) { return false; }
    }

    public enum RenderTextureFormat { Default = 7 }
    public enum RenderTextureReadWrite { Default = 0 }

    public sealed class Cubemap : Texture { }
}
