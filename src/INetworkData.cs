/// <summary>
/// Data sent over the network as bytes; FromBytes fills this object and returns it.
/// </summary>
public interface INetworkData
{
	byte[] ToBytes(INetworkSerializer NetworkSerializer);
	INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes);
}
