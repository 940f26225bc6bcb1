/*
 * Loads and unloads Unity scenes through coroutines on this MonoBehaviour and exposes each step as
 * a cold observable that emits once and completes when its coroutine finishes. _currentScene
 * remembers the most recently loaded scene, whether loaded single or additive. UnloadPreviousScene
 * unloads exactly that scene and then clears it. Disposing a subscription only silences
 * notifications; the coroutine keeps running.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Debug = UnityEngine.Debug;

public class GameSceneManager : MonoBehaviour, IGameSceneManager
{
    //NOTE: these fields are Zenject dependencies and should not be initialized here (timing does not allow it)
    [InjectOptional] private IResourceManager ResourceManager;

    //public properties
    public float? Progress {
        // Null while no load is running; during a load it reports the AsyncOperation's progress,
        // from 0 to 1.
        get
        {
            if (_LoadingOperation == null) 
                return null;
            return _LoadingOperation.progress;
        }
    }

    //private members
    private AsyncOperation _LoadingOperation;
    /// <summary>
    /// Holds the scene string as passed to LoadScene, or empty after an unload; when it is empty,
    /// UnloadPreviousScene only waits a frame and completes.
    /// </summary>
    private string _currentScene;

    //public methods
    public IObservable<Unit> UnloadPreviousScene()
    {
        return Observable.Create<Unit>(observer =>
        {
            Action onComplete = () =>
            {
                if (observer != null) observer.OnNext(Unit.Default);
                if (observer != null) observer.OnCompleted();
            };
            
            StartCoroutine(UnloadPreviousSceneRoutine(onComplete));

            // Nulling the captured observer turns a completion that arrives after disposal into a
            // no-op.
            return Disposable.Create(() =>
                {
                    observer = null;
                }
            );
        });
    }
    public IObservable<Unit> LoadScene(string scene)
    {
        Debug.Log("GameSceneManager.LoadScene: " + scene);
        return Observable.Create<Unit>(observer =>
        {
            Action onComplete = () =>
            {
                if (observer != null) observer.OnNext(Unit.Default);
                if (observer != null) observer.OnCompleted();
            };
            LoadScene(scene, LoadSceneMode.Single, onComplete);
            
            return Disposable.Create(() =>
            {
                observer = null;
            });
        });
    }
    public IObservable<Unit> LoadSceneAdditive(string scene)
    {
        Debug.Log("GameSceneManager.LoadScene additive: " + scene);

        return Observable.Create<Unit>(observer => {
            Action onComplete = () =>
            {
                if (observer != null) observer.OnNext(Unit.Default);
                if (observer != null) observer.OnCompleted();
            };

            LoadScene(scene, LoadSceneMode.Additive, onComplete);
            
            return Disposable.Create(() =>
            {
                observer = null;
            }
            );
        });
    }

    //private methods
    private void LoadScene(string scene, LoadSceneMode loadSceneMode, Action onLoadComplete)
    {
        // This runs inside the observable's subscribe, so a null or empty name fails when
        // subscribed, not when LoadScene is called.
        if(string.IsNullOrEmpty(scene)) {
            throw new ArgumentNullException("scene");
        }
        StartCoroutine(LoadSceneCoroutine(scene, loadSceneMode, onLoadComplete));
    }
    private IEnumerator UnloadPreviousSceneRoutine(Action callback)
    {

        if (!string.IsNullOrEmpty(_currentScene))
        {
            GameObject go = null;
            // Applies only when a single scene is loaded; with additive scenes present, the unload
            // goes ahead without the temporary scene.
            if (SceneManager.sceneCount == 1)
            {
                // NOTE: fix Unity's Audio issues. Before we load a new scene, it is required keep always an Audio listener
                // We create an empty scene
                Scene TmpEmptyScene = SceneManager.CreateScene("TmpEmptyScene");

                // Set the empty scene as the new active scene.
                // This way only one audio listener remains.
                SceneManager.SetActiveScene(TmpEmptyScene);

                go = new GameObject("Crutch");
                Camera _cam = go.AddComponent<Camera>();
            }
            yield return SceneManager.UnloadSceneAsync(_currentScene);
            // The listener is added after the unload finishes, and only on the object created in
            // the single-scene case.
            if (go != null)
            {
                AudioListener _AudioListener = go.AddComponent<AudioListener>();
            }
        }

        _currentScene = string.Empty;

        // Waits one more frame after unloading before reporting completion.
        yield return null;

        if (callback != null)
        {
            callback();
        }
    }
    private IEnumerator LoadSceneCoroutine(string scene, LoadSceneMode loadSceneMode, Action onLoadComplete = null)
    {
        // hack to check if ResourceManager was resolved
        if( ResourceManager != null) ResourceManager.ClearCache();

        // Stored only while loading; Progress reads it.
        _LoadingOperation = SceneManager.LoadSceneAsync(scene, loadSceneMode);

        yield return _LoadingOperation;

        if (loadSceneMode == LoadSceneMode.Single)
        {
            string previousScene = SceneManager.GetActiveScene().name;
            string nextScene = Path.GetFileNameWithoutExtension(scene);
            string pureName = Path.GetFileNameWithoutExtension(previousScene);
        }

        // Cleared before the callback runs, so Progress is null again by the time subscribers hear
        // of completion.
        _LoadingOperation = null;
        _currentScene = scene;

        if (onLoadComplete != null) onLoadComplete();
    }
}
