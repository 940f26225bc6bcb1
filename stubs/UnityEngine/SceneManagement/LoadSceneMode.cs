// Stand-in for Unity's UnityEngine.SceneManagement.LoadSceneMode (Unity is not on these machines): single or additive loading.

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
