using SkiaSharp;

/// <summary>
/// Box mesh of a box support node: from the start point (bottom centre) to the end point (top
/// centre), width along X and depth along Y. The half sizes can be changed (albp, albq) and the
/// box scaled (srx); albk is its height, albn its bottom centre, albl its larger half size.
/// </summary>
internal sealed class cqw : Mesh
{
    private Vector3 start;
    private Vector3 end;
    private float halfWidth;
    private float halfDepth;

    public cqw(SKColor color, Vector3 start, float width, Vector3 end, float depth, bool optionA = false, bool optionB = false, float inset = 0f, bool optionC = false)
        : base(AppSettings.ReserveNextId(12), color)
    {
        this.start = start;
        this.end = end;
        halfWidth = System.Math.Max(width, 0.001f) / 2f;
        halfDepth = System.Math.Max(depth, 0.001f) / 2f;
        Rebuild();
    }

    private void Rebuild()
    {
        SupportMeshBuilder b = new SupportMeshBuilder();
        float x0 = start.X - halfWidth, x1 = start.X + halfWidth;
        float y0 = start.Y - halfDepth, y1 = start.Y + halfDepth;
        float z0 = System.Math.Min(start.Z, end.Z), z1 = System.Math.Max(start.Z, end.Z);
        int p0 = b.Add(x0, y0, z0), p1 = b.Add(x1, y0, z0), p2 = b.Add(x1, y1, z0), p3 = b.Add(x0, y1, z0);
        int p4 = b.Add(x0, y0, z1), p5 = b.Add(x1, y0, z1), p6 = b.Add(x1, y1, z1), p7 = b.Add(x0, y1, z1);
        b.Quad(p0, p3, p2, p1); // bottom
        b.Quad(p4, p5, p6, p7); // top
        b.Quad(p0, p1, p5, p4);
        b.Quad(p1, p2, p6, p5);
        b.Quad(p2, p3, p7, p6);
        b.Quad(p3, p0, p4, p7);
        b.ApplyTo(this);
    }

    /// <summary>Height of the box.</summary>
    public float albk()
    {
        return System.Math.Abs(end.Z - start.Z);
    }

    /// <summary>The larger half size of the cross-section.</summary>
    public float albl()
    {
        return System.Math.Max(halfWidth, halfDepth);
    }

    /// <summary>Bottom centre of the box.</summary>
    public Vector3 albn()
    {
        return start;
    }

    public void albp(float value)
    {
        halfWidth = System.Math.Max(value, 0.0005f);
        Rebuild();
    }

    public void albq(float value)
    {
        halfDepth = System.Math.Max(value, 0.0005f);
        Rebuild();
    }

    /// <summary>Scales the box by sx, sy, sz about the pivot.</summary>
    public void srx(float sx, float sy, float sz, Vector3 pivot)
    {
        start = new Vector3(pivot.X + (start.X - pivot.X) * sx, pivot.Y + (start.Y - pivot.Y) * sy, pivot.Z + (start.Z - pivot.Z) * sz);
        end = new Vector3(pivot.X + (end.X - pivot.X) * sx, pivot.Y + (end.Y - pivot.Y) * sy, pivot.Z + (end.Z - pivot.Z) * sz);
        halfWidth *= System.Math.Abs(sx);
        halfDepth *= System.Math.Abs(sy);
        Rebuild();
    }
}
