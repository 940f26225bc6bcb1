/*
 * Routes social-service queries and connection requests to per-type service objects created once
 * at injection time, and wraps Unity's local-user authentication as an observable. Each public
 * per-type method goes through CallToService, which logs and returns a method-specific fallback
 * when no service is registered for the requested type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;
using UnityEngine;
using Social = UnityEngine.Social;

public class SocialManager : ISocialManager, IDisposable
{
    [Zenject.Inject]
    IExceptionHandler ExceptionHandler;

    [Zenject.Inject]
    Zenject.IInstantiator Instantiator;

    CompositeDisposable _disposables = new CompositeDisposable();
    /// <summary>
    /// Filled in OnInject with one entry each for Facebook and GooglePlay.
    /// </summary>
    private Dictionary<SocialServiceType, ISocialService> _socialServices = new Dictionary<SocialServiceType, ISocialService>();

    #region Lifecycle methods
    public void Dispose()
    {
        _disposables.Dispose();
    }

    public IObservable<bool> Authenticate()
    {
        // An already authenticated local user answers at once without calling Authenticate again.
        bool isAuthenticated = Social.localUser.authenticated;
        if (isAuthenticated)
            return Observable.Return(true);

        // The callback emits the success flag and completes. Retry(10) resubscribes only when the
        // sequence errors; a false result is an ordinary value, so a failed login is not retried.
        // Thread-abort suppression is switched on at subscription and off when the sequence ends.
        return Observable.Create<bool>(observer =>
        {
            var safeObserver = new SafeObserver<bool>(observer);

            Social.localUser.Authenticate((success) =>
            {
                safeObserver.OnNext(success);
                safeObserver.OnCompleted();
            });

            return safeObserver.Disposable;
        })
        .DoOnSubscribe(ExceptionHandler.SuspendThreadAbort)
        .DoOnTerminate(ExceptionHandler.ResumeThreadAbort) // Authentication is asynchronous, use the exception handler to allow the thread to sleep and not call abort on it
        .Retry(10);
    }

    /// <summary>
    /// Runs after field injection, so Instantiator is available to build both services here.
    /// </summary>
    [Zenject.Inject]
    void OnInject()
    {
        _socialServices[SocialServiceType.Facebook] = Instantiator.Instantiate<SocialService<SocialServiceHandler_Facebook>>();
        _socialServices[SocialServiceType.GooglePlay] = Instantiator.Instantiate<SocialService<SocialServiceHandler_GooglePlay>>();
    }
    #endregion

    #region Public methods

    public bool UsingAnyService
    {
        get
        {
            // True if at least one registered service reports it is in use.
            return _socialServices.Any(kvp => { return kvp.Value.UsingService; });
        }
    }

    public bool UsingService(SocialServiceType socialServiceType)
    {
        return CallToService(socialServiceType, service => { return service.UsingService; }, false);
    }

    public bool ConnectedToService(SocialServiceType socialServiceType)
    {
        return CallToService(socialServiceType, service => { return service.Connected; }, false);
    }

    public IObservable<AuthenticationStatus> ConnectService(SocialServiceType socialServiceType)
    {
        // Fallbacks for an unknown type: ConnectService reports Failed, DisconnectService reports
        // true, ObserveConnectionChanged never emits, and the bool queries return false.
        return CallToService(socialServiceType, service => service.Connect(), Observable.Return(AuthenticationStatus.Failed));
    }

    public IObservable<bool> DisconnectService(SocialServiceType socialServiceType)
    {
        return CallToService(socialServiceType, service => service.Disconnect(), Observable.Return(true));
    }

    public IObservable<bool> ObserveConnectionChanged(SocialServiceType socialServiceType)
    {
        return CallToService(socialServiceType, service => service.ObserveConnectionChanged(), Observable.Never<bool>());
    }

    #endregion

    #region Internal methods

    T CallToService<T>(SocialServiceType socialServiceType, Func<ISocialService, T> callback, T defaultValue)
    {
        ISocialService service = _socialServices.TryGetValue(socialServiceType, null);
        if (service.IsNull())
        {
            UnityEngine.Debug.LogError("SocialManager.CallToService<" + typeof(T).ToString() + ">: No service found for type: " + socialServiceType);
            return defaultValue;
        }
        return callback(service);
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_LOG is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    void DebugLog(string msg)
    {
        DebugEx.Log(msg);
    }
    #endregion
}
