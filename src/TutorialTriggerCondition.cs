/// <summary>
/// Event that moves the tutorial on to its next step.
/// </summary>
public enum TutorialTriggerCondition
{
	MatchReady,
	GateAttacked,
	CoreAttacked,
	GateDestroyed,
	CoreDestroyed,
	FrontEndReady,
	PageChanged,
	CardReplaced,
	WeaponTried,
	CardTried,
	MatchWon,
	CoreInSight,
	MatchDrewOrLost,
	CameraToggled,
	NameConfirmed
}
