/*
 * Pools reusable ByteBuffer2 objects under one static lock shared by all instances, and records
 * which pool slot each triangle index took so that Release can mark that slot free again. Acquire
 * clears and reuses the first buffer that is not dirty, or appends a new one sized by
 * StartingIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed partial class ChunkHeader
{
    private int bufferSize;
    /// <summary>
    /// Maps a triangle index to its buffer's position in Items; the array has a fixed length of
    /// TriangleCount, so larger indices throw.
    /// </summary>
    private int[] itemIndices;
    public List<ByteBuffer2> Items = new();
    public ChunkHeader(int TriangleCount, int StartingIndex)
    {
        itemIndices = new int[TriangleCount];
        bufferSize = StartingIndex;
    }
    public static readonly object syncRoot = new();
    public ByteBuffer2 Acquire(int TriangleData)
    {
        lock (syncRoot)
        {
            ByteBuffer2 FIRST = Items.FirstOrDefault(x => !x.IsDirty);
            if (FIRST != null)
            {
                itemIndices[TriangleData] = Items.IndexOf(FIRST);
                FIRST.Clear();
            }
            else
            {
                FIRST = new(bufferSize);
                itemIndices[TriangleData] = Items.Count;
                Items.Add(FIRST);
            }
            FIRST.IsDirty = true;
            return FIRST;
        }
    }
    public int GetItemIndex(int TriangleIndex0)
    {
        int RESULT = -1;
        RESULT = itemIndices[TriangleIndex0];
        return RESULT;
    }
    public void Release(int IndexOf)
    {
        lock (syncRoot)
        {
            Items[itemIndices[IndexOf]].IsDirty = false;
        }
    }
}
