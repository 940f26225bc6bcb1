/// <summary>
/// What a quest counts towards its completion.
/// </summary>
public enum CompleteConditionType
{
	HeroLevel,
	PlayerLevel,
	PlayerMedal
}
