/// <summary>
/// Outcome of connecting a social service. Successful is another name for Success.
/// </summary>
public enum AuthenticationStatus
{
	Success,
	Successful = Success,
	Failed,
	UpdateRequired
}
