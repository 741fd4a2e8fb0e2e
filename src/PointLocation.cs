/// <summary>Where a point lies relative to a polygon or cell (CellState is an alias of it).</summary>
public enum PointLocation
{
    Unknown = 0,
    None = Unknown,
    Outside = 1,
    OutsideRegion = Outside,
    Inside = 2,
    InsideRegion = Inside,
    OnEdge = 3,
    OnBorder = OnEdge,
    OnVertex = 4,
    /// <summary>The winding test's "not inside" result (outside or on the boundary).</summary>
    NotInside = Outside,
}
