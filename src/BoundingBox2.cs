/*
 * Axis-aligned box between a min and a max corner that answers point containment, box overlap,
 * triangle overlap and ray entry queries. Every test reads the corners through GetMin and GetMax,
 * so a setter call takes effect on the next query. The triangle test projects the box's eight
 * corners and the triangle's three vertices onto 13 axes and compares the resulting intervals.
 * RayEntryDistance intersects per-axis slab intervals.
 */
using System;

public sealed partial class BoundingBox2 : VisitorBase {
    private Vector3 max;

    private Vector3 min;

    public BoundingBox2(Vector3 a, Vector3 d) {
        SetMin(a);
        SetMax(d);
    }

    public Vector3 GetMax() {
        return max;
    }

    public void SetMax(Vector3 a) {
        max = a;
    }

    public Vector3 GetMin() {
        return min;
    }

    public void SetMin(Vector3 a) {
        min = a;
    }

    /// <summary>Both corners after their labels, as BoundingBox writes itself (the selection log prints a part's bounds with it).</summary>
    public override string ToString() {
        return ResourceStrings.GetString(1582530066) + GetMin().ToString() + Environment.NewLine + ResourceStrings.GetString(1582530055) + GetMax().ToString();
    }

    public override bool Contains(Vector3 a) {
        // The test is strict on all six faces, so a point exactly on a face, such as X equal to
        // max X, is not contained. Height is the third coordinate.
        if (a.X < GetMax().X && a.Y < GetMax().Y && a.Height < GetMax().Height && a.X > GetMin().X && a.Y > GetMin().Y) {
            return a.Height > GetMin().Height;
        }

        return false;
    }

    public override bool Contains(ref Vector3 a) {
        if (a.X < GetMax().X && a.Y < GetMax().Y && a.Height < GetMax().Height && a.X > GetMin().X && a.Y > GetMin().Y) {
            return a.Height > GetMin().Height;
        }

        return false;
    }

    public override bool IntersectsTriangle(NodeBase a) {
        var dd = a.Vertices[0];
        var dd2 = a.Vertices[1];
        var dd3 = a.Vertices[2];
        // Edges run from vertex 0 to 1, 1 to 2 and 2 to 0. Cross(d, d2) is the triangle normal,
        // and the unit axes crossed with each edge give nine more axes.
        var d = dd2 - dd;
        var d2 = dd3 - dd2;
        var d3 = dd - dd3;
        Vector3[] shapeAxes = [
            Vector3.UnitX,
            Vector3.UnitY,
            Vector3.UnitZ,
            Vector3.Cross(d, d2),
            Vector3.Cross(Vector3.UnitX, d),
            Vector3.Cross(Vector3.UnitX, d2),
            Vector3.Cross(Vector3.UnitX, d3),
            Vector3.Cross(Vector3.UnitY, d),
            Vector3.Cross(Vector3.UnitY, d2),
            Vector3.Cross(Vector3.UnitY, d3),
            Vector3.Cross(Vector3.UnitZ, d),
            Vector3.Cross(Vector3.UnitZ, d2),
            Vector3.Cross(Vector3.UnitZ, d3)
        ];
        // Returns true as soon as one axis keeps the intervals apart, meaning a separating axis
        // exists, and false only when all 13 overlap. An edge parallel to a unit axis gives a zero
        // axis, which projects everything to 0 and so never separates.
        for (int i = 0; i < 13; i++) {
            if (!OverlapsOnAxis(this, a, shapeAxes[i])) {
                return true;
            }
        }

        return false;
    }

    private bool OverlapsOnAxis(BoundingBox2 bb, NodeBase shape, Vector3 ax) {
        var op = Project(bb, ax);
        var op2 = Project(shape, ax);
        // Touching counts as overlap: the intervals [0,2] and [2,5] share 2 and pass.
        if (op2.IntervalMin <= op.IntervalMax) {
            return op.IntervalMin <= op2.IntervalMax;
        }

        return false;
    }

    private TextureCoord Project(NodeBase shape, Vector3 ax) {
        TextureCoord result = new() {};
        result.IntervalMin = Vector3.Dot(ax, shape.Vertices[0]);
        result.IntervalMax = result.IntervalMin;
        for (int i = 1; i < 3; i++) {
            float num = Vector3.Dot(ax, shape.Vertices[i]);
            result.IntervalMin = Math.Min(result.IntervalMin, num);
            result.IntervalMax = Math.Max(result.IntervalMax, num);
        }

        return result;
    }

    private TextureCoord Project(BoundingBox2 bb, Vector3 ax) {
        var op = bb.GetMin();
        var op2 = bb.GetMax();
        Vector3[] array = new Vector3[8] { new Vector3(op.X, op2.Y, op2.Height), new Vector3(op.X, op2.Y, op.Height), new Vector3(op.X, op.Y, op2.Height), new Vector3(op.X, op.Y, op.Height), new Vector3(op2.X, op2.Y, op2.Height), new Vector3(op2.X, op2.Y, op.Height), new Vector3(op2.X, op.Y, op2.Height), new Vector3(op2.X, op.Y, op.Height) };
        TextureCoord result = default(TextureCoord);
        float num = Vector3.Dot(ax, array[0]);
        float num2 = num;
        result.IntervalMax = num;
        result.IntervalMin = num2;
        for (int i = 1; i < 8; i++) {
            float num3 = Vector3.Dot(ax, array[i]);
            result.IntervalMin = ((num3 < result.IntervalMin) ? num3 : result.IntervalMin);
            result.IntervalMax = ((num3 > result.IntervalMax) ? num3 : result.IntervalMax);
        }

        return result;
    }

    public override bool Intersects(BoundingBox2 a) {
        // The test is inclusive, so boxes that only share a face still intersect.
        if (GetMax().X < a.GetMin().X || GetMin().X > a.GetMax().X || GetMax().Y < a.GetMin().Y || GetMin().Y > a.GetMax().Y || GetMax().Height < a.GetMin().Height) {
            return false;
        }

        return !(GetMin().Height > a.GetMax().Height);
    }

    public float RayEntryDistance(Ray ray) {
        // Slab method: for each axis, these are the ray distances to the min and max planes. A
        // zero direction component, with the start off both planes, gives infinities and leaves
        // that axis open. For min (0,0,0), max (2,2,2), start (-1,1,1) and direction (1,0,0): X
        // gives 1 and 3, while Y and Z give minus and plus infinity, so entry is 1 and exit is 3.
        float num = (GetMin().X - ray.Start.X) / ray.abbi.X;
        float num2 = (GetMax().X - ray.Start.X) / ray.abbi.X;
        float num3 = (GetMin().Y - ray.Start.Y) / ray.abbi.Y;
        float num4 = (GetMax().Y - ray.Start.Y) / ray.abbi.Y;
        float num5 = (GetMin().Height - ray.Start.Height) / ray.abbi.Height;
        float num6 = (GetMax().Height - ray.Start.Height) / ray.abbi.Height;
        float num7 = Math.Max(Math.Max(Math.Min(num, num2), Math.Min(num3, num4)), Math.Min(num5, num6));
        float num8 = Math.Min(Math.Min(Math.Max(num, num2), Math.Max(num3, num4)), Math.Max(num5, num6));
        // -1 means there is no forward hit: either the box lies wholly behind the start, or the
        // slab intervals do not overlap.
        if (num8 < 0f) {
            return -1f;
        }

        if (num7 > num8) {
            return -1f;
        }

        // A negative entry means the start is inside the box, so the exit distance is returned and
        // callers still see a positive value.
        if (num7 < 0f) {
            return num8;
        }

        return num7;
    }
}
