/// <summary>
/// Sub-state of a target indicator; the number indexes TargetIndicatorState's Intro, Idle, Outro.
/// </summary>
public enum TargetState
{
	Appear,
	Active,
	Disappear
}
