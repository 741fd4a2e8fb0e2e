/// <summary>
/// How two integer segments meet (set by PolygonGeometry.ComputeSegmentIntersection in
/// IntersectionState.Kind).
/// </summary>
internal enum HitKind
{
    /// <summary>No contact.</summary>
    None,
    /// <summary>Collinear segments sharing a stretch.</summary>
    Overlapping,
    /// <summary>Collinear segments meeting only at an end point.</summary>
    TouchingPointOnLine,
    /// <summary>An end point of one segment lies on the other (not collinear).</summary>
    TouchingPoint,
    /// <summary>The segments cross inside both.</summary>
    IntersectingLine,
    /// <summary>The segments cross at (near) an end point.</summary>
    IntersectingPointOnLine,
    /// <summary>Name the NFP builder uses for a proper crossing.</summary>
    Crossing = IntersectingLine,
    /// <summary>Name the NFP builder uses for a point contact.</summary>
    Touching = TouchingPoint,
}
