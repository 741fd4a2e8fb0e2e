/*
 * Holds two integers as a mutable value type, with equality taken field by field in order and an
 * indexer that maps 0 and 1 to First and Second.
 */
using System;

/// <summary>
/// A pair of integers.
/// </summary>
public struct IntPair : IEquatable<IntPair>
{
    public int First;
    public int Second;

    public IntPair(int value)
    {
        First = value;
        Second = value;
    }

    public IntPair(int first, int second)
    {
        First = first;
        Second = second;
    }

    /// <summary>
    /// Returns the value of the pair that is not the given one.
    /// </summary>
    public int OtherValue(int value)
    {
        // Any value that is not First returns First, so (4,7).OtherValue(9) gives 4; when both
        // fields are equal that value comes back.
        if (First == value)
            return Second;
        return First;
    }

    public bool Equals(IntPair other)
    {
        // Order matters: (1,2) and (2,1) are not equal.
        if (other.First != First)
            return false;
        return other.Second == Second;
    }

    public int this[int index]
    {
        get
        {
            if (index == 0)
                return First;
            if (index == 1)
                return Second;
            // Any index other than 0 or 1 throws, with the index appended to the message.
            throw new IndexOutOfRangeException(string.Concat(ResourceStrings.GetString(1582528574), index.ToString()));
        }
        set
        {
            if (index == 0)
            {
                First = value;
                return;
            }
            if (index == 1)
            {
                Second = value;
                return;
            }
            throw new IndexOutOfRangeException(ResourceStrings.GetString(1582528713) + index.ToString());
        }
    }
}
