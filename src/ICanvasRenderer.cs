/*
 * Declares conversions between a list of UI vertices and parallel lists with one attribute each.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ICanvasRenderer {
/// <summary>
/// Split breaks verts into the attribute lists and indices, Create rebuilds verts from those lists
/// and indices, and Add appends attribute streams without indices.
/// </summary>
void SplitUIVertexStreams(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents, List<int> indicies);
void CreateUIVertexStream(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents, List<int> indicies);
void AddUIVertexStream(List<UIVertex> verts, List<Vector3> positions, List<Color32> colors, List<Vector2> uv0S, List<Vector2> uv1S, List<Vector3> normals, List<Vector4> tangents);
}
