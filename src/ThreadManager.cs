/*
 * Runs queued work on one dedicated worker thread and queued callbacks on the main update loop.
 * Background work goes into a synchronized queue, and the worker is woken through an
 * AutoResetEvent. Foreground work is drained on each Update, which first rethrows any exception
 * that ended the worker. Parameterized actions are skipped when their owner is no longer alive.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

public class ThreadManager : IThreadManager, IDisposable
{
    [Zenject.Inject]
    IUpdateManager UpdateManager;

    [Zenject.Inject]
    ITime Time;

    [Zenject.Inject]
    IDebug Debug;

    Thread _bgThread;
    Queue _bgActions;
    Queue _fgActions;

    /// <summary>
    /// Shared with the worker thread, hence volatile: the busy flag drives WaitForBG, and the
    /// stored exception is rethrown on the main thread.
    /// </summary>
    volatile bool _bgBusy = false;
    volatile Exception _bgException = null;

    int _lastBgWaitFrame = 0;

    /// <summary>
    /// Each Set releases one WaitOne. Several Sets before the worker waits collapse into one, which
    /// does no harm because the worker drains the whole queue per wake.
    /// </summary>
    EventWaitHandle _waitHandle = new AutoResetEvent(false);

    interface IBGAction
    {
        void Execute();
    }

    struct BGAction : IBGAction
    {
        Action action;

        public BGAction(Action action)
        {
            this.action = action;
        }

        public void Execute()
        {
            action();
        }
    }

    struct ActionWithParameter : IBGAction
    {
        WeakObject owner;
        Action<object, object> action;
        object param;

        public ActionWithParameter(WeakObject owner, Action<object, object> action, object param)
        {
            this.owner = owner;
            this.action = action;
            this.param = param;
        }

        public void Execute()
        {
            if (owner.IsAlive)
            {
                action(owner.Target, param);
            }
        }
    }


    public void ExecuteInBackground(WeakObject owner, Action<object, object> action, object param)
    {
        // Before queuing, this may block until the worker has emptied the queue; see WaitForBG.
        WaitForBG();
        _bgActions.Enqueue(new ActionWithParameter(owner, action, param));

        if (!_waitHandle.Set())
        {
            throw new Exception("_waitHandle.Set() failed");
        }
    }

    public void ExecuteInBackground(Action action)
    {
        WaitForBG();
        _bgActions.Enqueue(new BGAction(action));

        if (!_waitHandle.Set())
        {
            throw new Exception("_waitHandle.Set() failed");
        }
    }

    public void ExecuteInForeground(Action action)
    {
        _fgActions.Enqueue(new BGAction(action));
    }

    public void ExecuteInForeground(WeakObject owner, Action<object,object> action, object param)
    {
        _fgActions.Enqueue(new ActionWithParameter(owner, action, param));
    }

    public void Dispose()
    {
        UpdateManager.Unsubscribe(Update);
        // The worker is a background thread, so it also ends with the process if Interrupt is never
        // reached.
        _bgThread.Interrupt();
    }

    #region Internals

    [Zenject.Inject]
    void OnInject()
    {
        UpdateManager.Subscribe(Update);

        // Synchronized because the worker dequeues background actions while the main thread
        // enqueues them.
        _bgActions = Queue.Synchronized(new Queue());
        _fgActions = Queue.Synchronized(new Queue());

        _bgThread = new Thread(ExecuteInBackground);
        // A background thread does not keep the process alive.
        _bgThread.IsBackground = true;
        _bgThread.Start();
    }

    void ExecuteInBackground()
    {
        try
        {
            while (true)
            {
                _waitHandle.WaitOne();
                while (_bgActions.Count > 0)
                {
                    _bgBusy = true;

                    var action = (IBGAction)_bgActions.Dequeue();
                    action.Execute();
                }

                _bgBusy = false;
            }
        }
        catch (Exception ex)
        {
            // Any exception from an action, including the interrupt raised by Dispose, ends the
            // loop and the thread; EnsureBackgroundThreadIsAlive rethrows it later.
            _bgException = ex;
        }
    }

    void EnsureBackgroundThreadIsAlive()
    {
        if (_bgException != null)
        {
            throw _bgException;
        }
        if (_bgThread == null)
        {
            throw new NullReferenceException("_bgThread is null");
        }

        if (!_bgThread.IsAlive)
        {
            throw new Exception("ThreadManager background thread died.");
        }
    }

    void Update()
    {
        EnsureBackgroundThreadIsAlive();
        while (_fgActions.Count > 0)
        {
            var action = (IBGAction)_fgActions.Dequeue();
            action.Execute();
        }
    }

    void WaitForBG()
    {
        // The wait happens at most once per frame, so a second background call in the same frame
        // skips it. When the worker is busy, the loop spins until the queue is empty, checking
        // each pass so that a dead worker throws instead of hanging. The queue empties at the last
        // dequeue, which is before that action finishes.
        if (Time.frameCount > _lastBgWaitFrame)
        {
            if (_bgBusy)
            {
                while (_bgActions.Count > 0)
                {
                    EnsureBackgroundThreadIsAlive();
                }
            }
            _lastBgWaitFrame = Time.frameCount;
        }
    }

    #endregion
}
