using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FCore.objects;
using Xunit;

/// <summary>Collision detection of the 3D view: the part overlay's faces that cut another part (what its DrawLabels draws in red).</summary>
[Collection(nameof(PrinterJobTests))]
public class CollisionJobTests
{
    internal static HashSet<int> Marked(ObjectOverlay overlay) =>
        (HashSet<int>)typeof(ObjectOverlay).GetField("collidingFaces", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(overlay);

    [Fact]
    public void TheViewToolbarToggleMarksTheFacesWhereTwoCubesOverlapAndNoneOfAPartApart() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup first = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        ObjectGroup second = WindowJobTests.SelectedCube(new[] { 6f, 3f, 2f }, new[] { 16f, 13f, 12f });
        ObjectGroup apart = WindowJobTests.SelectedCube(new[] { 30f, 0f, 0f }, new[] { 40f, 10f, 10f });
        CommandRegistry.ViewCommand26.Execute();
        // The first cube's faces that cut the second lie on its far sides, the second's on its near sides.
        Assert.All(new[] { (first, new Vector3(10f, 10f, 10f)), (second, new Vector3(6f, 3f, 2f)) }, p =>
        {
            Assert.NotEmpty(Marked(p.Item1.overlay));
            Assert.All(Marked(p.Item1.overlay), face =>
            {
                MeshModel mesh = p.Item1.GetMeshes()[0];
                var corners = Enumerable.Range(0, 3).Select(i => mesh.GetTransformedVertex(mesh.GetTriangles()[face].Indices[i])).ToList();
                Assert.True(corners.All(c => c.X == p.Item2.X) || corners.All(c => c.Y == p.Item2.Y) || corners.All(c => c.Z == p.Item2.Z));
            });
        });
        Assert.Empty(Marked(apart.overlay));
        // Off: the parts' overlays are made current with nothing marked.
        CommandRegistry.ViewCommand26.Execute();
        Assert.All(new[] { first, second, apart }, part => Assert.Empty(Marked(part.overlay)));
    });

    [Fact]
    public void ACubeIsMarkedWhereItCutsAPartWhoseFacesSitInTheChildrenOfItsOctree() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        // One part of three boxes, 36 faces: more than an octree leaf keeps, so each box goes down into its own octant
        // and the root keeps none, while the cube's 12 faces stay in its root. The first box pokes into the cube's corner.
        var corners = new List<Vector3>();
        var faces = new List<Triangle2>();
        foreach (var (min, max) in new[] { (new[] { 8f, 8f, 8f }, new[] { 12f, 12f, 12f }), (new[] { 40f, 40f, 40f }, new[] { 44f, 44f, 44f }), (new[] { 40f, 8f, 8f }, new[] { 44f, 12f, 12f }) })
        {
            int first = corners.Count;
            corners.AddRange(BinaryStlBox.Corners(min, max).Select(c => new Vector3(c[0], c[1], c[2])));
            faces.AddRange(BinaryStlBox.Faces.Select(f => new Triangle2(first + f[0], first + f[1], first + f[2], default(Vector3))));
        }
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(corners.ToArray());
        mesh.SetTriangles(faces.ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var boxes = new ObjectGroup("boxes");
        boxes.GetMeshes().Add(mesh);
        boxes.ResetDisplay();
        boxes.Select(0u);
        SceneState.stlObjects.Add(boxes);
        SceneState.GetSettings().CollisionDetection = true;
        cube.UpdateCollisions();
        Assert.NotEmpty(Marked(cube.overlay));
    });

    [Fact]
    public void APartIsMarkedWhereItWasMovedToNotWhereItsMeshWasBuilt() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup still = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        ObjectGroup moved = WindowJobTests.SelectedCube(new[] { 30f, 0f, 0f }, new[] { 40f, 10f, 10f });
        SceneState.GetSettings().CollisionDetection = true;
        still.UpdateCollisions();
        Assert.Empty(Marked(still.overlay));
        // Moved by its transform (the vertices keep their place) onto the still cube: x 30..40 becomes 5..15.
        moved.SetAllShapesPosition(Matrix4.CreateTranslation(-25f, 0.5f, 0.5f));
        still.UpdateCollisions();
        Assert.NotEmpty(Marked(still.overlay));
    });
}
