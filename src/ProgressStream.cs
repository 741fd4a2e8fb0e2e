/*
 * Wraps another stream, passing reads, writes, seeks and length changes to it while logging
 * percent progress through ProgressReporter. Reads measure progress as Position against the
 * wrapped stream's Length. Writes measure it against the value stored by SetTotalLength, which
 * must be set before writing. When constructed with computeHash, every buffer passed to Write also
 * updates a Crc32 exposed as Hasher.
 */
using System;
using System.IO;

internal sealed class ProgressStream : Stream
{
    private Stream baseStream;

    private bool hashEnabled;

    public Crc32 Hasher;

    private long totalLength;

    /// <summary>
    /// Shared by Read and Write and only ever raised, so a message is logged only when progress
    /// passes the highest percentage reported so far.
    /// </summary>
    public int LastPercent;

    public ProgressStream(Stream stream, bool computeHash)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(ResourceStrings.GetString(1582409355));
        }
        baseStream = stream;
        hashEnabled = true;
        if (computeHash)
        {
            Hasher = new Crc32();
        }
    }

    protected Stream GetBaseStream()
    {
        return baseStream;
    }

    public override bool CanRead => baseStream.CanRead;

    public override bool CanSeek => baseStream.CanSeek;

    public override bool CanWrite => baseStream.CanWrite;

    public override void Flush()
    {
        baseStream.Flush();
    }

    public override long Length => baseStream.Length;

    public long GetTotalLength()
    {
        return totalLength;
    }

    public void SetTotalLength(long value)
    {
        totalLength = value;
    }

    public override long Position
    {
        get
        {
            return baseStream.Position;
        }
        set
        {
            baseStream.Position = value;
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return GetBaseStream().Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        GetBaseStream().SetLength(value);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int num2 = baseStream.Read(buffer, offset, count);
        // Percent after the read, truncated: position 512 of 2048 gives 25.
        int num3 = (int)(((double)Position * 100.0) / (double)Length);
        if (num3 > LastPercent)
        {
            LastPercent = num3;
            ProgressReporter.Log(num3, 100, ResourceStrings2.lvb());
        }
        return num2;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // The hash is updated before the bytes are passed on, over exactly the bytes handed to
        // Write.
        if (hashEnabled && Hasher != null)
        {
            Hasher.Update(buffer, offset, count);
        }
        GetBaseStream().Write(buffer, offset, count);
        int num2 = (int)(((double)Position * 100.0) / (double)GetTotalLength());
        if (num2 > LastPercent)
        {
            LastPercent = num2;
            ProgressReporter.Log(num2, 100, ResourceStrings2.mov());
        }
    }
}
