using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SceneViewJobTests
{
    [Fact]
    public void ExtrudeOpenHolesWallsTheOpenBottomOfALiftedCubeDownToThePlateAndCapsItAsOneUndoStep() => WindowJobTests.WithMainWindow(window =>
    {
        // A cube from z 5 to 15 without its two bottom facets: one open loop of four edges at z 5, selected.
        ObjectGroup cube = SelectedCube(2, out MeshModel mesh);
        new ExtrudeOpenHolesCommand().RaiseChanged();
        Assert.IsType<LineEditorPanel>(window.GetActiveTool()).TriggerSecondaryAction();

        // Ten facets, two wall facets per open edge, two cap facets: no open edge is left, the part reaches the plate.
        MeshModel closed = Assert.Single(cube.GetMeshes());
        Assert.Equal(10 + 8 + 2, closed.Triangles.Length);
        closed.ComputeContours();
        Assert.Empty(closed.ClosedContours.Concat(closed.ContourLoops));
        // Walls and cap wound as the cube's facets: every edge is run once each way, so all facets face outward.
        var edges = closed.Triangles.SelectMany(t => Enumerable.Range(0, 3).Select(k => (t.VertexIndices[k], t.VertexIndices[(k + 1) % 3]))).ToList();
        Assert.All(edges, e => Assert.Contains((e.Item2, e.Item1), edges));
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 15f }, SceneJobTests.Box(cube));
        new UndoCommand().Run(new string[0]);
        Assert.Same(mesh, Assert.Single(cube.GetMeshes()));
        window.CloseActiveTool();
    });

    /// <summary>A cube from z 5 to 15 without its first facets, in the scene and selected.</summary>
    private static ObjectGroup SelectedCube(int skip, out MeshModel mesh)
    {
        mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f }).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Skip(skip).Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcBounds();
        var cube = new ObjectGroup("cube");
        cube.GetMeshes().Add(mesh);
        cube.ResetDisplay();
        cube.Select(0u);
        SceneState.stlObjects.Add(cube);
        return cube;
    }

    [Fact]
    public void ExtrudeHolesOfTheMeshToolbarLeavesAClosedCubeAsItIs() => WindowJobTests.WithMainWindow(window =>
    {
        ObjectGroup cube = SelectedCube(0, out MeshModel mesh);
        int steps = SceneState.undoHistory.GetCount();
        new ExtrudeHolesCommand().RaiseChanged();
        Assert.IsType<LineEditorPanel>(window.GetActiveTool()).TriggerSecondaryAction();
        // No open loop, no extrusion: the part keeps its mesh and no undo step is added.
        Assert.Same(mesh, Assert.Single(cube.GetMeshes()));
        Assert.Equal(steps, SceneState.undoHistory.GetCount());
        window.CloseActiveTool();
    });

    [Fact]
    public void PointAndIntersectionViewModesChangeTheSupportDrawingMode()
    {
        DisplayMode2 before = SceneState.displayMode;
        try
        {
            // The toolbar's mode commands; the support drawing (and the shaders it hands the mode to) reads SupportLattice.GetDisplayMode.
            ElementBase2 points = AppHost.secondaryItem, intersection = AppHost.quaternaryItem;
            points.RaiseChanged();
            Assert.Equal(DisplayState.Lines, SupportLattice.GetDisplayMode());
            intersection.RaiseChanged();
            Assert.Equal(DisplayState.SeeThrough, SupportLattice.GetDisplayMode());
            Assert.False(points.IsReadOnly());
            intersection.RaiseChanged();
            Assert.Equal(DisplayState.Normal, SupportLattice.GetDisplayMode());
        }
        finally { SceneState.displayMode = before; }
    }
}
