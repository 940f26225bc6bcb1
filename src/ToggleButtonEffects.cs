/*
 * Plays a click sound and a particle effect whenever the attached toggle turns on, listening from
 * injection until destruction.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Toggle))]
public class ToggleButtonEffects : MonoBehaviour
{
	[SerializeField] private ParticleSystem _toggleEffect;

	private Toggle _toggle;

	[Inject] private IUnityObjectManager ObjectManager;
	[Inject] private IAudioManager AudioManager;
	[Inject] private ITouchInput TouchInput;
	[Inject] private ITimerManager TimerManager;

	public void Trigger(bool isOn)
	{
		if (!isOn)
		{
			return;
		}

		ShowEffect();
	}

	private void ShowEffect()
	{
		AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickToggle");
		_toggleEffect.Play();
	}

	[Inject]
	void OnInject()
	{
		_toggle = gameObject.GetComponent<Toggle>();
		// The effect is stopped at setup so it plays only after the toggle switches on; Trigger
		// ignores switching off.
		_toggleEffect.Stop();

		_toggle.onValueChanged.AddListener(Trigger);
	}

	private void OnDestroy()
	{
		_toggle.onValueChanged.RemoveListener(Trigger);
	}
}
