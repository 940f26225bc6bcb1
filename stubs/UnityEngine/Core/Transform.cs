// Stand-in for Unity's UnityEngine.Transform (Unity is not on these machines): the hierarchy and local/world placement.

using System.Collections;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public IEnumerator GetEnumerator() { return null; }
    }
}
