/// <summary>
/// Kind of match; sent to the server as a number. Normal and Regular are other names for the
/// non-league Exhibition match.
/// </summary>
public enum BattleType
{
	Exhibition,
	League,
	Normal = Exhibition,
	Regular = Exhibition
}
