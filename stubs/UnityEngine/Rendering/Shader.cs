// Stand-in for Unity's UnityEngine.Shader and MaterialPropertyBlock (Unity is not on these machines): every shader
// the game asks for is found (as a placeholder with that name); global keywords and property ids are kept, other
// global values go nowhere since nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly HashSet<string> s_Keywords = new HashSet<string>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return s_Keywords.Contains(keyword); }
        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
        public static void SetGlobalColor(string propertyName, Color color) { }
        public static void SetGlobalColor(int nameID, Color color) { }
        public static void SetGlobalVector(string propertyName, Vector4 vec) { }
        public static void SetGlobalVector(int nameID, Vector4 vec) { }
        public static void SetGlobalFloat(string propertyName, float value) { }
        public static void SetGlobalFloat(int nameID, float value) { }
        public static void SetGlobalInt(string propertyName, int value) { }
        public static void SetGlobalInt(int nameID, int value) { }
        public static void SetGlobalTexture(string propertyName, Texture tex) { }
        public static void SetGlobalTexture(int nameID, Texture tex) { }
        public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { }
        public static void SetGlobalMatrix(int nameID, Matrix4x4 mat) { }
        public static void SetGlobalBuffer(string propertyName, ComputeBuffer buffer) { }
        public static void WarmupAllShaders() { }
    }

    public sealed class MaterialPropertyBlock { }
}
