/*
 * Keeps a list of T blobs and converts it to and from bytes. The byte layout is a ushort count
 * written through the serializer, followed by each blob's own bytes in list order. ToBytes and
 * FromBytes must agree on that layout. FromBytes rebuilds this same list by creating a fresh T for
 * each entry, which is why T needs a parameterless constructor.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

#pragma warning disable 0414

public class BlobNetworkData<T> : INetworkData where T : IDataBlob, new()
{
	public override string ToString()
	{
		return $"BlobNetworkData<{typeof(T)}> (Count: {DataBlobs.Count})\n" +
		       string.Join("\n", DataBlobs.Select( db=>db.ToString() ).ToArray());
	}

	readonly List<T>   _dataBlobs = new List<T>();

	public List<T> DataBlobs => _dataBlobs;
	public bool IsEmpty => _dataBlobs.Count == 0;

	[System.Diagnostics.Conditional("DEBUG_LOG")]
	private static void DebugLog(object msg)
	{
		DebugEx.Log(new Color(0.5f, 1.0f, 0.5f, 1.0f), msg);
	}
	
	public void Clear()
	{
		_dataBlobs.Clear();
	}

	public void Add( [NotNull] T dataBlob )
	{
		_dataBlobs.Add( dataBlob );
	}

	public byte[] ToBytes( INetworkSerializer NetworkSerializer )
	{
		var _bytes = new List<byte>();
		var _size = (ushort) _dataBlobs.Count;
		NetworkSerializer.AddUShort(_bytes, _size);
		foreach( var d in _dataBlobs ) {
			d.WriteBytes(NetworkSerializer, _bytes);
		}
		return _bytes.ToArray();
	}

	public INetworkData FromBytes( INetworkSerializer NetworkSerializer, byte[] bytes )
	{
		var _bytes = new List<byte>( bytes );
		var _index = 0;
		ushort _size = 0;
		// Any earlier contents are dropped, so after the call the list holds only what was read
		// from these bytes.
		_dataBlobs.Clear();
		_index = NetworkSerializer.ReadUShort( _bytes, _index, ref _size );
		for( var i = 0; i < _size; i++ ) {
			var dataBlob = new T();
			// Each blob's ReadBytes has to return the index just past its own data, because the
			// next blob starts reading from that index.
			_index = dataBlob.ReadBytes(NetworkSerializer, _bytes, _index);
			_dataBlobs.Add( dataBlob );
		}
		return this;
	}

	// ---------------------------------------------------------------------------------------------
	// BYTE ARRAY TO STRING
	
	private static string BytesToString(IEnumerable<byte> bytes)
	{
		return $"[{bytes.Count()}]" + $"[{string.Join(" ", bytes.Select(b => $"{b:X2}").ToArray())}]";
	}
}
