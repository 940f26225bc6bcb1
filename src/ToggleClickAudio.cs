/*
 * Plays a configured sound each time the attached toggle turns on, subscribing at injection and
 * disposing the subscription on destroy.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Toggle))]
public class ToggleClickAudio : MonoBehaviour
{
	[SerializeField] private ResourceLink _audioBlock;
	private IDisposable _disposable;
	
	[Inject]
	private void OnInject(IAudioManager AudioManager)
	{
		if (string.IsNullOrEmpty(_audioBlock.Path))
		{
			return;
		}
		
		var button = GetComponent<Toggle>();
		if (button.IsNull())
		{
			return;
		}
		
		_disposable = button.OnValueChangedAsObservable().Subscribe(isOn =>
		{
			if (isOn)
			{
				AudioManager.PlaySFX(_audioBlock.Path);
			}
		});		
	}

	private void OnDestroy()
	{
		// No subscription exists when the path was empty or no toggle was found, hence the check.
		if (_disposable.IsAlive())
		{
			_disposable.Dispose();
		}
	}
}
