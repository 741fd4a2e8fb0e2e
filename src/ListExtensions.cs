/*
 * Two List<T> helpers: an index bounds check and an in-place right rotation.
 */
using System.Collections.Generic;
using System;

internal static class ListExtensions
{
    public static bool IsValidIndex<T>(this List<T> list, int index)
    {
        if (index < 0)
        {
            return false;
        }

        if (index >= list.Count)
        {
            return false;
        }

        return true;
    }

    public static void RotateRight<T>(this List<T> list, int count)
    {
        if (list.Count == 0)
        {
            return;
        }

        // Rotating [a,b,c] by 4 equals rotating by 1, giving [c,a,b]; a negative count stays
        // negative after % and moves nothing.
        count %= list.Count;

        if (count == 0)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            T last = list[^1];

            list.RemoveAt(list.Count - 1);

            list.Insert(0, last);
        }
    }
}
