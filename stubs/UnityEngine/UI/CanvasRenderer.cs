// Stand-in for Unity's UnityEngine.CanvasRenderer vertex-stream helpers and UIVertex (Unity is not on these machines).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Copies vertex streams between UIVertex lists and parallel per-component lists; Split numbers
    /// each vertex in order.
    /// </summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;

        public static UIVertex simpleVert = new UIVertex { color = new Color32(255, 255, 255, 255), normal = new Vector3(0f, 0f, -1f), tangent = new Vector4(1f, 0f, 0f, -1f) };
    }

    public sealed class CanvasRenderer : Component
    {
        /// <summary>
        /// Does nothing here, unlike Unity, where it sets the renderer's alpha.
        /// </summary>
        public void SetAlpha(float alpha) { }

        public static void SplitUIVertexStreams(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents, List<int> indicies)
        {
            AddUIVertexStream(verts, positions, colors, uv0S, uv1S, normals, tangents);
            for (int i = 0; i < verts.Count; i++) indicies.Add(i);
        }

        public static void CreateUIVertexStream(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents, List<int> indicies)
        {
            foreach (var i in indicies)
                verts.Add(new UIVertex { position = positions[i], color = colors[i], uv0 = uv0S[i], uv1 = uv1S[i], normal = normals[i], tangent = tangents[i] });
        }

        public static void AddUIVertexStream(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents)
        {
            foreach (var v in verts)
            {
                positions.Add(v.position); colors.Add(v.color); uv0S.Add(v.uv0); uv1S.Add(v.uv1); normals.Add(v.normal); tangents.Add(v.tangent);
            }
        }
    }
}
