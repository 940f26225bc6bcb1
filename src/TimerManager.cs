/*
 * Runs actions once game time reaches a scheduled point. Each schedule is recorded twice. A sorted
 * map from due time to actions lets Update find what is due, and a map from action to its due
 * times lets Cancel remove every pending schedule of that action. The extensions wrap scheduling
 * as single-value observables whose disposal cancels the schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public static class ITimerManagerExtensions
{
    public static IObservable<Unit> ObserveAt(this ITimerManager @this, float time)
    {
        // Take(1) ends the observable after the first call, and disposal runs Cancel with the same
        // handler, removing any remaining schedule.
        return Observable.FromEvent(e => @this.InvokeAt(time, e), @this.Cancel).Take(1);
    }

    public static IObservable<Unit> ObserveAfter(this ITimerManager @this, float delay)
    {
        return Observable.FromEvent(e => @this.InvokeAfterDelay(delay, e), @this.Cancel).Take(1);
    }

    public static IObservable<Unit> ObserveAfter(this ITimerManager @this, TimeSpan delay)
    {
        return ObserveAfter(@this, (float)delay.TotalSeconds);
    }
}

public class TimerManager : ITimerManager, Zenject.IInitializable, IDisposable
{
    [Zenject.Inject]
    IUpdateManager UpdateManager;

    [Zenject.Inject]
    ITime Time;

    readonly Dictionary<Action, List<float>> _delayedInvokeLookup = new Dictionary<Action, List<float>>();
    readonly SortedDictionary<float, List<Action>> _delayedInvokeList = new SortedDictionary<float, List<Action>>();

    #region Public methods

    public void Initialize()
    {
        UpdateManager.Subscribe(Update);
    }

    public void Dispose()
    {
        UpdateManager.Unsubscribe(Update);
    }

    public void Cancel(Action action)
    {
        RemoveFromDictionary(_delayedInvokeList, _delayedInvokeLookup, action);
    }

    public void InvokeAt(float time, Action action)
    {
        // A time already passed gives a negative delay, so the action runs on the next Update.
        InvokeAfterDelay(time - Time.time, action);
    }
    
    public void InvokeAfterDelay(float delay, Action action)
    {
        InvokeAfterDelayWithDictionary(_delayedInvokeList, _delayedInvokeLookup, delay, action);
    }
    #endregion

    #region Helper Functions

    void InvokeAfterDelayWithDictionary(SortedDictionary<float, List<Action>> invokeDictionary, Dictionary<Action, List<float>> lookup, float delay, Action action)
    {
        if (action == null)
        {
            throw new ArgumentNullException("action");
        }

        // Scheduling the same action twice for one time adds it twice to both maps, so it runs
        // twice.
        var time = Time.time + delay;

        List<Action> actions;
        if (!invokeDictionary.TryGetValue(time, out actions))
        {
            actions = new List<Action>();
            invokeDictionary[time] = actions;
        }
        actions.Add(action);

        List<float> times;
        if (!lookup.TryGetValue(action, out times))
        {
            times = new List<float>();
            lookup[action] = times;
        }
        times.Add(time);
    }

    void Update()
    {
        UpdateWithDictionary(_delayedInvokeList, _delayedInvokeLookup);
    }

    void UpdateWithDictionary(SortedDictionary<float, List<Action>> invokeDictionary, Dictionary<Action, List<float>> lookup)
    {
        var now = Time.time;

        IEnumerable<Action> actions = null;
        // Due keys are taken in ascending order. Example: with entries at 1.0 and 2.0 and now at
        // 2.5, both run, the 1.0 actions first, while an entry at 3.0 stays.
        while (invokeDictionary.Count > 0)
        {
            var first = invokeDictionary.First();
            if (first.Key > now)
                break;

            invokeDictionary.Remove(first.Key);

            // Actions are only collected here and run after the loop, so a callback that schedules
            // or cancels does not change the dictionaries while they are being walked.
            if (actions == null)
            {
                actions = Enumerable.Empty<Action>();
            }
            actions = actions.Concat(first.Value);

            foreach (var action in first.Value)
            {
                var times = lookup[action];
                // Removes one occurrence of this time per listed action, keeping the lookup
                // matched to the sorted map.
                times.Remove(first.Key);
                if (times.Count == 0)
                {
                    lookup.Remove(action);
                }
            }
        }

        if (actions != null)
        {
            foreach (var action in actions)
            {
                action();
            }
        }
    }

    void RemoveFromDictionary(SortedDictionary<float, List<Action>> invokeDictionary, Dictionary<Action, List<float>> lookup, Action action)
    {
        List<float> times;
        // An action with nothing pending is ignored.
        if (!lookup.TryGetValue(action, out times))
        {
            return;
        }

        foreach (var time in times)
        {
            var actions = invokeDictionary[time];
            actions.Remove(action);
            if (actions.Count == 0)
            {
                invokeDictionary.Remove(time);
            }
        }

        lookup.Remove(action);
    }
    #endregion
}
