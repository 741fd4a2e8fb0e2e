using SkiaSharp;

/// <summary>
/// The copy and the outline drawing object groups use for their boxes.
/// </summary>
public sealed partial class BoundingBox2
{
    /// <summary>
    /// The box around the outline points of every item of the layers, spanning from the lowest
    /// layer bottom to the highest layer top (the header extents of a slice file).
    /// </summary>
    public BoundingBox2(System.Collections.Generic.List<BuildLayer> layers)
    {
        float minX = float.MaxValue, minY = float.MaxValue, minZ = float.MaxValue;
        float maxX = float.MinValue, maxY = float.MinValue, maxZ = float.MinValue;
        foreach (BuildLayer layer in layers)
        {
            foreach (Chunk item in layer.GetItems())
            {
                foreach (var point in item.PointList)
                {
                    minX = System.Math.Min(minX, (float)point.X);
                    minY = System.Math.Min(minY, (float)point.Y);
                    maxX = System.Math.Max(maxX, (float)point.X);
                    maxY = System.Math.Max(maxY, (float)point.Y);
                }
            }
            minZ = System.Math.Min(minZ, layer.ZBottom);
            maxZ = System.Math.Max(maxZ, layer.ZTop);
        }
        SetMin(new Vector3(minX, minY, minZ));
        SetMax(new Vector3(maxX, maxY, maxZ));
    }

    /// <summary>
    /// The box around the parts: their secondary (print) boxes when <paramref name="secondary"/>
    /// is set, else their primary boxes. Missing boxes are computed first. No parts give an
    /// inverted box (min at float.MaxValue), which a union leaves to the other box.
    /// </summary>
    public BoundingBox2(System.Collections.Generic.List<FCore.objects.ObjectGroup> parts, bool secondary)
    {
        SetMin(new Vector3(float.MaxValue));
        SetMax(new Vector3(float.MinValue));
        foreach (FCore.objects.ObjectGroup part in parts)
        {
            if (part.GetPrimaryBounds() == null || part.GetSecondaryBounds() == null)
            {
                part.ResetDisplay();
            }
            BoundingBox2 box = secondary ? part.GetSecondaryBounds() : part.GetPrimaryBounds();
            SetMin(Vector3.Min(box.GetMin(), GetMin()));
            SetMax(Vector3.Max(box.GetMax(), GetMax()));
        }
    }

    /// <summary>The box around the linked copies (each its linked part's box moved to the copy).</summary>
    public BoundingBox2(System.Collections.Generic.List<FCore.fobject.FLinkedCopy> copies, bool secondary)
    {
        SetMin(new Vector3(float.MaxValue));
        SetMax(new Vector3(float.MinValue));
        foreach (FCore.fobject.FLinkedCopy copy in copies)
        {
            BoundingBox box = copy.GetBoundingShape(secondary);
            if (box == null)
            {
                continue;
            }
            SetMin(Vector3.Min(box.GetMin(), GetMin()));
            SetMax(Vector3.Max(box.GetMax(), GetMax()));
        }
    }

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
