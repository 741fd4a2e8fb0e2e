/// <summary>
/// A picked rim point of a support column outline: its position and normal, its projection on
/// the fitted plane (3D and 2D) and its angle around the centroid in that plane (for sorting).
/// </summary>
public sealed class OutlineNode
{
    /// <summary>Position.</summary>
    public Vector3 Position;

    /// <summary>Normal.</summary>
    public Vector3 Normal;

    /// <summary>Position projected on the fitted plane.</summary>
    public Vector3 ProjectedPosition;

    /// <summary>Plane coordinates of the projected position.</summary>
    public Vector2 PlanePoint;

    /// <summary>Angle around the centroid in the plane (radians).</summary>
    public double Angle;
}
