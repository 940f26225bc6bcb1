// Stand-in for Unity's UnityEngine.GameObject (Unity is not on these machines): holds components, active state and a Transform.

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
    }
}
