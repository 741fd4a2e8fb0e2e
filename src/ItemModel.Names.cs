/// <summary>Names callers use for members that exist under other names.</summary>
internal sealed partial class ItemModel
{
	/// <summary>The point's position (the start vector).</summary>
	public Vector3 PointPosition
	{
		get { return StartKind; }
		set { StartKind = value; }
	}

	/// <summary>The point's normal (the end vector).</summary>
	public Vector3 PointNormal
	{
		get { return EndKind; }
		set { EndKind = value; }
	}

	public Vector3 Position
	{
		get { return StartKind; }
		set { StartKind = value; }
	}

	public Vector3 Normal
	{
		get { return EndKind; }
		set { EndKind = value; }
	}
}
