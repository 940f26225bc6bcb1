/*
 * Declares an instance form of ComputeBuffer.CopyCount, copying the counter of src into dst at
 * dstOffset.
 */
using UnityEngine;

public interface IComputeBuffer
{
	void CopyCount(ComputeBuffer src, ComputeBuffer dst, int dstOffset);
}
