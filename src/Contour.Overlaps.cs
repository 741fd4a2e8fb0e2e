/// <summary>
/// Bounding-box overlap tests under the names the curve grouping uses.
/// </summary>
public partial class Contour
{
    /// <summary>True when this contour's bounding box touches the box from min to max.</summary>
    public bool Overlaps(Point2D min, Point2D max)
    {
        Point2D aMin = MinPoint, aMax = MaxPoint;
        return !(max.X < aMin.X || min.X > aMax.X || max.Y < aMin.Y || min.Y > aMax.Y);
    }

    /// <summary>True when the two contours' bounding boxes touch.</summary>
    public bool Overlaps(Contour other) => other != null && IsNear(other);
}
