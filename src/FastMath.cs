/// <summary>
/// Approximates the reciprocal square root for float and double by reading the value's bits as an
/// integer, subtracting half of them from a fixed constant, then refining once with a Newton step.
/// </summary>
internal static class FastMath
{
	/// <summary>
	/// The same as 1 / Math.Sqrt(num), but much faster
	/// </summary>
	public static unsafe float InverseSqrt(float num)
	{
		float num2 = 0.5f * num;
		int n = *(int*)(&num);
		n = 1597463174 - (n >> 1);
		num = *(float*)(&n);
		num *= 1.5f - num2 * num * num;
		return num;
	}

	public static unsafe double InverseSqrt(double num)
	{
		double num2 = 0.5 * num;
		long n = *(long*)(&num);
		n = 6910469410427058089L - (n >> 1);
		num = *(double*)(&n);
		num *= 1.5 - num2 * num * num;
		return num;
	}
}
