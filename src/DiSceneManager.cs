/*
 * Exposes Unity's SceneManager through ISceneManager. This covers looking up loaded scenes,
 * choosing the active one, and loading by name or build index either synchronously or
 * asynchronously. It also covers creating and merging scenes and moving objects between them. Each
 * call goes straight to the static API and returns its result unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DiSceneManager : ISceneManager {
  public DiSceneManager () {
  }

  public Scene GetActiveScene () {
    return SceneManager.GetActiveScene ();
  }

  public bool SetActiveScene (Scene scene) {
    return SceneManager.SetActiveScene (scene);
  }

  public Scene GetSceneByPath (string scenePath) {
    return SceneManager.GetSceneByPath (scenePath);
  }

  public Scene GetSceneByName (string name) {
    return SceneManager.GetSceneByName (name);
  }

  /// <summary>
  /// index runs from 0 to sceneCount - 1 over the loaded scenes; it is not a build index.
  /// </summary>
  public Scene GetSceneAt (int index) {
    return SceneManager.GetSceneAt (index);
  }

  /// <summary>
  /// Without a mode, the load is Single and unloads the current scenes, while Additive keeps them.
  /// The load finishes on the next frame, not within this call.
  /// </summary>
  public void LoadScene (string sceneName) {
    SceneManager.LoadScene (sceneName);
  }

  public void LoadScene (string sceneName, LoadSceneMode mode) {
    SceneManager.LoadScene (sceneName, mode);
  }

  public void LoadScene (int sceneBuildIndex) {
    SceneManager.LoadScene (sceneBuildIndex);
  }

  public void LoadScene (int sceneBuildIndex, LoadSceneMode mode) {
    SceneManager.LoadScene (sceneBuildIndex, mode);
  }

  /// <summary>
  /// The returned AsyncOperation reports progress; callers poll isDone or yield on it.
  /// </summary>
  public AsyncOperation LoadSceneAsync (string sceneName) {
    return SceneManager.LoadSceneAsync (sceneName);
  }

  public AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode) {
    return SceneManager.LoadSceneAsync (sceneName, mode);
  }

  public AsyncOperation LoadSceneAsync (int sceneBuildIndex) {
    return SceneManager.LoadSceneAsync (sceneBuildIndex);
  }

  public AsyncOperation LoadSceneAsync (int sceneBuildIndex, LoadSceneMode mode) {
    return SceneManager.LoadSceneAsync (sceneBuildIndex, mode);
  }

  public Scene CreateScene (string sceneName) {
    return SceneManager.CreateScene (sceneName);
  }

  public void MergeScenes (Scene sourceScene, Scene destinationScene) {
    SceneManager.MergeScenes (sourceScene, destinationScene);
  }

  public void MoveGameObjectToScene (GameObject go, Scene scene) {
    SceneManager.MoveGameObjectToScene (go, scene);
  }

  /// <summary>
  /// sceneCount counts the loaded scenes. sceneCountInBuildSettings counts the scenes in the build
  /// list, which bounds the valid sceneBuildIndex values.
  /// </summary>
  public int sceneCount {
    get {
      return SceneManager.sceneCount;
    }
  }

  public int sceneCountInBuildSettings {
    get {
      return SceneManager.sceneCountInBuildSettings;
    }
  }
}
