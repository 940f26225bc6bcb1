// Stand-in for Unity's UnityEngine.ResourceRequest (Unity is not on these machines): Resources.LoadAsync's operation.

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
    }
}
