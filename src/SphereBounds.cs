/*
 * A sphere, stored as a center and a radius, answers visitor queries: whether it contains a point,
 * touches a box or overlaps a triangle. Triangle queries share one separation test that tries the
 * face plane, then each vertex, then each edge. Box queries build six axis-aligned planes from the
 * box corners and test the center's signed distance to each against the radius.
 */
using System;

internal sealed class SphereBounds : Visitor
{
    private float radius;
    public Vector33 Center;

    public SphereBounds(Vector33 center, float radius)
    {
        SetRadius(radius);
        Center = center;
    }

    public float GetRadius()
    {
        return radius;
    }

    public void SetRadius(float value)
    {
        radius = value;
    }

    public SphereBounds Duplicate()
    {
        return (SphereBounds)CloneShallow();
    }

    protected override Visitor CloneShallow()
    {
        var copy = (SphereBounds)base.CloneShallow();
        copy.SetRadius(GetRadius());
        copy.Center = Center;
        return copy;
    }

    public override bool HitTest(Vector33 point)
    {
        // The comparison is strict, so a point exactly on the surface is not a hit.
        return (point - Center).LengthSquared() < GetRadius() * GetRadius();
    }

    public override bool HitTest(BoundingVolume box)
    {
        // A box counts as hit when the sphere crosses one of its faces or lies wholly inside it.
        if (IntersectsBoundingBox(box))
            return true;
        return IsInsideFrustum(box);
    }

    public override bool OverlapsTriangle(Extents triangle)
    {
        // True when no separating plane is found; IsTriangleClear below returns the opposite.
        return !IsSeparated(triangle.Normal, triangle.Vertices[0], triangle.Vertices[1], triangle.Vertices[2]);
    }

    public override bool IsTriangleClear(MeshTriangle triangle)
    {
        var mesh = triangle.Mesh;
        return IsSeparated(mesh.GetFaceNormal(triangle.Index), mesh.GetTriangleVertex(triangle.Index, 0), mesh.GetTriangleVertex(triangle.Index, 1), mesh.GetTriangleVertex(triangle.Index, 2));
    }

    /// <summary>
    /// Works in coordinates centered on the sphere and returns true once any plane is shown to
    /// split sphere and triangle, comparing squared values so no square roots are taken.
    /// </summary>
    private bool IsSeparated(Vector33 normal, Vector33 vertex0, Vector33 vertex1, Vector33 vertex2)
    {
        var a = vertex0 - Center;
        var b = vertex1 - Center;
        var c = vertex2 - Center;
        var r = GetRadius();
        var rr = r * r;

        // Signed distance of the center from the triangle's plane, scaled by the normal's length.
        // With radius 1, center at the origin and the triangle on z = 2 with normal (0,0,1), this
        // gives 2, and 4 > 1 reports separation.
        var planeDistance = Vector33.Dot(a, normal);
        if (planeDistance * planeDistance > rr)
            return true;

        var aa = Vector33.Dot(a, a);
        var ab = Vector33.Dot(a, b);
        var ac = Vector33.Dot(a, c);
        var bb = Vector33.Dot(b, b);
        var bc = Vector33.Dot(b, c);
        var cc = Vector33.Dot(c, c);

        // Vertex A separates when it is outside the sphere and both other vertices lie beyond the
        // plane through A at right angles to A, since ab > aa means Dot(a, b - a) > 0.
        var outsideA = aa > rr && ab > aa && ac > aa;
        var outsideB = bb > rr && ab > bb && bc > bb;
        var outsideC = cc > rr && ac > cc && bc > cc;
        if (outsideA || outsideB || outsideC)
            return true;

        var edgeAB = b - a;
        var edgeBC = c - b;
        var edgeCA = a - c;
        var projAB = ab - aa;
        var projBC = bc - bb;
        var projCA = ac - cc;
        var lenAB = Vector33.Dot(edgeAB, edgeAB);
        var lenBC = Vector33.Dot(edgeBC, edgeBC);
        var lenCA = Vector33.Dot(edgeCA, edgeCA);
        // qAB is the closest point to the center on line AB, times lenAB, so the scaled comparison
        // below avoids a division.
        var qAB = a * lenAB - projAB * edgeAB;
        var qBC = b * lenBC - projBC * edgeBC;
        var qCA = c * lenCA - projCA * edgeCA;
        var oppositeAB = c * lenAB - qAB;
        var oppositeBC = a * lenBC - qBC;
        var oppositeCA = b * lenCA - qCA;

        // An edge separates when its line passes farther than r from the center and the third
        // vertex lies on the far side of the plane through that closest point.
        var outsideEdgeAB = Vector33.Dot(qAB, qAB) > rr * lenAB * lenAB && Vector33.Dot(qAB, oppositeAB) > 0f;
        var outsideEdgeBC = Vector33.Dot(qBC, qBC) > rr * lenBC * lenBC && Vector33.Dot(qBC, oppositeBC) > 0f;
        var outsideEdgeCA = Vector33.Dot(qCA, qCA) > rr * lenCA * lenCA && Vector33.Dot(qCA, oppositeCA) > 0f;
        return outsideEdgeAB || outsideEdgeBC || outsideEdgeCA;
    }

    public bool TestNegativeSide(LightRay plane)
    {
        // True only when the center lies more than the radius on the negative side of the plane.
        return -plane.DistanceTo(Center) > GetRadius();
    }

    public bool TestPositiveSide(LightRay plane)
    {
        return plane.DistanceTo(Center) > GetRadius();
    }

    public bool TestWithinSlab(LightRay plane)
    {
        // True when the center is within the radius of the plane on either side, so the sphere
        // touches it.
        return Math.Abs(plane.DistanceTo(Center)) <= GetRadius();
    }

    public bool IsInsideFrustum(BoundingVolume box)
    {
        // Each plane sits on a face, with its normal pointing away from the box when StartCorner
        // is the minimum corner.
        var minX = new LightRay(-1f * Vector33.UnitX, box.StartCorner);
        var maxX = new LightRay(Vector33.UnitX, box.EndCorner);
        var minY = new LightRay(-1f * Vector33.UnitY, box.StartCorner);
        var maxY = new LightRay(Vector33.UnitY, box.EndCorner);
        var minZ = new LightRay(-1f * Vector33.UnitZ, box.StartCorner);
        var maxZ = new LightRay(Vector33.UnitZ, box.EndCorner);

        // The sphere is wholly inside only when all six planes put the center more than the radius
        // on their negative side.
        return TestNegativeSide(minX)
            && TestNegativeSide(maxX)
            && TestNegativeSide(maxZ)
            && TestNegativeSide(minZ)
            && TestNegativeSide(minY)
            && TestNegativeSide(maxY);
    }

    public bool IntersectsBoundingBox(BoundingVolume box)
    {
        var minX = new LightRay(-1f * Vector33.UnitX, box.StartCorner);
        var maxX = new LightRay(Vector33.UnitX, box.EndCorner);
        var minY = new LightRay(-1f * Vector33.UnitY, box.StartCorner);
        var maxY = new LightRay(Vector33.UnitY, box.EndCorner);
        var minZ = new LightRay(-1f * Vector33.UnitZ, box.StartCorner);
        var maxZ = new LightRay(Vector33.UnitZ, box.EndCorner);

        var insideMinY = !TestPositiveSide(minY);
        var insideMaxY = !TestPositiveSide(maxY);
        var insideMinX = !TestPositiveSide(minX);
        var insideMaxX = !TestPositiveSide(maxX);
        var insideMaxZ = !TestPositiveSide(maxZ);
        var insideMinZ = !TestPositiveSide(minZ);

        // A face is touched when the sphere reaches its plane and the center stays within the
        // radius of the four planes around that face.
        if (TestWithinSlab(maxZ) && insideMinY && insideMaxY && insideMinX && insideMaxX)
            return true;
        if (TestWithinSlab(minZ) && insideMinY && insideMaxY && insideMinX && insideMaxX)
            return true;
        if (TestWithinSlab(minY) && insideMaxZ && insideMinZ && insideMinX && insideMaxX)
            return true;
        if (TestWithinSlab(maxY) && insideMaxZ && insideMinZ && insideMinX && insideMaxX)
            return true;
        if (TestWithinSlab(minX) && insideMaxZ && insideMinZ && insideMinY && insideMaxY)
            return true;
        if (TestWithinSlab(maxX) && insideMaxZ && insideMinZ && insideMinY && insideMaxY)
            return true;
        return false;
    }
}
