/// <summary>
/// Outcome of asking the server for a new display name.
/// </summary>
public enum SetDisplayNameResult
{
	Success,
	Unavailable,
	Error
}
