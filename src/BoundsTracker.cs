/// <summary>
/// Holds an axis-aligned box as min and max corners, with an offset, padding and index list, and
/// derives the box's size and centre from the corners.
/// </summary>
public sealed class BoundsTracker
{
	public Vector3 Offset;

	public float Padding;

	private System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();

	/// <summary>
	/// With the corners at their starting values, GetSize yields negative infinity on each axis and
	/// GetCenter yields zero.
	/// </summary>
	public Vector3 MinPoint = new Vector3(3.4028235E+38f, 3.4028235E+38f, 3.4028235E+38f);

	public Vector3 MaxPoint = new Vector3(-3.4028235E+38f, -3.4028235E+38f, -3.4028235E+38f);

	public System.Collections.Generic.List<int> GetIndices()
	{
		return indices;
	}

	public void SetIndices(System.Collections.Generic.List<int> value)
	{
		indices = value;
	}

	public Vector3 GetSize()
	{
		return MaxPoint - MinPoint;
	}

	public Vector3 GetCenter()
	{
		return (MaxPoint + MinPoint) / 2f;
	}
}
