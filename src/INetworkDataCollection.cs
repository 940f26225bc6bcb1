/// <summary>
/// A set of network data keyed by an enum, as NetworkDataCollection.FromBytes returns it.
/// </summary>
public interface INetworkDataCollection<T>
{
}
