/*
 * Converts UI vertex data between one list of UIVertex and parallel per-attribute lists by
 * forwarding to CanvasRenderer's static stream helpers. Split and Create run in opposite
 * directions, so the output of one can be fed back into the other. The caller owns every list, and
 * the callee fills them in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiCanvasRenderer : ICanvasRenderer
{
    public DiCanvasRenderer()
    {
    }
    /// <summary>
    /// After splitting, each attribute list holds one entry per vertex, so six input vertices give
    /// six positions, six colours and so on, with indicies describing the triangles.
    /// </summary>
    public void SplitUIVertexStreams(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents, List<int> indicies)
    {
        CanvasRenderer.SplitUIVertexStreams(verts, positions, colors, uv0S, uv1S, normals, tangents, indicies);
    }
    public void CreateUIVertexStream(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents, List<int> indicies)
    {
        CanvasRenderer.CreateUIVertexStream(verts, positions, colors, uv0S, uv1S, normals, tangents, indicies);
    }
    public void AddUIVertexStream(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents)
    {
        CanvasRenderer.AddUIVertexStream(verts, positions, colors, uv0S, uv1S, normals, tangents);
    }
}
