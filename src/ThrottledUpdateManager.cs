/*
 * Spreads callbacks over frames at a fixed call rate per subscriber. One core per distinct fps
 * value has a budget of subscriber count times fps calls per second and hands the calls out
 * round-robin. The manager drives every core from the main update loop. Each core defers
 * subscription changes and applies them before and after its own calls.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public static class IThrottledUpdateManagerExtensions
{
    public static IObservable<Unit> UpdateAsObservable(this IThrottledUpdateManager @this, float fps)
    {
        return Observable.FromEvent(e => @this.Subscribe(fps, e), e => @this.Unsubscribe(fps, e));
    }
}

public class ThrottledUpdateManager : IThrottledUpdateManager, IDisposable
{
    // Throttled Update Manager Core //

    public class ThrottledUpdateManagerCore
    {
        float _fps;
        float _accumulatedUpdates;

        /// <summary>
        /// The front node is the next to run; it is moved to the back as it is invoked.
        /// </summary>
        readonly LinkedList<Action> _subscriptions = new LinkedList<Action>();
        readonly List<Action> _pendingChanges = new List<Action>();

        public ThrottledUpdateManagerCore(float fps)
        {
            _fps = fps;
        }

        public void Subscribe(Action action)
        {
            // Changes are queued, not applied, so a callback can subscribe or unsubscribe while
            // the core is rotating the list.
            _pendingChanges.Add(delegate
            {
                _subscriptions.AddFirst(action);
            });
        }

        public void Unsubscribe(Action action)
        {
            _pendingChanges.Add(delegate
            {
                _subscriptions.Remove(action);
            });
        }

        public void Update()
        {
            UpdateSubscribers();

            int subscriptionCount = _subscriptions.Count;
            if (subscriptionCount > 0 )
            {
                // Example: fps 10 with 3 subscribers over a 0.05 s frame adds 1.5, so one call
                // runs and 0.5 carries over to the next frame.
                float fpsMul = subscriptionCount * _fps;
                _accumulatedUpdates += Time.deltaTime * fpsMul;

                int updatesPerFrame = (int)_accumulatedUpdates;
                _accumulatedUpdates -= updatesPerFrame;
                for (int i = 0; i < updatesPerFrame; ++i)
                {
                    var node = _subscriptions.First;
                    _subscriptions.RemoveFirst();
                    _subscriptions.AddLast(node);

                    node.Value();
                }
            }
            // Applies changes made by the callbacks just run, so they take effect before the next
            // frame.
            UpdateSubscribers();
        }

        void UpdateSubscribers()
        {
            if (_pendingChanges.Count > 0)
            {
                foreach (var action in _pendingChanges)
                {
                    action();
                }
                _pendingChanges.Clear();
            }
        }
    }

    // Throttled Update Manager //

    [Zenject.Inject]
    IUpdateManager UpdateManager;

    /// <summary>
    /// Keyed by the exact float, so 30 and 30.0001 get separate cores; cores are never removed.
    /// </summary>
    readonly Dictionary<float, ThrottledUpdateManagerCore> _coreByFps = new Dictionary<float, ThrottledUpdateManagerCore>();

    public void Subscribe(float fps, Action action)
    {        
        ThrottledUpdateManagerCore core;
        if (!_coreByFps.TryGetValue(fps, out core))
        {
            core = new ThrottledUpdateManagerCore(fps);
            _coreByFps[fps] = core;
        }

        core.Subscribe(action);
    }

    public void Unsubscribe(float fps, Action action)
    {
        var core = _coreByFps.TryGetValue(fps, null);
        if (core != null)
        {
            core.Unsubscribe(action);
        }
    }

    #region Internals

    [Zenject.Inject]
    void OnInject()
    {
        UpdateManager.Subscribe(Update);
    }

    void Update()
    {
        if (_coreByFps.Count > 0)
        {
            // Iterates a copy because a callback may subscribe at a new rate, which adds a core
            // during the loop.
            foreach (var kvp in new List<KeyValuePair<float, ThrottledUpdateManagerCore>>(_coreByFps))
            {
                kvp.Value.Update();
            }
        }
    }

    public void Dispose()
    {
        if (UpdateManager != null)
        {
            UpdateManager.Unsubscribe(Update);
        }
    }

    #endregion
}
