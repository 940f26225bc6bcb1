/*
 * Gets and sets the shader mode, and a custom shader override, for each built-in shader type.
 */
using UnityEngine.Rendering;
using UnityEngine;

public interface IGraphicsSettings {
    void SetShaderMode(BuiltinShaderType type, BuiltinShaderMode mode);
    BuiltinShaderMode GetShaderMode(BuiltinShaderType type);
    void SetCustomShader(BuiltinShaderType type, Shader shader);
    Shader GetCustomShader(BuiltinShaderType type);
}
