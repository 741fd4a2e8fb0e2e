/// <summary>
/// Holds a low and high double. Min and Max combine two ranges endpoint by endpoint, so
/// Min((1,5),(2,3)) gives (1,3) and Max gives (2,5).
/// </summary>
public struct DoubleRange
{
	public double Low;

	public double High;

	public DoubleRange(double low, double high)
	{
		Low = low;
		High = high;
	}

	public DoubleRange(double value)
	{
		Low = value;
		High = value;
	}

	public static DoubleRange Min(DoubleRange a, DoubleRange b)
	{
		a.High = a.High < b.High ? a.High : b.High;
		a.Low = a.Low < b.Low ? a.Low : b.Low;
		return a;
	}

	public static DoubleRange Max(DoubleRange a, DoubleRange b)
	{
		a.High = a.High > b.High ? a.High : b.High;
		a.Low = a.Low > b.Low ? a.Low : b.Low;
		return a;
	}
}
