/*
 * Spawns a DetatchableEffect prefab as a child at zero local position and rotation, and later
 * forwards an Outro call to the spawned copy.
 */
using UnityEngine;
using Zenject;

public class SpawnDetatchableEffect : MonoBehaviour 
{
	public DetatchableEffect _spawnObject;
	
	GameObject _instance;
	
	[Inject]
	private IUnityObjectManager UnityObjectManager;
	
	public void Spawn()
	{
		_instance = UnityObjectManager.Instantiate(_spawnObject.gameObject);
		_instance.transform.parent = transform;
		_instance.transform.localPosition = Vector3.zero;
		_instance.transform.localEulerAngles = Vector3.zero;
	}

	public void Outro()
	{
		// Before Spawn has run there is no instance, and the call does nothing.
		if (_instance != null)
		{
			_instance.GetComponent<DetatchableEffect>().Outro();
		}
	}
}
