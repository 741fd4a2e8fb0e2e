using SkiaSharp;

/// <summary>
/// The copy and the outline drawing object groups use for their boxes.
/// </summary>
public sealed partial class BoundingBox2
{
    /// <summary>A copy of the box; min and max are values, so the copy moves independently.</summary>
    public new BoundingBox2 Clone() => (BoundingBox2)base.Clone();

    /// <summary>Draws the twelve edges of the box in the colour into the scene's line batch.</summary>
    public void Draw(SKColor color)
    {
        Vector3 a = GetMin();
        Vector3 b = GetMax();
        var c = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            c[i] = new Vector3((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z);
        }
        int[] edges = { 0, 1, 1, 3, 3, 2, 2, 0, 4, 5, 5, 7, 7, 6, 6, 4, 0, 4, 1, 5, 2, 6, 3, 7 };
        for (int i = 0; i < edges.Length; i += 2)
        {
            DebugDraw.AddSegment(c[edges[i]], c[edges[i + 1]], color);
        }
    }
}
