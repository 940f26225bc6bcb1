/*
 * Plays the configured sound effect through the audio manager on each click of the attached
 * Button; with no audio path set, nothing subscribes. Destruction disposes the click subscription.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Button))]
public class ButtonClickAudio : MonoBehaviour {

	[SerializeField]
	ResourceLink _audioBlock;

	System.IDisposable _disposable;

	[Inject]
	void OnInject(IAudioManager AudioManager)
	{
		if (string.IsNullOrEmpty(_audioBlock.Path))
		{
			return;
		}

		var button = GetComponent<Button>();

		if (button.IsNull())
		{
			return;
		}
		
		_disposable = button.OnClickAsObservable().Subscribe( e => 
			{
				AudioManager.PlaySFX(_audioBlock.Path);
			});
	}

	void OnDestroy()
	{
		if (_disposable.IsAlive())
		{
			_disposable.Dispose();
		}
	}
}
