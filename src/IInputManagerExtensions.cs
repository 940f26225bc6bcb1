/*
 * Wraps the input manager's subscribe and unsubscribe calls as observables that attach a handler
 * on subscription and detach it on disposal.
 */
using UnityEngine;
using UniRx;

public static class IInputManagerExtensions
{
    public static IObservable<Unit> ObserveButton(this IInputManager @this, string buttonName)
    {
        return Observable.FromEvent(
            e => @this.Subscribe(buttonName, e),
            e => @this.Unsubscribe(buttonName, e));
    }

    /// <summary>
    /// The same, limited to one input type.
    /// </summary>
    public static IObservable<Unit> ObserveButton(this IInputManager @this, InputType inputType, string buttonName)
    {
        return Observable.FromEvent(
            e => @this.Subscribe(inputType, buttonName, e),
            e => @this.Unsubscribe(inputType, buttonName, e));
    }
}
