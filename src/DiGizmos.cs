/*
 * Forwards each gizmo drawing call unchanged to UnityEngine.Gizmos behind the IGizmos interface,
 * so code written against the interface can draw gizmos through this class. It has no fields of
 * its own: color and matrix read and write Unity's shared static gizmo state. A value set there
 * therefore affects every later draw from any caller, and each draw uses whatever color and matrix
 * are current when it runs.
 */
using UnityEngine;
/// <summary>
/// All instances share the same Gizmos color and matrix, since every member reaches the static
/// UnityEngine.Gizmos.
/// </summary>
public class DiGizmos : IGizmos {
    public void DrawRay (Ray r) {
        UnityEngine.Gizmos.DrawRay(r);
    }

    public void DrawRay (Vector3 @from, Vector3 direction) {
        UnityEngine.Gizmos.DrawRay(@from, direction);
    }

    public void DrawLine (Vector3 @from, Vector3 to) {
        UnityEngine.Gizmos.DrawLine(@from, to);
    }

    public void DrawWireSphere (Vector3 center, float radius) {
        UnityEngine.Gizmos.DrawWireSphere(center, radius);
    }

    public void DrawSphere (Vector3 center, float radius) {
        UnityEngine.Gizmos.DrawSphere(center, radius);
    }

    /// <summary>
    /// size is the full edge length per axis, not a half extent: size (2,2,2) at center (0,0,0)
    /// spans -1 to 1 on each axis.
    /// </summary>
    public void DrawWireCube (Vector3 center, Vector3 size) {
        UnityEngine.Gizmos.DrawWireCube(center, size);
    }

    public void DrawCube (Vector3 center, Vector3 size) {
        UnityEngine.Gizmos.DrawCube(center, size);
    }

    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation) {
        UnityEngine.Gizmos.DrawMesh(mesh, position, rotation);
    }

    /// <summary>
    /// Each DrawMesh and DrawWireMesh overload that omits arguments calls the Gizmos overload with
    /// the same parameter list, so Unity supplies the values for the missing ones.
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position) {
        UnityEngine.Gizmos.DrawMesh(mesh, position);
    }

    public void DrawMesh (Mesh mesh) {
        UnityEngine.Gizmos.DrawMesh(mesh);
    }

    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) {
        UnityEngine.Gizmos.DrawMesh(mesh, position, rotation, scale);
    }

    /// <summary>
    /// submeshIndex picks which submesh of mesh is drawn.
    /// </summary>
    public void DrawMesh (Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation, Vector3 scale) {
        UnityEngine.Gizmos.DrawMesh(mesh, submeshIndex, position, rotation, scale);
    }

    public void DrawMesh (Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation) {
        UnityEngine.Gizmos.DrawMesh(mesh, submeshIndex, position, rotation);
    }

    public void DrawMesh (Mesh mesh, int submeshIndex, Vector3 position) {
        UnityEngine.Gizmos.DrawMesh(mesh, submeshIndex, position);
    }

    public void DrawMesh (Mesh mesh, int submeshIndex) {
        UnityEngine.Gizmos.DrawMesh(mesh, submeshIndex);
    }

    public void DrawWireMesh (Mesh mesh, Vector3 position, Quaternion rotation) {
        UnityEngine.Gizmos.DrawWireMesh(mesh, position, rotation);
    }

    public void DrawWireMesh (Mesh mesh, Vector3 position) {
        UnityEngine.Gizmos.DrawWireMesh(mesh, position);
    }

    public void DrawWireMesh (Mesh mesh) {
        UnityEngine.Gizmos.DrawWireMesh(mesh);
    }

    public void DrawWireMesh (Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) {
        UnityEngine.Gizmos.DrawWireMesh(mesh, position, rotation, scale);
    }

    public void DrawWireMesh (Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation, Vector3 scale) {
        UnityEngine.Gizmos.DrawWireMesh(mesh, submeshIndex, position, rotation, scale);
    }

    public void DrawWireMesh (Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation) {
        UnityEngine.Gizmos.DrawWireMesh(mesh, submeshIndex, position, rotation);
    }

    public void DrawWireMesh (Mesh mesh, int submeshIndex, Vector3 position) {
        UnityEngine.Gizmos.DrawWireMesh(mesh, submeshIndex, position);
    }

    public void DrawWireMesh (Mesh mesh, int submeshIndex) {
        UnityEngine.Gizmos.DrawWireMesh(mesh, submeshIndex);
    }

    public void DrawIcon (Vector3 center, string name, bool allowScaling) {
        UnityEngine.Gizmos.DrawIcon(center, name, allowScaling);
    }

    public void DrawIcon (Vector3 center, string name) {
        UnityEngine.Gizmos.DrawIcon(center, name);
    }

    public void DrawGUITexture (Rect screenRect, Texture texture) {
        UnityEngine.Gizmos.DrawGUITexture(screenRect, texture);
    }

    public void DrawGUITexture (Rect screenRect, Texture texture, Material mat) {
        UnityEngine.Gizmos.DrawGUITexture(screenRect, texture, mat);
    }

    public void DrawGUITexture (Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) {
        UnityEngine.Gizmos.DrawGUITexture(screenRect, texture, leftBorder, rightBorder, topBorder, bottomBorder, mat);
    }

    public void DrawGUITexture (Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder) {
        UnityEngine.Gizmos.DrawGUITexture(screenRect, texture, leftBorder, rightBorder, topBorder, bottomBorder);
    }

    /// <summary>
    /// The frustum is drawn at center through the current matrix, so set matrix first to orient it.
    /// </summary>
    public void DrawFrustum (Vector3 center, float fov, float maxRange, float minRange, float aspect) {
        UnityEngine.Gizmos.DrawFrustum(center, fov, maxRange, minRange, aspect);
    }

    /// <summary>
    /// The value stays in Unity's static state until changed, so restore it if other code draws
    /// afterwards.
    /// </summary>
    public Color color {
        get { return UnityEngine.Gizmos.color;}
        set { UnityEngine.Gizmos.color = value;}
    }

    /// <summary>
    /// Applies to every later gizmo draw; save the old value and restore it after drawing so the
    /// transform does not carry over to other callers.
    /// </summary>
    public Matrix4x4 matrix {
        get { return UnityEngine.Gizmos.matrix;}
        set { UnityEngine.Gizmos.matrix = value;}
    }
}
