/// <summary>
/// Byte-prefix and index-range checks: StartsWith is false on a null array or when d is longer than
/// a, and true for an empty d; IsValidIndex accepts 0 through Length-1.
/// </summary>
internal static class ArrayExtensions
{
	public static bool StartsWith(this byte[] a, byte[] d)
	{
		if (a == null || d == null)
		{
			return false;
		}
		if (a.Length < d.Length)
		{
			return false;
		}
		for (int i = 0; i < d.Length; i++)
		{
			if (a[i] != d[i])
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsValidIndex(this System.Array a, int d)
	{
		if (d < 0)
		{
			return false;
		}
		if (d >= a.Length)
		{
			return false;
		}
		return true;
	}
}
