// Stand-in for Unity's UnityEngine.Coroutine (Unity is not on these machines): a running coroutine.

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
    }
}
