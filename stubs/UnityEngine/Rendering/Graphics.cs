// Stand-in for Unity's UnityEngine.Graphics, GL and Gizmos (Unity is not on these machines): nothing is drawn; the
// render target, GL matrix and flags and the gizmo color and matrix keep what is set.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Always the default buffer, whatever target is set, where Unity returns the active
        /// target's buffer.
        /// </summary>
        public static RenderBuffer activeColorBuffer { get { return default(RenderBuffer); } }
        public static RenderBuffer activeDepthBuffer { get { return default(RenderBuffer); } }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera = null, int submeshIndex = 0, MaterialPropertyBlock properties = null, bool castShadows = true, bool receiveShadows = true) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows = true, Transform probeAnchor = null) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null, int submeshIndex = 0, MaterialPropertyBlock properties = null, bool castShadows = true, bool receiveShadows = true) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows = true, Transform probeAnchor = null) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation, int materialIndex = -1) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex = -1) { }
        public static void DrawProcedural(MeshTopology topology, int vertexCount, int instanceCount = 1) { }
        public static void DrawProceduralIndirect(MeshTopology topology, ComputeBuffer bufferWithArgs, int argsOffset = 0) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null) { }
        public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat = null) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat = null) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat = null) { }
        public static void ExecuteCommandBuffer(CommandBuffer buffer) { }
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void Blit(Texture source, Material mat, int pass = -1) { }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
        public static void SetRandomWriteTarget(int index, RenderTexture uav) { }
        public static void SetRandomWriteTarget(int index, ComputeBuffer uav) { }
        public static void ClearRandomWriteTargets() { }
        public static void SetRenderTarget(RenderTexture rt, int mipLevel = 0, CubemapFace face = CubemapFace.Unknown) { RenderTexture.active = rt; }
        public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer, int mipLevel = 0, CubemapFace face = CubemapFace.Unknown) { }
        public static void SetRenderTarget(RenderBuffer[] colorBuffers, RenderBuffer depthBuffer) { }
        public static void SetRenderTarget(RenderTargetSetup setup) { }
    }

    public static class GL
    {
        /// <summary>
        /// Only its setter changes it: LoadIdentity, MultMatrix and the push and pop calls below
        /// leave it as it is, where in Unity they change or restore the modelview matrix.
        /// </summary>
        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
        public static bool wireframe { get; set; }
        public static bool sRGBWrite { get; set; }
        public static bool invertCulling { get; set; }

        public static void Vertex3(float x, float y, float z) { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
        public static void TexCoord(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }
        public static void TexCoord3(float x, float y, float z) { }
        public static void MultiTexCoord2(int unit, float x, float y) { }
        public static void MultiTexCoord3(int unit, float x, float y, float z) { }
        public static void MultiTexCoord(int unit, Vector3 v) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void LoadOrtho() { }
        public static void LoadPixelMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
        public static void Viewport(Rect pixelRect) { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void LoadIdentity() { }
        public static void MultMatrix(Matrix4x4 mat) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        /// <summary>
        /// Returns proj unchanged, where Unity adapts it to the graphics API, for instance its
        /// depth range and a flip when rendering into a texture.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
        public static void ClearWithSkybox(bool clearDepth, Camera camera) { }
        public static void InvalidateState() { }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
        public static void RenderTargetBarrier() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawRay(Ray r) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawMesh(Mesh mesh, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), Vector3 scale = default(Vector3)) { }
        public static void DrawMesh(Mesh mesh, int submeshIndex, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), Vector3 scale = default(Vector3)) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), Vector3 scale = default(Vector3)) { }
        public static void DrawWireMesh(Mesh mesh, int submeshIndex, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), Vector3 scale = default(Vector3)) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture, Material mat = null) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat = null) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }
}
