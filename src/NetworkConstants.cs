/// <summary>
/// Shared retry settings: a cap on retries and a wait between attempts.
/// </summary>
public class NetworkConstants
{
    public const int MaxRetries = 3;
    public const float RetryWait = 5f;
}
