// Stand-in for Unity's UnityEngine.Renderer and its kinds (Unity is not on these machines): renderers keep what is
// set; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public void UpdateGIMaterials() { }
    }

    public class MeshRenderer : Renderer { }
}
