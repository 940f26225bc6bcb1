// Stand-in for Unity's UnityEngine.AsyncOperation (Unity is not on these machines): an operation done over frames.

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
    }
}
