// Stand-in for Unity's UnityEngine.Component (Unity is not on these machines): a part of a GameObject.

namespace UnityEngine
{
    public class Component : Object
    {
    }
}
