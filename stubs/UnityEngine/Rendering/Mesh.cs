// Stand-in for Unity's UnityEngine.Mesh, MeshFilter, MeshTopology, ComputeBuffer, RenderBuffer, RenderTargetSetup
// and CubemapFace (Unity is not on these machines): meshes keep what is set; nothing is uploaded or drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public enum MeshTopology { }

    public sealed class ComputeBuffer
    {
        public static void CopyCount(ComputeBuffer src, ComputeBuffer dst, int dstOffset) { }
    }

    public struct RenderBuffer { }

    public struct RenderTargetSetup { }

    public enum CubemapFace { Unknown = -1 }
}
