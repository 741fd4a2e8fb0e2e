/*
 * Tests rays and points against one triangle of a MeshModel, picked by triangleIndex. HitTest
 * intersects the ray with the triangle's plane and passes the hit point to ContainsPoint, which
 * compares cross products of the three vertices taken relative to that point. ContainsPoint,
 * HitTest and IsDegenerate read their vertices from Mesh, not from VertexA and VertexB, so Mesh
 * must be set before any of them is called.
 */
using SkiaSharp;

public partial struct MeshTriangle
{
    //Triangle Points
    public Vector33 VertexA;
    public Vector33 VertexB;
    public int triangleIndex;
    public MeshModel Mesh;
    private float tolerance;
    private Vector33 upNormal;
    private Vector33 downNormal;

    //Triangle constructor
    public MeshTriangle(Vector33 position1, Vector33 position2, int triangle, MeshModel mGeom)
    {
        VertexA = position1;
        VertexB = position2;
        triangleIndex = triangle;
        // Tolerance starts at -1 and both corner vectors start at zero until a caller sets them.
        SetTolerance(-1f);
        Mesh = mGeom;
        SetCornerB(Vector33.Zero);
        SetCornerC(Vector33.Zero);
    }

    public readonly float GetTolerance()
    {
        return tolerance;
    }

    public void SetTolerance(float alfa)
    {
        this.tolerance = alfa;
    }

    public readonly Vector33 GetCornerB()
    {
        return upNormal;
    }

    public void SetCornerB(Vector33 upNormal)
    {
        this.upNormal = upNormal;
    }

    public readonly Vector33 GetCornerC()
    {
        return downNormal;
    }

    public void SetCornerC(Vector33 downNormal)
    {
        this.downNormal = downNormal;
    }

    // Checks if the point lies on the triangle
    public bool ContainsPoint(Vector33 ray)
    {
        Vector33 v0 = Mesh.GetTriangleVertex(triangleIndex, 0);
        Vector33 v1 = Mesh.GetTriangleVertex(triangleIndex, 1);
        Vector33 v2 = Mesh.GetTriangleVertex(triangleIndex, 2);
        Vector33 v0p = v0 - ray;
        Vector33 v1p = v1 - ray;
        Vector33 v2p = v2 - ray;
        // Each cross product is the normal of the small triangle made by the point and one edge:
        // xp0 is for edge v1–v2, xp1 for v2–v0 and xp2 for v0–v1.
        Vector33 xp0 = Vector33.Cross(v1p, v2p);
        Vector33 xp1 = Vector33.Cross(v2p, v0p);
        Vector33 xp2 = Vector33.Cross(v0p, v1p);

        // A zero cross product means the point is collinear with that edge, so the answer depends
        // only on whether it projects onto the segment, and the other edges are not checked.
        if (xp2 == Vector33.Zero)
        {
            ArrowSegment tempTriangle = new ArrowSegment(v0, v1, SKColors.Red, null, 1.0f, false, false);
            if (tempTriangle.ProjectsOntoSegment(ray))
            {
                return true;
            }
            return false;
        }

        if (xp0 == Vector33.Zero)
        {
            ArrowSegment tempTriangle = new ArrowSegment(v1, v2, SKColors.Red, null, 1.0f, false, false);
            if (tempTriangle.ProjectsOntoSegment(ray))
            {
                return true;
            }
            return false;
        }

        if (xp1 == Vector33.Zero)
        {
            ArrowSegment tempTriangle = new ArrowSegment(v0, v2, SKColors.Red, null, 1.0f, false, false);
            if (tempTriangle.ProjectsOntoSegment(ray))
            {
                return true;
            }
            return false;
        }


        // For a point in the triangle's plane, all three normals are parallel. A negative dot
        // product means the point lies outside one edge, and the two checks against xp0 are enough
        // to show all three share a sign.
        if (Vector33.Dot(xp0, xp1) < 0)
        {
            return false;
        }
        if (Vector33.Dot(xp0, xp2) < 0)
        {
            return false;
        }
        return true;
    }

    //Gets the distance along the ray to this triangle, or -1 when it misses
    public float HitTest(InverseRay mRay)
    {
        // The plane comes from the triangle's normal and its first vertex. A negative hit time is
        // treated as a miss, so the method returns -1.
        var plane = new LightRay(Mesh.GetTriangleNormal(triangleIndex), Mesh.GetTriangleVertex(triangleIndex, 0));
        var dis = plane.RayHitTime(mRay);
        if (dis < 0)
            return -1;

        Vector33 ray = mRay.PointAt(dis);
        if (ContainsPoint(ray))
            return dis;
        return -1;
    }

    public bool IsDegenerate()
    {
        Vector33 v0 = Mesh.GetTriangleVertex(triangleIndex, 0);
        Vector33 v1 = Mesh.GetTriangleVertex(triangleIndex, 1);
        Vector33 v2 = Mesh.GetTriangleVertex(triangleIndex, 2);
        // Returns true when any two vertices compare equal. For example, when v0 == v1 the nested
        // checks are skipped. Three distinct collinear vertices return false.
        if (!(v0 == v1))
        {
            if (!(v1 == v2))
            {
                return v2 == v0;
            }
        }
        return true;
    }
}
