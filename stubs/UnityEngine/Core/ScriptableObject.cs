// Stand-in for Unity's UnityEngine.ScriptableObject (Unity is not on these machines): data objects.

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
