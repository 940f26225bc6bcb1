/*
 * Declares the engine's static Graphics calls as instance members, so drawing can go through an
 * instance. Most calls come as overload families that add one trailing parameter at a time, so a
 * caller passes only what differs from the engine's defaults.
 */
using UnityEngine;
using Rect=UnityEngine.Rect;
using ShadowCastingMode=UnityEngine.Rendering.ShadowCastingMode;
using MeshTopology=UnityEngine.MeshTopology;

/// <summary>
/// Mirrors UnityEngine.Graphics: mesh, texture and procedural drawing, blits and render targets.
/// </summary>
public interface IGraphics {
    /// <summary>
    /// In the engine, DrawMesh does not draw at once: it submits the mesh to be rendered this frame
    /// on the given layer, by the given camera or, when that camera is null, by every camera.
    /// </summary>
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows);
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties);
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex);
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera);
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer);
    /// <summary>
    /// Shadow casting comes either as a bool, on or off, or as a ShadowCastingMode, which also
    /// allows modes such as shadows only; receiveShadows is set apart from both.
    /// </summary>
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows);
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows);
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows);
    /// <summary>
    /// probeAnchor names the transform whose position is used to sample light probes and choose the
    /// reflection probe, in place of the mesh's own position.
    /// </summary>
    void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, Transform probeAnchor);
    /// <summary>
    /// The matrix forms match the position-and-rotation forms one for one, and the matrix can also
    /// carry scale.
    /// </summary>
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows);
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties);
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex);
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera);
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer);
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows);
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows);
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows);
    void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, Transform probeAnchor);
    /// <summary>
    /// DrawMeshNow draws immediately with the material pass currently set, so a pass must be set
    /// before the call; materialIndex selects one submesh.
    /// </summary>
    void DrawMeshNow (Mesh mesh, Vector3 position, Quaternion rotation);
    void DrawMeshNow (Mesh mesh, Vector3 position, Quaternion rotation, int materialIndex);
    void DrawMeshNow (Mesh mesh, Matrix4x4 matrix);
    void DrawMeshNow (Mesh mesh, Matrix4x4 matrix, int materialIndex);
    /// <summary>
    /// Procedural draws use no mesh: the current shader builds vertexCount vertices for each of
    /// instanceCount instances from their ids.
    /// </summary>
    void DrawProcedural (MeshTopology topology, int vertexCount, int instanceCount);
    void DrawProcedural (MeshTopology topology, int vertexCount);
    /// <summary>
    /// The indirect forms read their counts from bufferWithArgs, starting argsOffset bytes in, so
    /// the GPU can produce them.
    /// </summary>
    void DrawProceduralIndirect (MeshTopology topology, ComputeBuffer bufferWithArgs, int argsOffset);
    void DrawProceduralIndirect (MeshTopology topology, ComputeBuffer bufferWithArgs);
    /// <summary>
    /// Rectangles are in screen pixels; each border keeps that many pixels at its edge from
    /// stretching, and sourceRect picks part of the texture in 0..1 coordinates.
    /// </summary>
    void DrawTexture (Rect screenRect, Texture texture);
    void DrawTexture (Rect screenRect, Texture texture, Material mat);
    void DrawTexture (Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder);
    void DrawTexture (Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat);
    void DrawTexture (Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder);
    void DrawTexture (Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat);
    void DrawTexture (Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color);
    void DrawTexture (Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat);
    /// <summary>
    /// Runs the buffer's recorded commands at the time of the call, not at a camera event.
    /// </summary>
    void ExecuteCommandBuffer (UnityEngine.Rendering.CommandBuffer buffer);
    /// <summary>
    /// Blit renders source through mat, or makes a plain copy when no material is given; pass picks
    /// one of mat's passes.
    /// </summary>
    void Blit (Texture source, RenderTexture dest);
    void Blit (Texture source, RenderTexture dest, Material mat);
    void Blit (Texture source, RenderTexture dest, Material mat, int pass);
    void Blit (Texture source, Material mat);
    void Blit (Texture source, Material mat, int pass);
    void BlitMultiTap (Texture source, RenderTexture dest, Material mat, Vector2[] offsets);
    /// <summary>
    /// A random-write target stays bound at its index until ClearRandomWriteTargets, so each set
    /// needs a later clear.
    /// </summary>
    void SetRandomWriteTarget (int index, RenderTexture uav);
    void SetRandomWriteTarget (int index, ComputeBuffer uav);
    void ClearRandomWriteTargets ();
    /// <summary>
    /// Later draws go to the target set here: a render texture at a mip level and cube face, a
    /// color and depth buffer pair, several color buffers at once, or a full setup.
    /// </summary>
    void SetRenderTarget (RenderTexture rt);
    void SetRenderTarget (RenderTexture rt, int mipLevel);
    void SetRenderTarget (RenderTexture rt, int mipLevel, CubemapFace face);
    void SetRenderTarget (RenderBuffer colorBuffer, RenderBuffer depthBuffer);
    void SetRenderTarget (RenderBuffer colorBuffer, RenderBuffer depthBuffer, int mipLevel);
    void SetRenderTarget (RenderBuffer colorBuffer, RenderBuffer depthBuffer, int mipLevel, CubemapFace face);
    void SetRenderTarget (RenderBuffer[] colorBuffers, RenderBuffer depthBuffer);
    void SetRenderTarget (RenderTargetSetup setup);
    /// <summary>
    /// Reading both lets a caller put the previous target back after drawing elsewhere.
    /// </summary>
    RenderBuffer activeColorBuffer { get; }
    RenderBuffer activeDepthBuffer { get; }
}
