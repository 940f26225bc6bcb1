// Stand-in for Unity's UnityEngine.Coroutine (Unity is not on these machines): a running coroutine. Nested IEnumerators
// (and CustomYieldInstructions) run on its stack; the stand-in player loop resumes it according to what it yielded.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        readonly List<Coroutine> _waiters = new List<Coroutine>();
        object _wait;
        int _frame, _pass;
        float _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            _stack.Push(routine);
        }

        internal void Step()
        {
            while (!done)
            {
                var top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                var co = y as Coroutine;
                if (co != null)
                {
                    if (co.done) continue;
                    co._waiters.Add(this);
                    _wait = co;
                    return;
                }
                var nested = y as IEnumerator;
                if (nested != null) { _stack.Push(nested); continue; }
                _wait = y;
                _frame = Time.frameCount;
                _pass = StandIn.Player.pass;
                var seconds = y as WaitForSeconds;
                if (seconds != null) _until = Time.time + seconds.m_Seconds;
                return;
            }
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.coroutines.Remove(this);
            foreach (var w in _waiters) if (!w.done) w.Step();
            _waiters.Clear();
        }

        // phase: 0 after Update, 1 after a FixedUpdate step, 2 at the end of the frame
        internal bool Ready(int phase)
        {
            if (done || _wait is Coroutine || _pass == StandIn.Player.pass) return false;
            if (_wait is WaitForEndOfFrame) return phase == 2;
            if (_wait is WaitForFixedUpdate) return phase == 1;
            if (phase != 0 || _frame >= Time.frameCount) return false;
            if (_wait is WaitForSeconds) return Time.time >= _until;
            var op = _wait as AsyncOperation;
            return op == null || op.isDone;
        }
    }
}
