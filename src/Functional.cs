using System;

public static class Functional {
    /// <summary>
    /// Calls func at once and returns its result; a null func throws.
    /// </summary>
    public static TResult Evaluate<TResult>(Func<TResult> func) {
        return func();
    }

    public static TResult Evaluate<TResult, T1>(Func<T1, TResult> func, T1 t1) {
        return func(t1);
    }

    public static TResult Evaluate<TResult, T1, T2>(
        Func<T1, T2, TResult> func, T1 t1, T2 t2) {
        return func(t1, t2);
    }

    public static
        TResult Evaluate<TResult, T1, T2, T3>(
            Func<T1, T2, T3, TResult> func,
            T1 t1,
            T2 t2,
            T3 t3
        ) {
        return func(t1, t2, t3);
    }

    public static
        TResult Evaluate<TResult, T1, T2, T3, T4>(
            Func<T1, T2, T3, T4, TResult> func,
            T1 t1,
            T2 t2,
            T3 t3,
            T4 t4
        ) {
        return func(t1, t2, t3, t4);
    }

    /// <summary>
    /// Converts a method on a weakly referenced object to one that can be passed as an Action
    /// </summary>
    /// <param name="this">The object to store a weak reference to</param>
    /// <param name="action">The method to wrap, e.g. "SomeMethod". This can be made object agnostic, so can also pass "SomeOtherObjectsMethod"</param>
    /// <returns>An Action that executes the specified method on the weakly referenced object, if it still exists</returns>
    public static Action WeakLambda<T>(this T @this, Action<T> action) where T : class {
        // The returned delegate captures weakSelf and action, not @this itself. When the object is
        // gone, calling it does nothing.
        var weakSelf = new WeakObject(@this);
        return () => {
            if (weakSelf.IsAlive) {
                action(weakSelf.GetTarget<T>());
            }
        };
    }

    /// <summary>
    /// Converts a method on a weakly referenced object to one that can be passed as an Action with 1 parameter
    /// </summary>
    /// <param name="this">The object to store a weak reference to</param>
    /// <param name="action">The method to wrap, e.g. "SomeMethod". This can be made object agnostic, so can also use "SomeOtherObjectsMethod"</param>
    /// <returns>An Action that executes the specified method on the weakly referenced object, if it still exists</returns>
    public static Action<T1> WeakLambda<T, T1>(T @this,
        Action<T, T1> action) where T : class {
        var weakSelf = new WeakObject(@this);
        return t1 => {
            if (weakSelf.IsAlive) {
                action(weakSelf.GetTarget<T>(), t1);
            }
        };
    }

    /// <summary>
    /// Returns its argument unchanged; this gives a lambda a delegate type so it can be stored with
    /// var.
    /// </summary>
    public static Action Lambda(this Action action) {
        return action;
    }

    public static Action<T1> Lambda<T1>(this Action<T1> action) {
        return action;
    }

    public static Action<T1, T2> Lambda<T1, T2>(this Action<T1, T2> action) {
        return action;
    }

    public static Action<T1, T2, T3> Lambda<T1, T2, T3>(
        this Action<T1, T2, T3> action) {
        return action;
    }

    public static Action<T1, T2, T3, T4> Lambda<T1, T2, T3, T4>(
        this Action<T1, T2, T3, T4> action) {
        return action;
    }

    public static Action<T1, T2, T3, T4, T5> Lambda<T1, T2, T3, T4, T5>(
        this Action<T1, T2, T3, T4, T5> action) {
        return action;
    }

    public static Action<T1, T2, T3, T4, T5, T6> Lambda<T1, T2, T3, T4, T5, T6>(
        this Action<T1, T2, T3, T4, T5, T6> action) {
        return action;
    }

    /// <summary>
    /// The same for Func, where the result type comes from the lambda body.
    /// </summary>
    public static Func<TResult> Lambda<TResult>(Func<TResult> func) {
        return func;
    }

    public static Func<T, TResult> Lambda<T, TResult>(Func<T, TResult> func) {
        return func;
    }

    public static Func<T1, T2, TResult> Lambda<T1, T2, TResult>(
        Func<T1, T2, TResult> func) {
        return func;
    }

    public static Func<T1, T2, T3, TResult> Lambda<T1, T2, T3, TResult>(
        Func<T1, T2, T3, TResult> func) {
        return func;
    }

    public static
        Func<T1, T2, T3, T4, TResult> Lambda<T1, T2, T3, T4, TResult>(
        Func<T1, T2, T3, T4, TResult> func) {
        return func;
    }

    public static void SafeEvaluate(this Action action) {

        // A null action is ignored; otherwise it is invoked with the given arguments.
        if (action != null) {
            action();
        }
    }

    public static void SafeEvaluate<T1>(this Action<T1> action, T1 p1) {

        if (action != null) {
            action(p1);
        }
    }

    public static void SafeEvaluate<T1, T2>(this Action<T1, T2> action, T1 p1, T2 p2) {

        if (action != null) {
            action(p1, p2);
        }
    }

    public static
        void SafeEvaluate<T1, T2, T3>(this Action<T1, T2, T3> action, T1 p1, T2 p2,
            T3 p3) {

        if (action != null) {
            action(p1, p2, p3);
        }
    }
}
