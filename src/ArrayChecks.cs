/*
 * Reports whether an array has any elements. A null array throws ArgumentNullException instead of
 * counting as empty.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class ArrayChecks
{
	internal static bool IsNonEmpty<T>(T[] items)
	{
		if (items == null)
		{
			throw new ArgumentNullException();
		}
		return items.Length != 0;
	}
}
