// Stand-in for Unity's UnityEngine.SceneManagement.Scene (Unity is not on these machines): a scene registered by the host.

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }
}
