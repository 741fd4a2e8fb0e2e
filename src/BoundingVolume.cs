/// <summary>
/// Holds an axis-aligned box between StartCorner and EndCorner and answers geometric queries
/// against it: whether a point lies strictly inside, whether another box or a triangle overlaps it,
/// and at what ray parameter a ray first enters it. The triangle query is a separating-axis test:
/// OverlapsTriangle builds candidate axes, the two Project overloads turn the box and the triangle
/// into intervals on each axis, and OverlapsOnAxis compares those intervals. The point and box-box
/// tests assume StartCorner is componentwise no greater than EndCorner.
/// </summary>
public sealed class BoundingVolume : Visitor
{
    public Vector33 EndCorner;

    public Vector33 StartCorner;

    public BoundingVolume(Vector33 start, Vector33 end)
    {
        StartCorner = start;
        EndCorner = end;
    }

    /// <summary>
    /// Every comparison is strict, so a point exactly on a face, edge or corner counts as outside.
    /// With corners (0,0,0) and (1,1,1), the point (1,0.5,0.5) fails the first check.
    /// </summary>
    public override bool HitTest(Vector33 point)
    {
        if (!(point.X < EndCorner.X))
        {
            return false;
        }
        if (!(point.Y < EndCorner.Y))
        {
            return false;
        }
        if (!(point.Z < EndCorner.Z && point.X > StartCorner.X && point.Y > StartCorner.Y))
        {
            return false;
        }
        return point.Z > StartCorner.Z;
    }

    public override bool Contains(ref Vector33 point)
    {
        if (!(point.X < EndCorner.X))
        {
            return false;
        }
        if (!(point.Y < EndCorner.Y))
        {
            return false;
        }
        if (!(point.Z < EndCorner.Z && point.X > StartCorner.X && point.Y > StartCorner.Y))
        {
            return false;
        }
        return point.Z > StartCorner.Z;
    }

    public override bool OverlapsTriangle(Extents triangle)
    {
        Vector33 edge0 = triangle.CornerPoints[1] - triangle.CornerPoints[0];
        Vector33 edge1 = triangle.CornerPoints[2] - triangle.CornerPoints[1];
        Vector33 edge2 = triangle.CornerPoints[0] - triangle.CornerPoints[2];
        // There are thirteen candidate axes: three box face normals, the triangle normal, and each
        // box axis crossed with each triangle edge. An edge parallel to a box axis, or a
        // degenerate triangle, gives a zero vector. Every point then projects to 0, both intervals
        // contain 0, and that axis can never separate.
        Vector33[] axes = new Vector33[13]
        {
            Vector33.UnitX, Vector33.UnitY, Vector33.UnitZ, Vector33.Cross(edge0, edge1), Vector33.Cross(Vector33.UnitX, edge0), Vector33.Cross(Vector33.UnitX, edge1), Vector33.Cross(Vector33.UnitX, edge2), Vector33.Cross(Vector33.UnitY, edge0), Vector33.Cross(Vector33.UnitY, edge1), Vector33.Cross(Vector33.UnitY, edge2), Vector33.Cross(Vector33.UnitZ, edge0), Vector33.Cross(Vector33.UnitZ, edge1), Vector33.Cross(Vector33.UnitZ, edge2)
        };
        // The loop stops at the first axis where OverlapsOnAxis reports no overlap and returns
        // false; if every axis overlaps, the loop runs out and true is returned.
        for (int i = 0; i < 13; i++)
        {
            if (!OverlapsOnAxis(this, triangle, axes[i]))
            {
                return false;
            }
        }
        return true;
    }

    private bool OverlapsOnAxis(BoundingVolume box, Extents triangle, Vector33 axis)
    {
        FloatRange boxRange = Project(box, axis);
        FloatRange triangleRange = Project(triangle, axis);
        // Intervals that only touch count as overlapping, so a triangle lying on a box face is
        // reported as overlapping.
        return triangleRange.Min <= boxRange.Max && boxRange.Min <= triangleRange.Max;
    }

    private FloatRange Project(Extents triangle, Vector33 axis)
    {
        FloatRange result = default(FloatRange);
        result.Min = Vector33.Dot(axis, triangle.CornerPoints[0]);
        result.Max = result.Min;
        for (int i = 1; i < 3; i++)
        {
            float projection = Vector33.Dot(axis, triangle.CornerPoints[i]);
            result.Min = System.Math.Min(result.Min, projection);
            result.Max = System.Math.Max(result.Max, projection);
        }
        return result;
    }

    private FloatRange Project(BoundingVolume box, Vector33 axis)
    {
        Vector33 start = box.StartCorner;
        Vector33 end = box.EndCorner;
        Vector33[] corners = new Vector33[8]
        {
            new Vector33(start.X, end.Y, end.Z), new Vector33(start.X, end.Y, start.Z), new Vector33(start.X, start.Y, end.Z), new Vector33(start.X, start.Y, start.Z), new Vector33(end.X, end.Y, end.Z), new Vector33(end.X, end.Y, start.Z), new Vector33(end.X, start.Y, end.Z), new Vector33(end.X, start.Y, start.Z)
        };
        FloatRange result = default(FloatRange);
        result.Min = Vector33.Dot(axis, corners[0]);
        result.Max = result.Min;
        for (int i = 1; i < 8; i++)
        {
            float projection = Vector33.Dot(axis, corners[i]);
            result.Min = ((projection < result.Min) ? projection : result.Min);
            result.Max = ((projection > result.Max) ? projection : result.Max);
        }
        return result;
    }

    /// <summary>
    /// These comparisons are inclusive, unlike the point test, so boxes that share only a face,
    /// edge or corner still hit.
    /// </summary>
    public override bool HitTest(BoundingVolume other)
    {
        if (EndCorner.X < other.StartCorner.X)
        {
            return false;
        }
        if (StartCorner.X > other.EndCorner.X)
        {
            return false;
        }
        if (EndCorner.Y < other.StartCorner.Y)
        {
            return false;
        }
        if (StartCorner.Y > other.EndCorner.Y)
        {
            return false;
        }
        if (EndCorner.Z < other.StartCorner.Z)
        {
            return false;
        }
        if (StartCorner.Z > other.EndCorner.Z)
        {
            return false;
        }
        return true;
    }

    public float RayHitDistance(InverseRay ray)
    {
        // This uses the slab method. Each pair gives the ray parameters, in multiples of
        // Direction, where the ray crosses one axis's two planes. Entry is the largest per-axis
        // minimum and exit the smallest per-axis maximum. With origin (0,0,0), direction (1,1,1)
        // and corners (2,2,2) and (4,4,4), every axis gives 2 and 4, so nearest is 2.
        float startX = (StartCorner.X - ray.Origin.X) / ray.Direction.X;
        float endX = (EndCorner.X - ray.Origin.X) / ray.Direction.X;
        float startY = (StartCorner.Y - ray.Origin.Y) / ray.Direction.Y;
        float endY = (EndCorner.Y - ray.Origin.Y) / ray.Direction.Y;
        float startZ = (StartCorner.Z - ray.Origin.Z) / ray.Direction.Z;
        float endZ = (EndCorner.Z - ray.Origin.Z) / ray.Direction.Z;
        float nearest = System.Math.Max(System.Math.Max(System.Math.Min(startX, endX), System.Math.Min(startY, endY)), System.Math.Min(startZ, endZ));
        float farthest = System.Math.Min(System.Math.Min(System.Math.Max(startX, endX), System.Math.Max(startY, endY)), System.Math.Max(startZ, endZ));
        // A negative exit means the whole box lies behind the origin.
        if (farthest < 0f)
        {
            return -1f;
        }
        // When entry comes after exit, the per-axis intervals never overlap, so the ray misses.
        if (nearest > farthest)
        {
            return -1f;
        }
        // The origin is inside the box, so the exit parameter is returned instead.
        if (nearest < 0f)
        {
            return farthest;
        }
        return nearest;
    }
}
