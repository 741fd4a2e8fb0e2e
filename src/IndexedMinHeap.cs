/*
 * Keeps a binary min-heap of integer ids ordered by float priority, with a positions array mapping
 * each id to its heap slot so that lookups by id need no search. Entries occupy slots 1 through
 * count of a ChunkedList, and slot i has children 2i and 2i+1 and parent i/2. Every move goes
 * through Swap, MoveEntry or PlaceEntry, which update an entry's Position and positions[Item]
 * together so the two maps stay in step. Checks for duplicates, missing ids and an empty dequeue
 * run only when ThrowOnError is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Index priority heap: min heap keyed by integer ids
/// </summary>
internal sealed class IndexedMinHeap : IEnumerable<int> {
    //Throws on invalid keys when set
    public bool ThrowOnError;
    /// <summary>
    /// Each entry stores its own slot in Position, which Contains compares against positions[id] to
    /// detect stale mappings.
    /// </summary>
    private struct HeapEntry
    {
        /// <summary>
        /// index
        /// </summary>
        public int Item;
        /// <summary>
        /// priority value
        /// </summary>
        public float Priority;
        /// <summary>
        /// position in heap
        /// </summary>
        public int Position;
    }
    /// <summary>
    /// Slot 0 is never used; the root sits at slot 1.
    /// </summary>
    private ChunkedList<HeapEntry> entries;
    /// <summary>
    /// Number of heap elements
    /// </summary>
    private int count;
    /// <summary>
    /// Record the heap index of the key
    /// </summary>
    private int[] positions;
    /// <summary>
    /// maximum capacity
    /// </summary>
    public IndexedMinHeap(int capacity) {
        entries = new ChunkedList<HeapEntry>();
        // Ids must lie in 0 to capacity-1 because positions is indexed by id directly, and -1
        // marks an id that was never enqueued.
        positions = new int[capacity];
        for (int i = 0; i < capacity; i++)
        {
            positions[i] = -1;
        }
        count = 0;
    }
    /// <summary>
    /// Get the number of heap elements
    /// </summary>
    /// <returns></returns>
    public int Count() { return count; }
    public void Clear(bool resetEntries)
    {
        // With resetEntries false the old entries stay in the list but become unreachable, since
        // count drops to 0.
        if (resetEntries)
        {
            entries = new ChunkedList<HeapEntry>();
        }
        // Clear writes 0 rather than -1, and Contains treats both values as absent because slot 0
        // is never used.
        Array.Clear(positions, 0, positions.Length);
        count = 0;
    }
    /// <summary>
    /// Get the key of the root node
    /// </summary>
    /// <returns></returns>
    public int Peek()
    {
        return entries[1].Item;
    }
    /// <summary>
    /// Get the priority of the root node
    /// </summary>
    /// <returns></returns>
    public float PeekPriority()
    {
        return entries[1].Priority;
    }
    /// <summary>
    /// Query whether an element is included
    /// </summary>
    public bool Contains(int id)
    {
        var position = positions[id];
        // A position of 0 or less, or one beyond count, lies outside the live heap, so the id is
        // reported absent even if positions[id] is stale.
        if (position <= 0 || position > count) { return false; }
        return entries[position].Position > 0 && entries[position].Item == id;
    }
    /// <summary>
    /// insert new
    /// </summary>
    public void Enqueue(int id, float priority) { if (ThrowOnError && Contains(id)) { throw new Exception(ResourceStrings.GetString(1582504405)); }
        HeapEntry o;
        o = default(HeapEntry);
        o.Item = id;
        o.Priority = priority;
        // For example, with count 3, id 7 goes into slot 4, positions[7] becomes 4, and SiftUp
        // then compares it with slot 2.
        count++;
        o.Position = count;
        positions[id] = o.Position;
        entries.Put(o, count);
        SiftUp(entries[count].Position);
    }
    /// <summary>
    /// Get the key and delete the root node
    /// </summary>
    /// <returns></returns>
    public int Dequeue()
    {
        if (ThrowOnError && Count() == 0) { throw new Exception(ResourceStrings.GetString(1582504328)); }
        int item = entries[1].Item;
        RemoveAt(1);
        return item;
    }
    /// <summary>
    /// Delete node
    /// </summary>
    public void Remove(int id)
    {
        if (ThrowOnError && !Contains(id)) { throw new Exception(ResourceStrings.GetString(1582504538)); }
        int position = positions[id];
        RemoveAt(position);
    }
    public void UpdatePriority(int id, float priority)
    {
        if (ThrowOnError && !Contains(id)) { throw new Exception(ResourceStrings.GetString(1582504454)); }
        int position = positions[id];
        HeapEntry entry = entries[position];
        entry.Priority = priority;
        entries[position] = entry;
        Restore(position);
    }
    public float GetPriority(int id)
    {
        if (ThrowOnError && !Contains(id)) { throw new Exception(ResourceStrings.GetString(1582504690)); }
        int position = positions[id];
        return entries[position].Priority;
    }
    public IEnumerator<int> GetEnumerator()
    {
        for (int i = 1; i <= count; i++)
        {
            yield return entries[i].Item;
        }
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    /// <summary>
    /// The last entry is moved into the gap and its old slot cleared, and Restore then moves it up
    /// or down, since it may be smaller than its new parent or larger than its children; removing
    /// the last slot itself needs no reordering.
    /// </summary>
    private void RemoveAt(int position)
    {
        if (position == count)
        {
            entries[position] = default(HeapEntry);
            count--;
            return;
        }
        Swap(position, count);
        entries[count] = default(HeapEntry);
        count--;
        Restore(position);
    }
    /// <summary>
    /// Both entries' Position values and positions[] records are updated; for example, swapping
    /// slots 1 and 4 sets the old root's Position to 4.
    /// </summary>
    private void Swap(int first, int second)
    {
        HeapEntry a = entries[first];
        a.Position = second;
        HeapEntry b = entries[second];
        b.Position = first;
        entries[first] = b;
        entries[second] = a;
        positions[b.Item] = first;
        positions[a.Item] = second;
    }
    private void MoveEntry(int from, int to)
    {
        HeapEntry entry = entries[from];
        entry.Position = to;
        entries[to] = entry;
        positions[entry.Item] = to;
    }
    private void PlaceEntry(int position, ref HeapEntry entry)
    {
        entry.Position = position;
        entries[position] = entry;
        positions[entry.Item] = position;
    }
    /// <summary>
    /// Parents are shifted down into the hole, and the rising entry is written once, at its final
    /// slot, by PlaceEntry. Only a parent with a strictly smaller priority stops the climb, so an
    /// entry rises above parents of equal priority.
    /// </summary>
    private void SiftUp(int position)
    {
        int start = position;
        HeapEntry entry = entries[start];
        int parent = position / 2;
        while (parent >= 1)
        {
            if (entries[parent].Priority < entry.Priority)
            {
                break;
            }
            MoveEntry(parent, position);
            position = parent;
            parent = entries[position].Position / 2;
        }
        if (position != start)
        {
            PlaceEntry(position, ref entry);
        }
    }
    /// <summary>
    /// Each step picks the smaller child, the left one on a tie, and moves it up into the hole
    /// until neither child is smaller than the sinking entry; for example, at slot 1 with count 5
    /// the children are slots 2 and 3.
    /// </summary>
    private void SiftDown(int position)
    {
        int smallest, left, right;
        float smallestPriority;
        int start = position;
        float leftPriority;
        HeapEntry entry = entries[start];
        while (true)
        {
            smallest = position;
            left = 2 * position;
            if (left > count) { break; }
            smallestPriority = entry.Priority;
            leftPriority = entries[left].Priority;
            if (leftPriority < smallestPriority)
            {
                smallest = left;
                smallestPriority = leftPriority;
            }
            right = left + 1;
            if (right <= count && entries[right].Priority < smallestPriority)
            {
                smallest = right;
            }
            if (smallest == position)
            {
                break;
            }
            MoveEntry(smallest, position);
            position = smallest;
        }
        if (position != start)
        {
            PlaceEntry(position, ref entry);
        }
    }
    /// <summary>
    /// Adjust a node
    /// </summary>
    private void Restore(int position)
    {
        // An entry strictly smaller than its parent sifts up, and otherwise, including at the
        // root, it sifts down, which changes nothing if it already sits above its children.
        var parent = position / 2;
        if (parent > 0)
        {
            if (IsLess(position, parent))
            {
                SiftUp(position);
                return;
            }
        }
        SiftDown(position);
    }
    private bool IsLess(int first, int second)
    {
        return entries[first].Priority < entries[second].Priority;
    }
    /// <summary>
    /// Verify that a small root heap is correct
    /// </summary>
    /// <returns></returns>
    public bool IsValid()
    {
        // Slot count has no children, so the loop stops before it, and equal parent and child
        // priorities count as valid.
        for (int i = 1; i < count; i++)
        {
            int left = 2 * i;
            if (left <= count)
            {
                if (IsLess(left, i)) { return false; }
            }
            int right = left + 1;
            if (right <= count)
            {
                if (IsLess(right, i)) { return false; }
            }
        }
        return true;
    }
    public void Dump()
    {
        for (int i = 1; i <= count; i++)
        {
            // Prints the slot, priority, stored Position and id of each live slot in array order,
            // using a format string from ResourceStrings.
            Console.WriteLine(ResourceStrings.GetString(1582504790), i, entries[i].Priority, entries[i].Position, entries[i].Item);
        }
    }
}
