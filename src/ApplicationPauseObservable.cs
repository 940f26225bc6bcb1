/*
 * Turns Unity's OnApplicationPause callback into an observable: each subscription adds a handler
 * to a private event, and every pause or resume raises it through SafeEvaluate with the pause
 * flag.
 */
using System;
using UniRx;
using Zenject;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationPauseObservable : MonoBehaviour, IApplicationPauseObservable
{
    private event Action<bool> _onApplicationPause;

    public IObservable<bool> ObserveApplicationPause()
    {
        return Observable.FromEvent<bool>(
            e => _onApplicationPause += e,
            e => _onApplicationPause -= e);
    }

    void OnApplicationPause(bool pause)
    {
        _onApplicationPause.SafeEvaluate(pause);
    }

    void OnApplicationFocus(bool focus)
    {
        
    }
}
