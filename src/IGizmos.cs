/*
 * Declares instance methods for scene debug drawing. They share the names and parameters of
 * Unity's static Gizmos calls and cover rays, lines, spheres, cubes, meshes, icons, screen
 * textures and a camera frustum. Drawing state lives in the color and matrix properties, and no
 * draw call takes either as an argument.
 */
using UnityEngine;

public interface IGizmos {
	void DrawRay(Ray r);
	void DrawRay(Vector3 from, Vector3 direction);
    void DrawLine(Vector3 from, Vector3 to);
    void DrawWireSphere(Vector3 center, float radius);
    void DrawSphere(Vector3 center, float radius);
    void DrawWireCube(Vector3 center, Vector3 size);
    void DrawCube(Vector3 center, Vector3 size);
    /// <summary>
    /// Each shorter mesh overload drops one trailing argument. In the forms that take submeshIndex,
    /// it always comes directly after the mesh.
    /// </summary>
    void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation);
    void DrawMesh(Mesh mesh, Vector3 position);
    void DrawMesh(Mesh mesh);
    void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale);
    void DrawMesh(Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation, Vector3 scale);
    void DrawMesh(Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation);
    void DrawMesh(Mesh mesh, int submeshIndex, Vector3 position);
    void DrawMesh(Mesh mesh, int submeshIndex);
    void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation);
    void DrawWireMesh(Mesh mesh, Vector3 position);
    void DrawWireMesh(Mesh mesh);
    void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale);
    void DrawWireMesh(Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation, Vector3 scale);
    void DrawWireMesh(Mesh mesh, int submeshIndex, Vector3 position, Quaternion rotation);
    void DrawWireMesh(Mesh mesh, int submeshIndex, Vector3 position);
    void DrawWireMesh(Mesh mesh, int submeshIndex);
	void DrawIcon(Vector3 center, string name, bool allowScaling);
	void DrawIcon(Vector3 center, string name);
    void DrawGUITexture(Rect screenRect, Texture texture);
    void DrawGUITexture(Rect screenRect, Texture texture, Material mat);
    /// <summary>
    /// Border widths go in left, right, top, bottom order, before the optional material.
    /// </summary>
    void DrawGUITexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat);
    void DrawGUITexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder);
    /// <summary>
    /// The order matters here: maxRange comes before minRange, then aspect.
    /// </summary>
    void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect);

    Color color {get; set; }
    Matrix4x4 matrix { get; set; }

}
