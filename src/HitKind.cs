/// <summary>
/// How two segments or polygons meet.
/// </summary>
public enum HitKind
{
    Crossing,
    Touching,
    Overlapping,
    TouchingPoint,
    TouchingPointOnLine,
    IntersectingLine,
    IntersectingPointOnLine,
}
