internal partial struct Keyframe
{
	public int index;

	public DoublePoint normU;

	public DoublePoint End;

	/// <summary>
	/// End takes the _normV argument; the shorter constructors leave normU and End at
	/// DoublePoint.Zero.
	/// </summary>
	public Keyframe(int _index, DoublePoint _normU, DoublePoint _normV)
	{
		index = _index;
		normU = _normU;
		End = _normV;
	}

	public Keyframe(int _index, DoublePoint _normU)
	{
		index = _index;
		normU = _normU;
		End = DoublePoint.Zero;
	}

	public Keyframe(int _index)
	{
		index = _index;
		normU = DoublePoint.Zero;
		End = DoublePoint.Zero;
	}
}
