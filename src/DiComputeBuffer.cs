/*
 * Forwards CopyCount, which writes the hidden counter of an append or consume buffer src into dst
 * at byte offset dstOffset.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Rendering;
using UnityEngine.Scripting;
public class DiComputeBuffer : IComputeBuffer
{
    public DiComputeBuffer()
    {
    }
    public void CopyCount(ComputeBuffer src, ComputeBuffer dst, int dstOffset)
    {
        ComputeBuffer.CopyCount(src, dst, dstOffset);
    }
}
