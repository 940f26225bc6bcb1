// Stand-in for Unity's UnityEngine.MonoBehaviour (Unity is not on these machines): script components run by the stand-in player loop.

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
    }
}
