using System;

/// <summary>
/// Holds an object without keeping it alive. IsAlive is false once the object is collected or,
/// for a Unity object, destroyed.
/// </summary>
public class WeakObject
{
    private readonly WeakReference _reference;

    public WeakObject(object target)
    {
        _reference = new WeakReference(target);
    }

    public object Target
    {
        get { return _reference.Target; }
    }

    public bool IsAlive
    {
        get { return _reference.Target.IsAlive(); }
    }

    public T GetTarget<T>() where T : class
    {
        return (T)_reference.Target;
    }
}
