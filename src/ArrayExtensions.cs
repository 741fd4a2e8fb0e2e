/*
 * Adds two checks to arrays: a byte-prefix test that returns false on null input, and an index
 * range test.
 */
using System;

internal static class ArrayExtensions
{
    /// <summary>
    /// An empty prefix matches any non-null data.
    /// </summary>
    public static bool StartsWith(this byte[] data, byte[] prefix)
    {
        if (data == null || prefix == null)
        {
            return false;
        }
        if (data.Length < prefix.Length)
        {
            return false;
        }
        for (int i = 0; i < prefix.Length; i++)
        {
            if (data[i] != prefix[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Valid means 0 ≤ index &lt; Length, so for a 3-element array only 0, 1 and 2 pass.
    /// </summary>
    public static bool IsValidIndex(this Array array, int index)
    {
        if (index < 0)
        {
            return false;
        }
        return index < array.Length;
    }
}
