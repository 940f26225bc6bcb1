using System;
using UniRx;
using UnityEngine;

/// <summary>
/// Easing curves over a progress p from 0 to 1 (the standard public-domain formulas), plus two
/// loops: CircularLoop, a sine wave between 0 and 1 that repeats every 2π of p, and Pulse, which
/// rises from 0 to 1 and falls back to 0. Every other curve gives exactly 0 for p at or below 0 and
/// exactly 1 for p at or above 1.
/// </summary>
public static class Easing
{
    public enum Function
    {
        Linear,
        QuadraticEaseIn,
        QuadraticEaseOut,
        QuadraticEaseInOut,
        SineEaseIn,
        SineEaseOut,
        ExponentialEaseInOut,
        ElasticEaseOut,
        BackEaseIn,
        BackEaseOut,
        BounceEaseOut,
        CircularLoop,
        Pulse
    }

    public static float Interpolate(float p, Function function)
    {
        if (function == Function.CircularLoop)
        {
            return 0.5f + 0.5f * Mathf.Sin(p);
        }
        if (p <= 0)
        {
            return 0;
        }
        if (p >= 1)
        {
            return function == Function.Pulse ? 0 : 1;
        }

        switch (function)
        {
            case Function.QuadraticEaseIn:
                return p * p;
            case Function.QuadraticEaseOut:
                return -(p * (p - 2));
            case Function.QuadraticEaseInOut:
                return p < 0.5f ? 2 * p * p : -2 * p * p + 4 * p - 1;
            case Function.SineEaseIn:
                return Mathf.Sin((p - 1) * Mathf.PI / 2) + 1;
            case Function.SineEaseOut:
                return Mathf.Sin(p * Mathf.PI / 2);
            case Function.ExponentialEaseInOut:
                return p < 0.5f ? 0.5f * Mathf.Pow(2, 20 * p - 10) : 1 - 0.5f * Mathf.Pow(2, -20 * p + 10);
            case Function.ElasticEaseOut:
                return Mathf.Sin(-13 * Mathf.PI / 2 * (p + 1)) * Mathf.Pow(2, -10 * p) + 1;
            case Function.BackEaseIn:
                return p * p * p - p * Mathf.Sin(p * Mathf.PI);
            case Function.BackEaseOut:
                var f = 1 - p;
                return 1 - (f * f * f - f * Mathf.Sin(f * Mathf.PI));
            case Function.BounceEaseOut:
                if (p < 4 / 11f) return 121 * p * p / 16;
                if (p < 8 / 11f) return 363 / 40f * p * p - 99 / 10f * p + 17 / 5f;
                if (p < 9 / 10f) return 4356 / 361f * p * p - 35442 / 1805f * p + 16061 / 1805f;
                return 54 / 5f * p * p - 513 / 25f * p + 268 / 25f;
            case Function.Pulse:
                return Mathf.Sin(p * Mathf.PI);
            default:
                return p;
        }
    }

    /// <summary>
    /// The eased value between from and to; it is exactly from where the curve gives 0 and exactly
    /// to where it gives 1.
    /// </summary>
    public static float Interpolate(float from, float to, float t, Function function)
    {
        var eased = Interpolate(t, function);
        return from * (1 - eased) + to * eased;
    }

    /// <summary>
    /// One eased value per frame for time seconds, then the value at the end of the curve (exactly
    /// to for every curve but the loops), then completion.
    /// </summary>
    public static IObservable<float> ObservableEase(Function function, float time, float from = 0, float to = 1)
    {
        return Observable.EveryUpdate()
            .Scan(0f, (elapsed, _) => elapsed + Time.deltaTime)
            .TakeWhile(elapsed => elapsed < time)
            .Select(elapsed => Interpolate(from, to, elapsed / time, function))
            .Concat(Observable.Return(Interpolate(from, to, 1, function)));
    }

    /// <summary>
    /// The same, with from and to read when the ease is subscribed to.
    /// </summary>
    public static IObservable<float> ObservableEase(Function function, float time, Func<float> from, Func<float> to)
    {
        return Observable.Defer(() => ObservableEase(function, time, from(), to()));
    }
}
