// Stand-in for Unity's UnityEngine.ResourceRequest (Unity is not on these machines): Resources.LoadAsync's operation.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        readonly Object _asset;

        internal ResourceRequest(Object asset) : base(null) { _asset = asset; }

        public Object asset { get { return _asset; } }
    }
}
