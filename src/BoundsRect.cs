/// <summary>
/// Holds two pairs of integer indices, Start/Stop and AltStart/AltStop, as a value type whose
/// equality compares all four fields.
/// </summary>
public struct BoundsRect : System.IEquatable<BoundsRect>
{
	public System.Int32 Start;

	public System.Int32 Stop;

	public System.Int32 AltStart;

	public System.Int32 AltStop;

	public BoundsRect(System.Int32 start, System.Int32 stop, System.Int32 altStart, System.Int32 altStop)
	{
		Start = start;
		Stop = stop;
		AltStart = altStart;
		AltStop = altStop;
	}

	/// <summary>
	/// Reverses both pairs together, so GetDelta afterwards returns the negated vector.
	/// </summary>
	public void SwapEnds()
	{
		System.Int32 swap = Start;
		Start = Stop;
		Stop = swap;
		swap = AltStart;
		AltStart = AltStop;
		AltStop = swap;
	}

	/// <summary>
	/// Start and Stop index into vertices, which must contain both; for example, Start 2 and Stop 5
	/// give vertices[5] minus vertices[2].
	/// </summary>
	public Vector3 GetDelta(Vector3[] vertices)
	{
		Vector3[] points = vertices;
		return points[Stop] - points[Start];
	}

	public System.Boolean Equals(BoundsRect other)
	{
		return other.Start == Start && other.Stop == Stop && other.AltStart == AltStart && other.AltStop == AltStop;
	}
}
