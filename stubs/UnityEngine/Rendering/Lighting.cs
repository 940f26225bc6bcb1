// Stand-in for Unity's UnityEngine.Light, LODGroup, ReflectionProbe, Terrain, TerrainData, CullingGroup, SortingLayer,
// StaticBatchingUtility, GeometryUtility and ProceduralMaterial (Unity is not on these machines): components and
// settings keep what is set; the only sorting layer is "Default"; nothing is lit, batched or rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        /// <summary>
        /// Always an empty array in this stub, whatever the type and layer; Unity returns the
        /// scene's lights of that type that reach the layer.
        /// </summary>
        public static Light[] GetLights(LightType type, int layer) { return new Light[0]; }
    }

    public enum LightType { }

    public sealed class LODGroup : Component
    {
        public static float crossFadeAnimationDuration { get; set; } = 0.5f;
    }

    public sealed class ReflectionProbe : Behaviour
    {
        public static bool BlendCubemap(Texture src, Texture dst, float blend, RenderTexture target) { return false; }
    }

    public sealed class Terrain : Behaviour
    {
        public static Terrain activeTerrain { get { return activeTerrains.FirstOrDefault(); } }
        public static Terrain[] activeTerrains { get { return FindObjectsOfType<Terrain>().Where(t => t.isActiveAndEnabled).ToArray(); } }

        /// <summary>
        /// The terrain data argument is ignored, so the new Terrain has no data, and no
        /// TerrainCollider is added; Unity assigns the data and adds a collider.
        /// </summary>
        public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
        {
            var go = new GameObject("Terrain");
            go.AddComponent<Terrain>();
            return go;
        }

        public void UpdateGIMaterials() { }
        public void UpdateGIMaterials(int x, int y, int width, int height) { }
    }

    public sealed class TerrainData : Object { }

    public sealed class CullingGroup
    {
        public static void EraseSwapBack<T>(int index, T[] myArray, ref int size)
        {
            size--;
            myArray[index] = myArray[size];
        }
    }

    public struct SortingLayer
    {
        public static SortingLayer[] layers { get { return new[] { new SortingLayer() }; } }
        public static int GetLayerValueFromID(int id) { return 0; }
        public static int GetLayerValueFromName(string name) { return 0; }
        public static int NameToID(string name) { return name == "Default" ? 0 : -1; }
        public static string IDToName(int id) { return id == 0 ? "Default" : "<unknown layer>"; }
        public static bool IsValid(int id) { return id == 0; }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera) { return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix); }

        public static Plane[] CalculateFrustumPlanes(Matrix4x4 m)
        {
            // the clip matrix's last row plus and minus each other row: left, right, bottom, top, near, far
            var w = new Vector4(m.m30, m.m31, m.m32, m.m33);
            var rows = new[] { new Vector4(m.m00, m.m01, m.m02, m.m03), new Vector4(m.m10, m.m11, m.m12, m.m13), new Vector4(m.m20, m.m21, m.m22, m.m23) };
            var planes = new Plane[6];
            for (int i = 0; i < 6; i++)
            {
                var p = i % 2 == 0 ? w + rows[i / 2] : w - rows[i / 2];
                var n = new Vector3(p.x, p.y, p.z);
                planes[i] = new Plane(n / n.magnitude, p.w / n.magnitude);
            }
            return planes;
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            var e = bounds.size * 0.5f;
            foreach (var p in planes)
            {
                var n = p.normal;
                float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (Vector3.Dot(n, bounds.center) + p.distance < -r) return false;
            }
            return true;
        }
    }

    public sealed class ProceduralMaterial : Material
    {
        /// <summary>
        /// Fixed at false in this stub; Unity reports whether the platform supports procedural
        /// materials.
        /// </summary>
        public static bool isSupported { get { return false; } }
        public static ProceduralProcessorUsage substanceProcessorUsage { get; set; } = ProceduralProcessorUsage.One;
        public static void StopRebuilds() { }
    }

    public enum ProceduralProcessorUsage { One = 1 }
}
