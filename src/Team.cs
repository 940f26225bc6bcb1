/// <summary>
/// A unit's side. Sent over the network as a byte, and the name of a team's spawn point.
/// </summary>
public enum Team
{
	None,
	TeamA,
	TeamB,
	Unknown
}
