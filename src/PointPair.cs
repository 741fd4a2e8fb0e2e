public partial struct PointPair
{
	/// <summary>
	/// Stores a start point and an end point in 3D space.
	/// </summary>
	public Vector3 Start;

	public Vector3 End;

	public PointPair(Vector3 start, Vector3 end)
	{
		Start = start;
		End = end;
	}
}
