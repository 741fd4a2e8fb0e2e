/// <summary>The 2D point conversion the route link (RouteLink.cs) uses.</summary>
internal static partial class ListUtil
{
    /// <summary>The point as a float vector.</summary>
    public static Vector2 ToFloatVector(Point2D p)
    {
        return new Vector2((float)p.X, (float)p.Y);
    }
}
