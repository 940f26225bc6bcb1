using UnityEngine;
using Rect=UnityEngine.Rect;
using ShadowCastingMode=UnityEngine.Rendering.ShadowCastingMode;
using MeshTopology=UnityEngine.MeshTopology;
using Rendering=UnityEngine.Rendering;

/// <summary>
/// Wrapper for executing UnityEngine.Rendering.GraphicsSettings functions.
/// \see UnityEngine.Rendering.GraphicsSettings
/// </summary>
public class DiGraphicsSettings : IGraphicsSettings {
    /// <summary>
    /// Wrapper for UnityEngine.Rendering.GraphicsSettings.SetShaderMode.
    /// \see UnityEngine.Rendering.GraphicsSettings.SetShaderMode
    /// </summary>
    public void SetShaderMode (Rendering.BuiltinShaderType type, Rendering.BuiltinShaderMode mode) {
        // Changes the mode for this built-in shader type for the whole project; later calls to
        // GetShaderMode return the new mode.
        UnityEngine.Rendering.GraphicsSettings.SetShaderMode(type, mode);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Rendering.GraphicsSettings.GetShaderMode.
    /// \see UnityEngine.Rendering.GraphicsSettings.GetShaderMode
    /// </summary>
    public Rendering.BuiltinShaderMode GetShaderMode (Rendering.BuiltinShaderType type) {
        return UnityEngine.Rendering.GraphicsSettings.GetShaderMode(type);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Rendering.GraphicsSettings.SetCustomShader.
    /// \see UnityEngine.Rendering.GraphicsSettings.SetCustomShader
    /// </summary>
    public void SetCustomShader (Rendering.BuiltinShaderType type, Shader shader) {
        // The shader is handed to the engine without any check, and it replaces the built-in
        // shader for that type across the project.
        UnityEngine.Rendering.GraphicsSettings.SetCustomShader(type, shader);
    }

    /// <summary>
    /// Wrapper for UnityEngine.Rendering.GraphicsSettings.GetCustomShader.
    /// \see UnityEngine.Rendering.GraphicsSettings.GetCustomShader
    /// </summary>
    public Shader GetCustomShader (Rendering.BuiltinShaderType type) {
        return UnityEngine.Rendering.GraphicsSettings.GetCustomShader(type);
    }
}
