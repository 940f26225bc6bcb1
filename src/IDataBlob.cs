using System;
using System.Collections.Generic;

/// <summary>
/// Object that serialises itself into a shared byte list.
/// </summary>
public interface IDataBlob
{
	/// <summary>
	/// Reads the bytes from a buffer.
	/// </summary>
	/// <returns>The new byte array counter.</returns>
	/// <param name="NetworkSerializer">Network serializer.</param>
	/// <param name="bytes">Bytes.</param>
	/// <param name="counter">Counter.</param>
	int ReadBytes(INetworkSerializer NetworkSerializer, List<Byte> bytes, int counter);

	/// <summary>
	/// Write the bytes of this object to the bytes buffer.
	/// </summary>
	/// <param name="NetworkSerializer">Network serializer.</param>
	/// <param name="bytes">Bytes.</param>
	void WriteBytes(INetworkSerializer NetworkSerializer, List<Byte> bytes);
}
