/*
 * Tracks whether the account is banned. After the save-data manager is ready, it reads a saved
 * flag into IsBanned and sets _isReady, which WhenReady watches through the update manager.
 * CheckBanned sends a server request and passes the response's "banned" value to its subscriber
 * without storing it in IsBanned.
 */
using UnityEngine;
using UniRx;

using System;

using GameSparks.Api.Requests;

using Zenject;

using Newtonsoft.Json.Linq;


public class AccountStatusManager : IAccountStatusManager, IDisposable

{
    [Inject]
    IGameSparksManager GameSparksManager;

    [Inject]
    IUpdateManager UpdateManager;

    bool _isReady;

    CompositeDisposable _disposables = new CompositeDisposable();

    public UniRx.IObservable<Unit> WhenReady()
    {
        Debug.Log ("AccountStatusManager WhenReady()");
        // Readiness is read through this lambda, so the flag set inside OnInject reaches
        // subscribers by way of UpdateManager rather than through an event of its own.
        return UpdateManager.WhenAsObservable(() => _isReady);

    }

    public UniRx.IObservable<bool> CheckBanned()
    {
        return Observable.Create<bool>((observer) =>
            {
                var observerSafe = new SafeObserver<bool>(observer);
                var disposable = new CompositeDisposable (observerSafe.Disposable);

                GameSparksManager.SendRequest ("AccountStatusManager", "CheckBanned")
                    .Subscribe ((response) => 
                    {
                        observerSafe.OnNextAndCompleted(Functional.Evaluate<bool>(() =>
                            {
                                var json = JObject.Parse(response);
                                var token = json["banned"];
                                // A response with no "banned" key counts as not banned, so a reply
                                // of {} yields false.
                                if (token == null)
                                {
                                    return false;
                                }

                                return token.Value<bool>();
                            }));
                    })
                    .AddTo (disposable);

                return disposable;
            });
    }

    public bool IsBanned { get; private set; }

    public void Dispose ()
    {
        _disposables.Dispose ();
    }

    [Inject]
    void OnInject(ISaveDataManager SaveDataManager)
    {
        // Wait for SaveDataManager to be ready, then find our data and parse it
        SaveDataManager.WhenReady().Subscribe (_ => {
            var savedJSON = SaveDataManager.TryGetJSON("AccountStatusData");
            // Only non-empty saved JSON is parsed; otherwise IsBanned keeps its default of false.
            if (!string.IsNullOrEmpty (savedJSON)) {
                var json = JObject.Parse (savedJSON);
                IsBanned = json["banned"].Value<bool>();
            }

            // Set even when nothing was saved, so WhenReady waits only for the save-data manager
            // and not for saved data to exist.
            _isReady = true;
        });
    }

    [System.Diagnostics.Conditional("DEBUG_LOG")]
    void DebugLog(object msg)
    {
        DebugEx.Log (msg);
    }
}
