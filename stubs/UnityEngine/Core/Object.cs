// Stand-in for Unity's UnityEngine.Object (Unity is not on these machines): objects with Unity's null semantics.

namespace UnityEngine
{
    public class Object
    {
    }
}
