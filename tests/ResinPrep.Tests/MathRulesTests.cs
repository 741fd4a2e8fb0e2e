using System.Linq;
using Xunit;

public class MathRulesTests
{
    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.X, actual.X, 4);
        Assert.Equal(expected.Y, actual.Y, 4);
        Assert.Equal(expected.Z, actual.Z, 4);
    }

    [Fact]
    public void PointTransformsByScaleThenTranslationAndTheInverseTakesItBack()
    {
        Matrix4 m = Matrix4.CreateScale(2f) * Matrix4.CreateTranslation(1f, 2f, 3f);
        Vector3 p = new Vector3(1f, 1f, 1f);

        Vector3 moved = p * m;
        Near(new Vector3(3f, 4f, 5f), moved);
        Near(p, moved * Matrix4.Invert(m));
    }

    [Fact]
    public void CrossAndDotGiveTheTriangleNormalAndAngle()
    {
        Near(new Vector3(0f, 0f, 1f), Vector3.Cross(new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f)));
        Assert.Equal(11f, Vector3.Dot(new Vector3(1f, 2f, 3f), new Vector3(3f, 1f, 2f)));
        Assert.Equal(5f, new Vector3(3f, 4f, 0f).Length(), 5);

        Triangle t = new Triangle(new Vector3(0f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(0f, 2f, 0f));
        Near(new Vector3(0f, 0f, 1f), t.GetNormal());
    }

    [Fact]
    public void RayHitsTheTriangleWhereItCrossesItsPlaneAndNotBehindTheStart()
    {
        Triangle t = new Triangle(new Vector3(0f, 0f, 0f), new Vector3(4f, 0f, 0f), new Vector3(0f, 4f, 0f));

        Vector3? hit = GeometryIntersection.IntersectRayTriangle(t, new Ray(new Vector3(1f, 1f, 5f), new Vector3(0f, 0f, -1f)));
        Assert.True(hit.HasValue);
        Near(new Vector3(1f, 1f, 0f), hit.Value);

        Assert.Null(GeometryIntersection.IntersectRayTriangle(t, new Ray(new Vector3(1f, 1f, 5f), new Vector3(0f, 0f, 1f))));
    }

    [Fact]
    public void SegmentsThatCrossIntersectAndParallelOnesDoNot()
    {
        LongPoint a = new LongPoint(0, 0), b = new LongPoint(10, 10), c = new LongPoint(0, 10), d = new LongPoint(10, 0);
        Assert.True(Geometry.SegmentsIntersect(ref a, ref b, ref c, ref d));

        LongPoint e = new LongPoint(0, 5), f = new LongPoint(10, 15);
        Assert.False(Geometry.SegmentsIntersect(ref a, ref b, ref e, ref f));
    }

    [Fact]
    public void BoxAndSphereOverlapATriangleInsideThemAndNotOneFarAway()
    {
        var inside = new Extents { Corners = new[] { new Vector3(1f, 1f, 1f), new Vector3(3f, 1f, 1f), new Vector3(1f, 3f, 1f) } };
        var far = new Extents { Corners = new[] { new Vector3(21f, 21f, 21f), new Vector3(23f, 21f, 21f), new Vector3(21f, 23f, 21f) } };
        var box = new BoundingVolume(new Vector3(0f, 0f, 0f), new Vector3(10f, 10f, 10f));
        var sphere = new SphereBounds(new Vector3(1.5f, 1.5f, 1f), 1f);
        Assert.Equal(new[] { true, false, true, false }, new[] { box.OverlapsTriangle(inside), box.OverlapsTriangle(far), sphere.OverlapsTriangle(inside), sphere.OverlapsTriangle(far) });
    }

    [Fact]
    public void ComponentwiseMinKeepsTheSmallerAndMaxTheLargerComponents()
    {
        Point2D a = new Point2D(1d, 5d), b = new Point2D(3d, 2d);
        Assert.Equal(new[] { 1d, 2d, 3d, 5d }, new[] { a.ComponentwiseMin(b).X, a.ComponentwiseMin(b).Y, a.ComponentwiseMax(b).X, a.ComponentwiseMax(b).Y });
        Vector2 c = new Vector2(1f, 5f), d = new Vector2(3f, 2f);
        Assert.Equal(new[] { 1f, 2f, 3f, 5f }, new[] { c.ComponentwiseMin(d).X, c.ComponentwiseMin(d).Y, c.ComponentwiseMax(d).X, c.ComponentwiseMax(d).Y });
        // The bounds built on them still run from the lowest to the highest point.
        Interval bounds = GeometryUtil.GetBounds(new System.Collections.Generic.List<Point2D> { a, b }, 0d);
        Assert.Equal(new[] { 1d, 2d, 3d, 5d }, new[] { bounds.Start.X, bounds.Start.Y, bounds.End.X, bounds.End.Y });
    }

    [Fact]
    public void SubdivideMovesFacesIntoTheOctantsThatHoldThem()
    {
        NodeBase Face(float p) => new NodeBase(new Vector3(p + 1f), new Vector3(p), 0, new Vector3(p), 0u, Vector3.UnitZ, new Vector3(p), new Vector3(p + 1f, p, p), new Vector3(p, p + 1f, p + 1f));
        var node = new OctreeNode2(new DebugLabel(new Vector3(0f), new Vector3(8f)), new System.Collections.Generic.List<NodeBase> { Face(1f), Face(5f) });
        node.Subdivide();
        Assert.True(node.HasChildren());
        // The root keeps no face of its own.
        Assert.Empty(node.FilterItems(new VisitorBase()));
    }

    [Fact]
    public void AFrustumQueryFindsTheFaceOfAMovedMeshWhereTheFrustumStandsInTheWorld()
    {
        // 24 small faces in a row, so the tree splits them into its octants; the mesh is moved 100 along X.
        var faces = Enumerable.Range(0, 24).Select(i => new Triangle6(new Vector3(i, 0f, 0f), new Vector3(i + 0.5f, 0f, 0f), new Vector3(i, 0.5f, 0f))).ToList();
        var mesh = new Mesh(SkiaSharp.SKColors.Gray, faces);
        mesh.SetTransform(Matrix4.CreateTranslation(100f, 0f, 0f));
        var tree = new OctreeNode(new BoundingBox2(new Vector3(-1f), new Vector3(25f, 3f, 2f)), Enumerable.Range(0, 24).ToList());
        tree.Split(mesh, 0, null);
        Entity found = Assert.Single(tree.QueryShape(new Frustum(new Vector3(105.2f, 0.2f, 0f), Vector3.UnitZ, 0.1f, 2f), mesh));
        Assert.Equal(5, found.Index);
    }
}
