/// <summary>
/// Stores minimum and maximum vectors, an optional step and a precision, which defaults to -1; a
/// null step means no step is set; the constructor routes each value through its setter, and
/// nothing checks the values.
/// </summary>
internal sealed class SliderRange
{
	private Vector3 minimum;

	private Vector3 maximum;

	private Vector3? step;

	private int precision;

	public SliderRange(Vector3 minimum, Vector3 maximum, Vector3? step, int precision = -1)
	{
		SetMinimum(minimum);
		SetMaximum(maximum);
		SetPrecision(precision);
		SetStep(step);
	}

	public Vector3 GetMinimum()
	{
		return minimum;
	}

	public void SetMinimum(Vector3 a)
	{
		minimum = a;
	}

	public Vector3 GetMaximum()
	{
		return maximum;
	}

	public void SetMaximum(Vector3 a)
	{
		maximum = a;
	}

	public Vector3? GetStep()
	{
		return step;
	}

	public void SetStep(Vector3? a)
	{
		step = a;
	}

	public int GetPrecision()
	{
		return precision;
	}

	public void SetPrecision(int a)
	{
		precision = a;
	}
}
