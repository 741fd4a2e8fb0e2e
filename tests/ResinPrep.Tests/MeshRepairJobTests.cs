using System;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class MeshRepairJobTests
{
    /// <summary>The counts in the mesh errors panel's rows: naked edges, planar holes, non-planar holes, non-manifold edges, intersecting faces, inverted normals, degenerate faces, duplicate faces, disjoint parts.</summary>
    internal static string[] Counts(MeshErrorsPanel panel) =>
        PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).OfType<IOptionItem>().Select(i => i.GetTitle()).ToArray();

    [Fact]
    public void MeshDiagnosisFromItsToolbarButtonCountsTheFlatHoleOfTheSelectedOpenCube() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // A cube without its top (faces 2 and 3).
        MeshModel mesh = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).GetMeshes()[0];
        mesh.SetTriangles(mesh.Triangles.Where((t, i) => i != 2 && i != 3).ToArray());
        ToolbarClickJobTests4.ClickToolbar<MeshDiagnosisCommand>();
        var panel = Assert.IsType<MeshErrorsPanel>(window.GetActiveTool());
        Assert.All(Counts(panel), c => Assert.Equal("0", c));
        panel.TriggerSecondaryAction();
        // The run ends on its own thread, the panel's end on the window's: the panel writes the counts last, the disjoint parts row at the very end.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return Counts(panel).Last() != "0"; }, 20000));
        // Four naked edges round one planar hole, in one piece.
        Assert.Equal(new[] { "4", "1", "0", "0", "0", "0", "0", "0", "1" }, Counts(panel));
    });

    [Fact]
    public void TheEyeOfTheNakedEdgesRowShowsThemInTheViewUntilTheDiagnosisCloses() => WindowJobTests.WithShownWindow((window, form) =>
    {
        WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        ToolbarClickJobTests4.ClickToolbar<MeshDiagnosisCommand>();
        var panel = Assert.IsType<MeshErrorsPanel>(window.GetActiveTool());
        var eye = PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).OfType<ClickableImageBox>().Single(b => MeshDefect.NakedEdge.Equals(b.GetTag()));
        typeof(System.Windows.Forms.Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(eye, new object[] { EventArgs.Empty });
        Assert.True(SceneState.ShowNakedEdges);
        Assert.False(SceneState.ShowPlanarHoles);
        window.CloseActiveTool();
        Assert.False(SceneState.ShowNakedEdges);
    });

    [Fact]
    public void AHoleOverTwoSidesOfACubeIsANonPlanarHole() => WindowJobTests.WithMainWindow(window =>
    {
        // The top (faces 2 and 3) and the front (faces 4 and 5) taken out: one hole bent over an edge.
        MeshModel mesh = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).GetMeshes()[0];
        mesh.SetTriangles(mesh.Triangles.Where((t, i) => i < 2 || i > 5).ToArray());
        mesh.CheckEdges();
        Assert.Equal(6, mesh.SelectedEdges.Count);
        Assert.Empty(mesh.ContourLoops);
        Assert.Equal(6, Assert.Single(mesh.ClosedContours).Count);
    });

    /// <summary>An imported cube without its top (faces 2 and 3), its neighbours found again as the import does.</summary>
    private static RenderContext OpenTopCube()
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        var mesh = (FaceMesh)cube.GetMeshes().First();
        mesh.SetTriangles(mesh.GetTriangles().Where((t, i) => i != 2 && i != 3).ToArray());
        mesh.AssignNeighbors(0, 100, false);
        return cube;
    }

    [Fact]
    public void RepairOpenEdgesFromItsToolbarButtonPreviewsAndFillsTheOpenTopOfACubeAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = OpenTopCube();
        ToolbarClickJobTests4.ClickToolbar<MeshRepairTool>();
        Assert.IsType<PathRoutingView>(AppHost.GetToolHost().PeekActiveTool());
        // The panel previews the fill of the open part in the view: two triangles over the square hole.
        Assert.Equal(2, view.OverlayMesh.GetTriangleCount());
        Assert.All(view.OverlayMesh.GetTriangles().SelectMany(t => new[] { t.GetVertexA2(), t.GetVertexB2(), t.GetVertexC() }), v => Assert.Equal(10f, v.Z));
        var inputs = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
        // Applied: the part's mesh is closed by two faces facing out of the top (their corners smoothed in, as the panel's smoothing is on), the preview
        // is empty; one undo step puts the open mesh back.
        Mesh repaired = cube.GetMeshes().First();
        Assert.Equal(12, repaired.GetTriangleCount());
        Assert.All(repaired.GetTriangles().Skip(10), t => Assert.True(t.Normal.Z > 0.8f));
        Assert.Equal(0, view.OverlayMesh.GetTriangleCount());
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Equal(10, cube.GetMeshes().First().GetTriangleCount());
    });

    [Fact]
    public void RepairOpenEdgesPreviewsNoFillWhereTheHoleCornersAreWiderThanTheMaxAngle() => SceneJobTests.InShownWindow(view =>
    {
        OpenTopCube();
        ToolbarClickJobTests4.ClickToolbar<MeshRepairTool>();
        // The square hole's corners are right angles: a max angle of 80 degrees fills none of them.
        var inputs = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        ((IFloatItem)inputs.OfType<UnitInputBox>().Single()).Ratio(80f);
        Assert.Equal(0, view.OverlayMesh.GetTriangleCount());
    });
}
