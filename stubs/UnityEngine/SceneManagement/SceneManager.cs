// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (Unity is not on these machines): loads the scenes the host registers.

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
