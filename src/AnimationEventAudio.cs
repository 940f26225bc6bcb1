/*
 * Lets animation events play a sound effect from this object by audio block path.
 */
using UnityEngine;
using Zenject;

public class AnimationEventAudio : MonoBehaviour
{
	[Inject]
	private IAudioManager AudioManager;

	public void PlayAnimAudio(string audioBlockPath)
	{
		Debug.Log("Playing: " + audioBlockPath);
		AudioManager.PlaySFX(audioBlockPath, base.gameObject);
	}
}
