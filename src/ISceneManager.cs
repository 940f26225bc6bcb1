/*
 * Exposes Unity's scene queries and loading calls through an interface. A scene can be addressed
 * by name, path, build index or loaded-scene index. The LoadScene overloads return nothing, while
 * LoadSceneAsync returns an AsyncOperation to track progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
 


public interface ISceneManager
{
	Scene GetActiveScene ();

	bool SetActiveScene ( Scene scene );

	Scene GetSceneByPath ( string scenePath );

	Scene GetSceneByName ( string name );

	Scene GetSceneAt ( int index );

	void LoadScene ( string sceneName );

	void LoadScene ( string sceneName , LoadSceneMode mode );

	void LoadScene ( int sceneBuildIndex );

	void LoadScene ( int sceneBuildIndex , LoadSceneMode mode );

	AsyncOperation LoadSceneAsync ( string sceneName );

	AsyncOperation LoadSceneAsync ( string sceneName , LoadSceneMode mode );

	AsyncOperation LoadSceneAsync ( int sceneBuildIndex );

	AsyncOperation LoadSceneAsync ( int sceneBuildIndex , LoadSceneMode mode );

	Scene CreateScene ( string sceneName );

	void MergeScenes ( Scene sourceScene , Scene destinationScene );

	void MoveGameObjectToScene ( GameObject go , Scene scene );

	/// <summary>
	/// Counts the scenes loaded now, unlike sceneCountInBuildSettings, which counts the scenes in
	/// the build list.
	/// </summary>
	int sceneCount { get; }

	int sceneCountInBuildSettings { get; }
}
