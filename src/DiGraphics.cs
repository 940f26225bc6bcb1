using UnityEngine;
using Rect=UnityEngine.Rect;
using ShadowCastingMode=UnityEngine.Rendering.ShadowCastingMode;
using MeshTopology=UnityEngine.MeshTopology;
using Rendering=UnityEngine.Rendering;

/// <summary>
/// Wrapper for executing UnityEngine.Graphics functions.
/// \see UnityEngine.Graphics
/// </summary>
public class DiGraphics : IGraphics {
    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows) {
        // Every DrawMesh overload hands its arguments straight to UnityEngine.Graphics.DrawMesh;
        // the only difference between overloads is which optional engine parameters get passed on.
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer, camera, submeshIndex, properties, castShadows);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties) {
        // Leaving out castShadows makes the engine use its own default for shadow casting, not a
        // value chosen here.
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer, camera, submeshIndex, properties);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex) {
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer, camera, submeshIndex);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera) {
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer, camera);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) {
        // The shortest position and rotation form; camera, submesh, property block and shadow
        // settings are all left to engine defaults.
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) {
        // Overload taking castShadows as a bool; the ShadowCastingMode overloads below give finer
        // control over shadow casting.
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer, camera, submeshIndex, properties, castShadows, receiveShadows);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows) {
        // Same arguments as the bool form above, but castShadows is a ShadowCastingMode, so which
        // overload C# picks follows the argument's type.
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer, camera, submeshIndex, properties, castShadows, receiveShadows);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows) {
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer, camera, submeshIndex, properties, castShadows);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, Transform probeAnchor) {
        // The longest position and rotation form; probeAnchor is passed through as given.
        UnityEngine.Graphics.DrawMesh(mesh, position, rotation, material, layer, camera, submeshIndex, properties, castShadows, receiveShadows, probeAnchor);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows) {
        // The Matrix4x4 overloads take one transform in place of position and rotation, so scale
        // can be part of it too.
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer, camera, submeshIndex, properties, castShadows);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties) {
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer, camera, submeshIndex, properties);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex) {
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer, camera, submeshIndex);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera) {
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer, camera);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer) {
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows) {
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer, camera, submeshIndex, properties, castShadows, receiveShadows);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows) {
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer, camera, submeshIndex, properties, castShadows, receiveShadows);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows) {
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer, camera, submeshIndex, properties, castShadows);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMesh.
    /// \see UnityEngine.Graphics.DrawMesh
    /// </summary>
    public void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, UnityEngine.Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, Transform probeAnchor) {
        // Matrix form with every optional engine parameter passed on, probeAnchor included.
        UnityEngine.Graphics.DrawMesh(mesh, matrix, material, layer, camera, submeshIndex, properties, castShadows, receiveShadows, probeAnchor);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMeshNow.
    /// \see UnityEngine.Graphics.DrawMeshNow
    /// </summary>
    public void DrawMeshNow (Mesh mesh, Vector3 position, Quaternion rotation) {
        // DrawMeshNow, unlike DrawMesh, does not queue the mesh; it draws at once with whatever
        // material pass is active, so the caller must set one up first.
        UnityEngine.Graphics.DrawMeshNow(mesh, position, rotation);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMeshNow.
    /// \see UnityEngine.Graphics.DrawMeshNow
    /// </summary>
    public void DrawMeshNow (Mesh mesh, Vector3 position, Quaternion rotation, int materialIndex) {
        // materialIndex picks which submesh to draw; it is passed on without a range check.
        UnityEngine.Graphics.DrawMeshNow(mesh, position, rotation, materialIndex);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMeshNow.
    /// \see UnityEngine.Graphics.DrawMeshNow
    /// </summary>
    public void DrawMeshNow (Mesh mesh, Matrix4x4 matrix) {
        UnityEngine.Graphics.DrawMeshNow(mesh, matrix);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawMeshNow.
    /// \see UnityEngine.Graphics.DrawMeshNow
    /// </summary>
    public void DrawMeshNow (Mesh mesh, Matrix4x4 matrix, int materialIndex) {
        UnityEngine.Graphics.DrawMeshNow(mesh, matrix, materialIndex);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawProcedural.
    /// \see UnityEngine.Graphics.DrawProcedural
    /// </summary>
    public void DrawProcedural (MeshTopology topology, int vertexCount, int instanceCount) {
        // No mesh is bound here; vertexCount and instanceCount go to the engine as given, e.g. 6
        // vertices with Triangles topology and instanceCount 10 means 10 instances of two
        // triangles.
        UnityEngine.Graphics.DrawProcedural(topology, vertexCount, instanceCount);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawProcedural.
    /// \see UnityEngine.Graphics.DrawProcedural
    /// </summary>
    public void DrawProcedural (MeshTopology topology, int vertexCount) {
        UnityEngine.Graphics.DrawProcedural(topology, vertexCount);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawProceduralIndirect.
    /// \see UnityEngine.Graphics.DrawProceduralIndirect
    /// </summary>
    public void DrawProceduralIndirect (MeshTopology topology, ComputeBuffer bufferWithArgs, int argsOffset) {
        // The draw arguments are read from bufferWithArgs at argsOffset on the GPU side, so the
        // counts are not known on the CPU at this call.
        UnityEngine.Graphics.DrawProceduralIndirect(topology, bufferWithArgs, argsOffset);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawProceduralIndirect.
    /// \see UnityEngine.Graphics.DrawProceduralIndirect
    /// </summary>
    public void DrawProceduralIndirect (MeshTopology topology, ComputeBuffer bufferWithArgs) {
        // Same as the overload above without an offset, leaving the start of the argument data to
        // the engine's default.
        UnityEngine.Graphics.DrawProceduralIndirect(topology, bufferWithArgs);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawTexture.
    /// \see UnityEngine.Graphics.DrawTexture
    /// </summary>
    public void DrawTexture (Rect screenRect, Texture texture) {
        UnityEngine.Graphics.DrawTexture(screenRect, texture);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawTexture.
    /// \see UnityEngine.Graphics.DrawTexture
    /// </summary>
    public void DrawTexture (Rect screenRect, Texture texture, Material mat) {
        UnityEngine.Graphics.DrawTexture(screenRect, texture, mat);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawTexture.
    /// \see UnityEngine.Graphics.DrawTexture
    /// </summary>
    public void DrawTexture (Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder) {
        // Border sizes are whole pixels passed through as given; no range check is made here.
        UnityEngine.Graphics.DrawTexture(screenRect, texture, leftBorder, rightBorder, topBorder, bottomBorder);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawTexture.
    /// \see UnityEngine.Graphics.DrawTexture
    /// </summary>
    public void DrawTexture (Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) {
        UnityEngine.Graphics.DrawTexture(screenRect, texture, leftBorder, rightBorder, topBorder, bottomBorder, mat);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawTexture.
    /// \see UnityEngine.Graphics.DrawTexture
    /// </summary>
    public void DrawTexture (Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) {
        // sourceRect selects part of the texture to draw, while screenRect gives where it is drawn
        // on screen.
        UnityEngine.Graphics.DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawTexture.
    /// \see UnityEngine.Graphics.DrawTexture
    /// </summary>
    public void DrawTexture (Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) {
        UnityEngine.Graphics.DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder, mat);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawTexture.
    /// \see UnityEngine.Graphics.DrawTexture
    /// </summary>
    public void DrawTexture (Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color) {
        // color is passed on as given and is not checked or clamped here.
        UnityEngine.Graphics.DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder, color);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.DrawTexture.
    /// \see UnityEngine.Graphics.DrawTexture
    /// </summary>
    public void DrawTexture (Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat) {
        UnityEngine.Graphics.DrawTexture(screenRect, texture, sourceRect, leftBorder, rightBorder, topBorder, bottomBorder, color, mat);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.ExecuteCommandBuffer.
    /// \see UnityEngine.Graphics.ExecuteCommandBuffer
    /// </summary>
    public void ExecuteCommandBuffer (UnityEngine.Rendering.CommandBuffer buffer) {
        // Runs the command buffer through the engine at the moment of this call; the buffer
        // remains owned by the caller.
        UnityEngine.Graphics.ExecuteCommandBuffer(buffer);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.Blit.
    /// \see UnityEngine.Graphics.Blit
    /// </summary>
    public void Blit (Texture source, RenderTexture dest) {
        // Blit passes dest straight through, so what a null dest means is up to the engine.
        UnityEngine.Graphics.Blit(source, dest);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.Blit.
    /// \see UnityEngine.Graphics.Blit
    /// </summary>
    public void Blit (Texture source, RenderTexture dest, Material mat) {
        UnityEngine.Graphics.Blit(source, dest, mat);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.Blit.
    /// \see UnityEngine.Graphics.Blit
    /// </summary>
    public void Blit (Texture source, RenderTexture dest, Material mat, int pass) {
        UnityEngine.Graphics.Blit(source, dest, mat, pass);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.Blit.
    /// \see UnityEngine.Graphics.Blit
    /// </summary>
    public void Blit (Texture source, Material mat) {
        // Overloads without dest leave the choice of target to the engine.
        UnityEngine.Graphics.Blit(source, mat);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.Blit.
    /// \see UnityEngine.Graphics.Blit
    /// </summary>
    public void Blit (Texture source, Material mat, int pass) {
        // pass selects which shader pass of mat to use and is passed on unchecked.
        UnityEngine.Graphics.Blit(source, mat, pass);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.BlitMultiTap.
    /// \see UnityEngine.Graphics.BlitMultiTap
    /// </summary>
    public void BlitMultiTap (Texture source, RenderTexture dest, Material mat, Vector2[] offsets) {
        // The offsets array is passed by reference to the engine and is not copied or checked
        // here.
        UnityEngine.Graphics.BlitMultiTap(source, dest, mat, offsets);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRandomWriteTarget.
    /// \see UnityEngine.Graphics.SetRandomWriteTarget
    /// </summary>
    public void SetRandomWriteTarget (int index, RenderTexture uav) {
        // index picks the random-write slot and is not range-checked here; slots stay bound until
        // ClearRandomWriteTargets is called.
        UnityEngine.Graphics.SetRandomWriteTarget(index, uav);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRandomWriteTarget.
    /// \see UnityEngine.Graphics.SetRandomWriteTarget
    /// </summary>
    public void SetRandomWriteTarget (int index, ComputeBuffer uav) {
        // Same as the RenderTexture overload above, but binds a ComputeBuffer to the slot.
        UnityEngine.Graphics.SetRandomWriteTarget(index, uav);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.ClearRandomWriteTargets.
    /// \see UnityEngine.Graphics.ClearRandomWriteTargets
    /// </summary>
    public void ClearRandomWriteTargets () {
        // Unbinds every slot set through SetRandomWriteTarget; without it the bindings would stay
        // in place for later draws.
        UnityEngine.Graphics.ClearRandomWriteTargets();
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRenderTarget.
    /// \see UnityEngine.Graphics.SetRenderTarget
    /// </summary>
    public void SetRenderTarget (RenderTexture rt) {
        // Changes the engine's global active render target, so every later draw goes there until
        // the target is set again.
        UnityEngine.Graphics.SetRenderTarget(rt);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRenderTarget.
    /// \see UnityEngine.Graphics.SetRenderTarget
    /// </summary>
    public void SetRenderTarget (RenderTexture rt, int mipLevel) {
        UnityEngine.Graphics.SetRenderTarget(rt, mipLevel);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRenderTarget.
    /// \see UnityEngine.Graphics.SetRenderTarget
    /// </summary>
    public void SetRenderTarget (RenderTexture rt, int mipLevel, CubemapFace face) {
        // face matters only for cubemap render textures; mipLevel and face are passed through
        // unchecked.
        UnityEngine.Graphics.SetRenderTarget(rt, mipLevel, face);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRenderTarget.
    /// \see UnityEngine.Graphics.SetRenderTarget
    /// </summary>
    public void SetRenderTarget (RenderBuffer colorBuffer, RenderBuffer depthBuffer) {
        UnityEngine.Graphics.SetRenderTarget(colorBuffer, depthBuffer);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRenderTarget.
    /// \see UnityEngine.Graphics.SetRenderTarget
    /// </summary>
    public void SetRenderTarget (RenderBuffer colorBuffer, RenderBuffer depthBuffer, int mipLevel) {
        UnityEngine.Graphics.SetRenderTarget(colorBuffer, depthBuffer, mipLevel);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRenderTarget.
    /// \see UnityEngine.Graphics.SetRenderTarget
    /// </summary>
    public void SetRenderTarget (RenderBuffer colorBuffer, RenderBuffer depthBuffer, int mipLevel, CubemapFace face) {
        UnityEngine.Graphics.SetRenderTarget(colorBuffer, depthBuffer, mipLevel, face);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRenderTarget.
    /// \see UnityEngine.Graphics.SetRenderTarget
    /// </summary>
    public void SetRenderTarget (RenderBuffer[] colorBuffers, RenderBuffer depthBuffer) {
        // Binds several color buffers at once with one shared depth buffer; the array is passed to
        // the engine as it stands.
        UnityEngine.Graphics.SetRenderTarget(colorBuffers, depthBuffer);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.SetRenderTarget.
    /// \see UnityEngine.Graphics.SetRenderTarget
    /// </summary>
    public void SetRenderTarget (RenderTargetSetup setup) {
        UnityEngine.Graphics.SetRenderTarget(setup);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.activeColorBuffer.
    /// \see UnityEngine.Graphics.activeColorBuffer
    /// </summary>
    public RenderBuffer activeColorBuffer {
        // Read-only here; the active buffers can be changed only through the SetRenderTarget
        // overloads above.
        get { return UnityEngine.Graphics.activeColorBuffer; }
    }

    /// <summary>
    /// Wrapper for UnityEngine.Graphics.activeDepthBuffer.
    /// \see UnityEngine.Graphics.activeDepthBuffer
    /// </summary>
    public RenderBuffer activeDepthBuffer {
        get { return UnityEngine.Graphics.activeDepthBuffer; }
    }
}
