/*
 * Each Add appends one value to the list and has a Read for the same type. A reader must call the
 * Reads in the order the Adds were made, passing each Read the index the previous one returned. To
 * read an int and then a float from the start, call ReadInt at 0, then ReadFloat at the index
 * ReadInt gave.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Writes values to a byte list, and reads them back from index i, returning the next index.
/// </summary>
public interface INetworkSerializer
{
	void AddByte(List<byte> bytes, byte rhs);
	int ReadByte(List<byte> bytes, int i, ref byte rhs);
	void AddByteRange(List<byte> bytes, byte[] rhs);
	int ReadByteRange(List<byte> bytes, int i, ref byte[] rhs);
	void AddInt(List<byte> bytes, int rhs);
	int ReadInt(List<byte> bytes, int i, ref int rhs);
	void AddUShort(List<byte> bytes, ushort rhs);
	int ReadUShort(List<byte> bytes, int i, ref ushort rhs);
	void AddFloat(List<byte> bytes, float rhs);
	int ReadFloat(List<byte> bytes, int i, ref float rhs);
	void AddEnum<T>(List<byte> bytes, T rhs);
	int ReadEnum<T>(List<byte> bytes, int i, ref T rhs);
	void AddString(List<byte> bytes, string rhs);
	int ReadString(List<byte> bytes, int i, ref string rhs);
	void AddVector3(List<byte> bytes, Vector3 vector);
	int ReadVector3(List<byte> bytes, int i, ref Vector3 vector);
	void AddQuaternion(List<byte> bytes, Quaternion rotation);
	int ReadQuaternion(List<byte> bytes, int i, ref Quaternion rotation);
}
