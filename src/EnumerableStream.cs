/*
 * Exposes an IEnumerable of bytes as a forward-only, read-only Stream, so bytes produced lazily
 * can be handed to APIs that take a Stream. One enumerator is made in the constructor and each
 * Read advances it further. Writing, seeking, resizing and setting Position throw.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class EnumerableStream : Stream
{
    private IEnumerator<byte> _enumerator;

    public EnumerableStream(IEnumerable<byte> bytes)
    {
        // Created once, so bytes already read cannot be read again.
        _enumerator = bytes.GetEnumerator();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // Writes count bytes starting at buffer[offset]; offset 4 and count 3 fill buffer[4],
        // buffer[5] and buffer[6].
        for(int i = 0; i < count; ++i)
        {
            _enumerator.MoveNext();
            buffer[i + offset] = _enumerator.Current;
        }
        return count;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new System.NotImplementedException();
    }

    public override bool CanRead
    {
        get
        {
            return true;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return false;
        }
    }

    public override long Length
    {
        get
        {
            return 0;
        }
    }

    public override void Flush () {}

    public override long Position
    {
        get
        {
            return 0;
        }
        set
        {
            throw new System.NotImplementedException();
        }
    }

    public override long Seek(long i, SeekOrigin o)
    {
        throw new System.NotImplementedException();
    }

    public override void SetLength(long length)
    {
        throw new System.NotImplementedException();
    }
}
