/*
 * Wraps another stream, forwarding position, length, seek, flush and the capability flags to it,
 * and reports percentage progress as data passes through. Reads measure progress as Position
 * against the wrapped stream's Length, while writes measure it against the total set through
 * SetTotalBytes. Both share ReportedPercent, so a log entry is made only when the percentage rises
 * above the highest one already reported. When hashing is requested, each write also feeds its
 * bytes into a CRC-32 checksum before they reach the wrapped stream.
 */
using SkiaSharp;
using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// 统计写入字节
/// </summary>
internal sealed class ProgressTrackingStream : Stream
{
    /// <summary>
    /// 流对象
    /// </summary>
    private Stream _stream;
    /// <summary>
    /// 是否获哈希
    /// </summary>
    private bool _hash = false;
    /// <summary>
    /// 流对象哈希
    /// </summary>
    public Crc32 Checksum;

    /// <summary>
    /// 长度
    /// </summary>
    private long _bytesWritten = 0;
    /// <summary>
    /// 进度
    /// </summary>
    public int ReportedPercent = 0;

    /// <summary>
    /// 传入流对象，是否获取哈希
    /// </summary>
    public ProgressTrackingStream(System.IO.Stream stream, bool hash)
    {
        // A null stream is rejected at once, because every forwarded member would otherwise fail
        // later.
        if (stream == null)
        {
            throw new System.ArgumentNullException(EncodedStringTable.LookupString(-2032616646));
        }
        _stream = stream;
        _hash = hash;
        if (hash)
        {
            // Checksum is created only when hashing is requested and stays null otherwise.
            Checksum = new Crc32();
        }
    }

    /// <summary>
    /// 得到对象流
    /// </summary>
    protected Stream GetBaseStream()
    {
        return _stream;
    }

    /// <summary>
    /// 对象流的是否允许阅读
    /// </summary>
    public override bool CanRead
    {
        get
        {
            return this.GetBaseStream().CanRead;
        }
    }

    /// <summary>
    /// 对象流的是否允许定位
    /// </summary>
    public override bool CanSeek
    {
        get
        {
            return this.GetBaseStream().CanSeek;
        }
    }

    /// <summary>
    /// 对象流的是否允许写入
    /// </summary>
    public override bool CanWrite
    {
        get
        {
            return this.GetBaseStream().CanWrite;
        }
    }

    /// <summary>
    /// 刷新数据流
    /// </summary>
    public override void Flush()
    {
        this.GetBaseStream().Flush();
    }

    /// <summary>
    /// 得到对象流长度
    /// </summary>
    public override long Length
    {
        get
        {
            return this.GetBaseStream().Length;
        }
    }

    /// <summary>
    /// 得到写入的长度
    /// </summary>
    public long GetTotalBytes()
    {
        return this._bytesWritten;
    }

    /// <summary>
    /// 设置已经写入的长度
    /// </summary>
    public void SetTotalBytes(long writeCount)
    {
        // Write does not change this value; it is the expected total that write progress is
        // divided by.
        this._bytesWritten = writeCount;
    }

    /// <summary>
    /// 对象流的位置
    /// </summary>
    public override long Position
    {
        get
        {
            return this.GetBaseStream().Position;
        }
        set
        {
            this.GetBaseStream().Position = value;
        }
    }

    /// <summary>
    /// 对象流定位
    /// </summary>
    public override long Seek(long offSet, System.IO.SeekOrigin origin)
    {
        return this.GetBaseStream().Seek(offSet, origin);
    }

    /// <summary>
    /// 对象流设置长度
    /// </summary>
    public override void SetLength(long maxLength)
    {
        this.GetBaseStream().SetLength(maxLength);
    }

    /// <summary>
    /// 读取字节
    /// </summary>
    public override int Read(byte[] buffer, int offset, int length)
    {
        int c = this._stream.Read(buffer, offset, length);
        // For example, after a read leaves Position at 512 in a 2048-byte stream, progress is 512
        // * 100 / 2048 = 25.
        int progress = (int)(Position * 100d / Length);

        //进度发生变化
        if (progress > ReportedPercent)
        {
            ReportedPercent = progress;
            ProgressReporter.Log(progress, 100, LocalizedStrings.LocalizedText026());
        }
        return c;
    }

    /// <summary>
    /// 写入字节
    /// </summary>
    public override void Write(byte[] buffer, int offset, int length)
    {
        if (_hash)
        {
            // The checksum covers exactly the slice from offset to offset+length, which is then
            // written.
            Checksum.Update(buffer, offset, length);
        }
        this.GetBaseStream().Write(buffer, offset, length);
        // Progress uses the wrapped stream's Position after the write, divided by the total set
        // with SetTotalBytes; for example, Position 300 with a total of 1200 gives 25.
        int progress = (int)(Position * 100d / GetTotalBytes());

        //进度发生变化
        if (progress > ReportedPercent)
        {
            ReportedPercent = progress;
            ProgressReporter.Log(progress, 100, LocalizedStrings.LocalizedText2412());
        }
    }
}
