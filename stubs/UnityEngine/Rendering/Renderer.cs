// Stand-in for Unity's UnityEngine.Renderer and its kinds (Unity is not on these machines): renderers keep what is
// set. A renderer with no material assigned has one blank material, as missing art is a blank placeholder; reading
// material or materials gives this renderer its own copies of the shared ones, as in Unity. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = { new Material() };
        bool m_OwnMaterials;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_OwnMaterials = false; }
        }

        public Material[] materials
        {
            get
            {
                if (!m_OwnMaterials)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
                    m_OwnMaterials = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public void UpdateGIMaterials() { }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public sealed class SpriteRenderer : Renderer { }
}
