// Stand-in for Unity's UnityEngine.Behaviour (Unity is not on these machines): a component that can be enabled.

namespace UnityEngine
{
    public class Behaviour : Component
    {
    }
}
