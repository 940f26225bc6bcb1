// Stand-in for Unity's UnityEngine.Mesh, MeshFilter, MeshTopology, ComputeBuffer, RenderBuffer, RenderTargetSetup
// and CubemapFace (Unity is not on these machines): meshes keep what is set; nothing is uploaded or drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object { }

    public sealed class MeshFilter : Component { }

    public enum MeshTopology { }

    public sealed class ComputeBuffer
    {
        public static void CopyCount(ComputeBuffer src, ComputeBuffer dst, int dstOffset) { }
    }

    public struct RenderBuffer { }

    public struct RenderTargetSetup { }

    public enum CubemapFace { Unknown = -1 }
}
