/*
 * Switches the battle UI between an ability panel and an emote panel. It fades one canvas group in
 * and stops the other from taking raycasts, and it swaps the toggle image between on and off
 * sprites. The Mode setter is the only place where these changes are applied: HandleToggle flips
 * the mode, and Activate and Deactivate force one mode. Start opens in abilities mode and shows
 * the toggle image only once the tutorial is done.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class EmoteToggleUI : MonoBehaviour {
	public enum ModeName { Abilities, Emotes }

	[SerializeField]
	private CanvasGroup _abilityPanel;
	[SerializeField]
	private CanvasGroup _emotePanel;

	[SerializeField]
	private Image _imageComponent;
	[SerializeField]
	private Sprite _onImageSource;
	[SerializeField]
	private Sprite _offImageSource;

	[Inject]
	private CurrentMatchParameters CurrentMatchParameters;
	[Inject]
	private ITutorialStepManager TutorialStepManager;

	private ModeName _mode;
	public ModeName Mode {
		get { return _mode; }
		set {
			_mode = value;

			SetPanelActive(_abilityPanel, _mode == ModeName.Abilities);
			SetPanelActive(_emotePanel, _mode == ModeName.Emotes);
		}
	}

	public void HandleToggle() {
		Mode = Mode == ModeName.Abilities ? ModeName.Emotes : ModeName.Abilities;
	}

	public void Activate() {
		if (Mode == ModeName.Abilities) {
			Mode = ModeName.Emotes;
		}
	}

	public void Deactivate() {
		if (Mode == ModeName.Emotes) {
			Mode = ModeName.Abilities;
		}
	}

	/// <summary>
	/// Both calls set the shared image, so the emote panel call, which runs second, decides it: the
	/// on sprite in Emotes mode and the off sprite in Abilities mode.
	/// </summary>
	private void SetPanelActive(CanvasGroup panel, bool active) {
		panel.alpha = active ? 1 : 0;
		panel.blocksRaycasts = active;
		_imageComponent.sprite = active ? _onImageSource : _offImageSource;
	}

	private void Start() {
		Mode = ModeName.Abilities;
		// The toggle image is hidden until the tutorial is done, but the mode can still be changed
		// from code.
		_imageComponent.enabled = TutorialStepManager.TutorialDone;
	}
}
