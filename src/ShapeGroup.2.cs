public sealed class ShapeGroup
{
	public System.Collections.Generic.List<Contour> Shapes = new System.Collections.Generic.List<Contour>();

	public ShapeGroup()
	{
	}

	/// <summary>
	/// Contours count as shared only when they are the same instance, not equal shapes. Returns on
	/// the first match and gives false if either group is empty.
	/// </summary>
	public bool Overlaps(ShapeGroup a)
	{
		foreach (Contour item in Shapes)
		{
			System.Collections.Generic.List<Contour>.Enumerator enumerator = a.Shapes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					if (ReferenceEquals(item, enumerator.Current))
					{
						return true;
					}
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the contours of a that are absent here, so calling it twice adds no duplicates.
	/// </summary>
	public void Subtract(ShapeGroup a)
	{
		foreach (Contour item in a.Shapes)
		{
			GeometryExtensions.AddIfAbsent(Shapes, item);
		}
	}

	/// <summary>
	/// An empty group never passes. Otherwise the largest contour's area must be at least
	/// IslandMinimumSize, and equal counts as large enough.
	/// </summary>
	public bool IsLargeEnough()
	{
		if (Shapes.Count < 1)
		{
			return false;
		}
		if (System.Linq.Enumerable.Max(Shapes, (Contour a) => a.Area()) < AppSettings.GetAppSettings().IslandMinimumSize)
		{
			return false;
		}
		return true;
	}
}
