// Stand-in for Unity's UnityEngine.YieldInstruction (Unity is not on these machines): base of what coroutines yield.

namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
