/*
 * Hands out reusable ByteBuffer2 objects by slot number, reusing the first buffer not marked dirty
 * before creating a new one sized by maxPoints. Acquire marks the buffer dirty and records its
 * list index for the slot, and Release clears the flag at that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Objektverwaltung
/// </summary>
public sealed class ItemPool
{
    public List<ByteBuffer2> items = new List<ByteBuffer2>(); // Das muss public sein, da wir diese Liste expizit vom Aufrufer verwalten

    /// <summary>
    /// Static, so every ItemPool instance shares this one lock.
    /// </summary>
    public static readonly object syncLock = new object();

    int[] slotIndices;
    int maxPoints;
    public ItemPool(int count, int maxPoints)
    {
        slotIndices = new int[count];
        this.maxPoints = maxPoints;
    }

    public ByteBuffer2 Acquire(int n)
    {
        lock (syncLock)
        {
            var ring = items.FirstOrDefault(a => !a.IsDirty);
            if (ring != null)
            {
                // For example, items [dirty, clean, clean] gives index 1, and that buffer is
                // cleared before reuse.
                slotIndices[n] = items.IndexOf(ring);
                ring.Clear();
            }
            else
            {
                ring = new ByteBuffer2(maxPoints);
                slotIndices[n] = items.Count;
                items.Add(ring);
            }
            ring.IsDirty = true;
            return ring;
        }
    }

    public int GetIndex(int n) { return slotIndices[n]; }

    public void Release(int n)
    {
        lock (syncLock)
        {
            // If slot n was never acquired, its index is the default 0.
            int i = slotIndices[n];
            items[i].IsDirty = false;
        }
    }
}
