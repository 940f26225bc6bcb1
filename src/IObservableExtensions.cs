using System;
using UniRx;

public static class IObservableExtensions
{
    /// <summary>
    /// Subscribes an action that takes no value. Extension methods of the global namespace are
    /// looked up before UniRx's, so a parameterless delegate binds here.
    /// </summary>
    public static IDisposable Subscribe<T>(this IObservable<T> source, Action onNext)
    {
        return source.Subscribe(_ => onNext());
    }
}
