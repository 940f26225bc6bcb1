/*
 * Drives the tutorial through a readiness signal, UI enable streams by name and step completions.
 * It also holds the current step and a done flag, and takes commands to advance, start matches and
 * show tips and messages.
 */
using UniRx;

public interface ITutorialStepManager
{
	IObservable<Unit> WhenReady();

	IObservable<bool> ObserveEnableUI(string name);

	IObservable<TutorialStepData> ObserveStepComplete();

	bool TutorialDone { get; }

	string CurrentStep { get; }

	int QuestMenuLooked { get; set; }

	bool TryStartMatch();

	void TriggerNext();

	void LoadPreTutorial();

	void PlayAiMatch();

	void SetCurrentStep(string currentStep);

	void DebugRunCommand(TutorialCommandType commandType, string parameter = "");

	void EnableSelectButtons();
	void ShowMessageOnFrontEnd(string parameter);

	void CloseIntroTip();
	void Command_ShowIntroTips(string parameter);
}
