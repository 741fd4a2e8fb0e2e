/*
 * A disposable byte store that is read and written one byte at a time by index, with Flush and
 * Clone.
 */
using System;

internal interface IByteStream : IDisposable
{
    int GetLength();
    void ReadAt(int index, out byte value);
    void WriteAt(int index, ref byte value);
    void Flush();

    IByteStream Clone();
}
