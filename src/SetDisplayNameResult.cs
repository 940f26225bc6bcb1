/// <summary>
/// Outcome of changing the player's display name.
/// </summary>
public enum SetDisplayNameResult
{
	Success,
	Unavailable,
	Error
}
