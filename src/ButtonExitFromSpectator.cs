/*
 * Plays the confirm click sound when the attached Button is pressed. Through OnExit, it also opens
 * a localized quit confirmation on the injected popup stack. Choosing yes asks the battle game
 * state to leave spectator mode for the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;
using UniRx;

[RequireComponent(typeof(Button))]
public class ButtonExitFromSpectator : MonoBehaviour
{
	private const string kAudioBlockPath = "Audio/AudioBlocks/ui/ui_clickConfirm";
	private IDisposable _disposable;

	[Inject(Id = "PopupStack")]
	private IMenuStack PopupStack;

	[Inject]
	private ILocalizationManager LocalizationManager;

	[Inject]
	private IBattleGameState BattleGameState;

	[Inject]
	private void OnInject(IAudioManager AudioManager)
	{
		if (string.IsNullOrEmpty(kAudioBlockPath))
			return;

		var btn = GetComponent<Button>();
		if (btn.IsNull())
			return;

		// Only the sound is tied to the click here, and OnExit is not subscribed by this class.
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

	public void OnExit()
	{
		var confirmParams = new ConfirmController.ConfirmParams
		{
			Title = this.LocalizationManager.Localize("confirm_quit_title"),
			Message = this.LocalizationManager.Localize("confirm_quit_message"),
			YesCallback = ExitFromSpectatorMode,
			CloseByTap = false // To prevent issue with background popup that can be closed right after it was opened.
		};
		PopupStack.PushMenu("Popups/ConfirmPopup", confirmParams, false);
	}


	/// <summary>
	/// This runs only through the popup's YesCallback, after the player confirms.
	/// </summary>
	private void ExitFromSpectatorMode()
	{
		this.BattleGameState.ExitToMainMenuFromSpectator();
	}
}
