/// <summary>
/// Records battle network traffic; its console commands write it out.
/// </summary>
public interface INetworkTrafficLogger
{
}
