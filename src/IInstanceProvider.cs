/*
 * Registers instances by type and returns a disposable, then fetches them, checks whether they
 * exist or runs actions on them.
 */
using System;

public interface IInstanceProvider {
    IDisposable Register<T>(object instance) where T : class;

    T Get<T>() where T : class;

    bool Exists<T>() where T : class;

    void RunUsing<T>(Action<T> action) where T : class;
}
