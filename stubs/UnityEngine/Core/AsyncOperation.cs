// Stand-in for Unity's UnityEngine.AsyncOperation (Unity is not on these machines): done by the stand-in player loop on
// the frame after it was made (a scene load waits at progress 0.9 while allowSceneActivation is false).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly Action _finish;
        readonly int _frame;

        public AsyncOperation() { }

        internal AsyncOperation(Action finish)
        {
            _finish = finish;
            _frame = Time.frameCount;
            StandIn.Player.operations.Add(this);
        }

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        // An operation that waits on something else (a web request) says so here.
        internal virtual bool Waiting { get { return false; } }

        internal bool Tick()
        {
            if (_frame >= Time.frameCount || Waiting) return false;
            progress = 0.9f;
            if (!allowSceneActivation) return false;
            if (_finish != null) _finish();
            progress = 1f;
            isDone = true;
            return true;
        }
    }
}
