/// <summary>
/// Tutorial step: its commands and what leads to the next step.
/// </summary>
public class TutorialStepData
{
	public string id;
	public int stepValue;
	public string nextStepId;
	public TutorialTriggerCondition? nextCondition;
	public bool isCheckPoint;
	public TutorialCommandData[] commands;
}
