// Stand-in for Unity's UnityEngine.Rendering types that the game names (Unity is not on these machines):
// GraphicsSettings keeps the shader modes and custom shaders it is given; command buffers do nothing.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
        static readonly Dictionary<BuiltinShaderType, BuiltinShaderMode> s_Modes = new Dictionary<BuiltinShaderType, BuiltinShaderMode>();
        static readonly Dictionary<BuiltinShaderType, Shader> s_Shaders = new Dictionary<BuiltinShaderType, Shader>();

        public static void SetShaderMode(BuiltinShaderType type, BuiltinShaderMode mode) { s_Modes[type] = mode; }
        public static BuiltinShaderMode GetShaderMode(BuiltinShaderType type) { BuiltinShaderMode m; return s_Modes.TryGetValue(type, out m) ? m : BuiltinShaderMode.UseBuiltin; }
        public static void SetCustomShader(BuiltinShaderType type, Shader shader) { s_Shaders[type] = shader; }
        public static Shader GetCustomShader(BuiltinShaderType type) { Shader s; return s_Shaders.TryGetValue(type, out s) ? s : null; }
    }

    public enum BuiltinShaderType { }
    public enum BuiltinShaderMode { UseBuiltin = 1 }
    public enum ShadowCastingMode { }
    public enum AmbientMode { Skybox = 0 }
    public enum DefaultReflectionMode { Skybox = 0 }
    public enum GraphicsDeviceType { Null = 4 }

    public struct SphericalHarmonicsL2 { }

    public class CommandBuffer { }
}
