/*
 * Returns Unit observables for loading, additive loading and unloading scenes; Progress is
 * nullable, so callers must handle no value.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public interface IGameSceneManager {
    IObservable<Unit> LoadScene(string scene);
    IObservable<Unit> UnloadPreviousScene();
    IObservable<Unit> LoadSceneAdditive(string scene);
    float? Progress { get; }
}
