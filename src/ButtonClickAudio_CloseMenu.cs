/*
 * Plays a fixed focus-loss UI sound each time the attached Button is clicked. It subscribes once
 * Zenject supplies the audio manager and ends that subscription when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using Zenject;

[RequireComponent(typeof(Button))]
public class ButtonClickAudio_CloseMenu : MonoBehaviour
{
	private const string kAudioBlockPath = "Audio/AudioBlocks/ui/ui_focusLoss";
	private IDisposable _disposable;

	[Inject]
	private void OnInject(IAudioManager AudioManager)
	{
		if (string.IsNullOrEmpty(kAudioBlockPath))
			return;

		var btn = GetComponent<Button>();
		if (btn.IsNull())
			return;

		// The subscription is kept so that OnDestroy can dispose it.
		_disposable = btn.OnClickAsObservable().Subscribe(delegate
		{
            AudioManager.PlaySFX(kAudioBlockPath);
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
