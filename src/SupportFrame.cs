/// <summary>
/// Describes an axis-aligned box by a start corner and an extent, together with a list of segments,
/// and draws it as debug lines.
/// </summary>
internal sealed class SupportFrame
{
    /// <summary>
    /// Starts empty; the constructor sets only the two corner vectors.
    /// </summary>
    public System.Collections.Generic.List<IIdentifiedItem> Segments = new System.Collections.Generic.List<IIdentifiedItem>();
    
    public Vector3 StartPoint;
    
    public Vector3 Extent;
    
    public SupportFrame(Vector3 startPoint, Vector3 extent)
    {
        this.StartPoint = startPoint;
        this.Extent = extent;
    }
    
    /// <summary>
    /// Adds eight debug lines: four vertical edges rising Extent.Z from the bottom corners and the
    /// four edges of the bottom face, so the top face is left undrawn.
    /// </summary>
    public void DrawFrame()
    {
        BoundingBox box = new BoundingBox(this.StartPoint, (this.StartPoint + this.Extent));
        DebugDrawing.AddLine(box.GetLowerCorner(), (box.GetLowerCorner() + new Vector3(0, 0, this.Extent.Z)));
        DebugDrawing.AddLine(box.GetCornerMaxXMinYMinZ(), (box.GetCornerMaxXMinYMinZ() + new Vector3(0, 0, this.Extent.Z)));
        DebugDrawing.AddLine(box.GetCornerMaxXMaxYMinZ(), (box.GetCornerMaxXMaxYMinZ() + new Vector3(0, 0, this.Extent.Z)));
        DebugDrawing.AddLine(box.GetCornerMinXMaxYMinZ(), (box.GetCornerMinXMaxYMinZ() + new Vector3(0, 0, this.Extent.Z)));
        DebugDrawing.AddLine(box.GetLowerCorner(), box.GetCornerMaxXMinYMinZ());
        DebugDrawing.AddLine(box.GetCornerMaxXMaxYMinZ(), box.GetCornerMaxXMinYMinZ());
        DebugDrawing.AddLine(box.GetCornerMaxXMaxYMinZ(), box.GetCornerMinXMaxYMinZ());
        DebugDrawing.AddLine(box.GetCornerMinXMaxYMinZ(), box.GetLowerCorner());
        BitmapHelpers.RandomLightColor();
        foreach (IIdentifiedItem segment in this.Segments)
        {
        }
    }
}
