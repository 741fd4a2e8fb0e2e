/*
 * Disposable byte buffer with indexed reads and writes, flushing and cloning.
 */
#nullable enable
using System;

internal interface IByteBuffer : IDisposable
{
    int GetLength();
    void ReadByte(int index, out byte value);
    void WriteByte(int index, ref byte value);
    void Flush();
    IByteBuffer Clone();
}
