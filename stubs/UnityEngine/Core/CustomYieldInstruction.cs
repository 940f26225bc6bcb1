// Stand-in for Unity's UnityEngine.CustomYieldInstruction (Unity is not on these machines): a yield the stand-in loop
// polls each frame, as a nested coroutine, until keepWaiting is false.
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
