using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Supports and sprues as the program builds, saves and opens them.</summary>
[Collection(nameof(PrinterJobTests))]
public class SupportLeadJobTests : System.IDisposable
{
    // SupportJobTests' set-up: a machine with the program's default profiles selected in both layers, put back at the end.
    private readonly SupportJobTests supports = new SupportJobTests();

    public void Dispose() => supports.Dispose();

    [Fact]
    public void AutoSupportOfACubeAwayFromTheOriginGivesMeshesWithNoVertexAtTheOrigin() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 20f, 20f, 5f }, new[] { 30f, 30f, 15f }));
        new AutoSupportJob(null, null, new List<RenderContext> { cube }, AppSettings.GetSupportProfile(), false).RunSynchronously(true, true, true);
        // The support lattice's mesh holds its nodes', columns' and braces' copies of the shared primitives: each copy is counted
        // as the vertices it fills, so every vertex stands under the cube (none left over at (0, 0, 0)), and the feet (cones from
        // the plate) are among them.
        Vector3[] vertices = cube.GetChildren().OfType<ChildItem>().SelectMany(c => c.GetChildren()).OfType<Mesh>().SelectMany(m => m.GetVertices()).ToArray();
        Assert.All(vertices, v => Assert.InRange(v.X, 15f, 35f));
        Assert.Equal(0f, vertices.Min(v => v.Z), 3);
    });

    // An arm of a star sprue (CurveShape3, vertex 0 its start centre, then 9 rings of 8 vertices at MeshDetail 0): its radii at the
    // start, the middle and the end.
    private static float[] Radii(Connection arm)
    {
        Vector3[] v = ((CurveShape3)arm.GetShape()).GetVertices();
        return new[] { (v[1] - v[0]).Length(), (v[1 + 4 * 8] - (v[0] + v[v.Length - 1]) * 0.5f).Length(), (v[1 + 8 * 8] - v[v.Length - 1]).Length() }
            .Select(r => (float)System.Math.Round(r, 3)).ToArray();
    }

    [Fact]
    public void ProjectWithAStarSprueOpensWithItsArmsThickInTheMiddleAndItsSettingsStillResizeThem() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f }));
        // The star sprue tool's confirm (SprueSupport) on two picks of the underside: object nodes 1 wide, joint 2.5, arms 3 in the middle.
        var star = new SprueStarObject(cube, AppSettings.GetSettings().SprueStarInternalSettings);
        star.AddSprueSegments(new List<Vector3> { new Vector3(3f, 5f, 5f), new Vector3(7f, 5f, 5f) });
        new ModelCommand(cube, star).Execute();
        Assert.Equal(new[] { 0.5f, 1.5f, 1.25f }, Radii(star.Segments()[0]));
        string path = Path.Combine(Path.GetTempPath(), "prj_" + Path.GetRandomFileName() + ThemeConfig.GetMissingText());
        var opened = new ProjectFileDocument(null, null, path);
        try
        {
            FileJobTests.WithInScene(cube, null, () => FileJobTests.RunExport(new ProjectFileSaver(null, null, path, false)));
            opened.Run(true);
        }
        finally { File.Delete(path); }

        var back = Assert.IsType<SprueStarObject>(Assert.Single(Assert.Single(opened.importedObjects).GetChildren()));
        Assert.Equal(star.Segments().Select(Radii), back.Segments().Select(Radii));
        // The sprue's settings editor's step (OnSettingsChanged) on the reopened star: arms 4 in the middle, between the same ends.
        var settings = (FSprueStarInternalSettings)back.GetSettings().CreateInstance();
        settings.DiameterMiddle = 4f;
        back.OnSettingsChanged(settings);
        Connection arm = back.Segments()[0];
        Assert.Equal(new[] { 0.5f, 2f, 1.25f }, Radii(arm));
        Assert.Equal(new Vector3(3f, 5f, 5f), arm.GetShape().GetVertices()[0]);
    });

    [Fact]
    public void TheSupportDimensionsPanelsBraceHeightResizesTheBracesInOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // Two basic supports under the selected cube, the second braced to the first (BraceLayerJobTests' job).
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        AppHost.FindCommand(nameof(FSupportCommand)).RaiseChanged();
        BraceLayerJobTests.Click(cube, 3f, 5f, 20f);
        BraceLayerJobTests.Click(cube, 7f, 5f, 20f);
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
        float before = lattice.plates[0].Scale;
        int steps = SceneState.undoHistory.GetCount();
        try
        {
            // The support dimensions command (a left click on a support runs it) and its panel's brace height, typed in.
            AppHost.FindCommand(nameof(ToolPanelElement)).RaiseChanged();
            var panel = Assert.IsType<ChartRenderer2>(window.GetActiveTool());
            var height = (IFloatSettings)((System.Windows.Forms.Control)panel.Owner).Controls.Find("BraceHeight", true).Single();
            Assert.Equal(before, height.GetWidth(), 3);
            height.SetWidth(before + 1f);
            Assert.All(lattice.plates, brace => Assert.Equal(before + 1f, brace.Scale, 3));
            Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
            new UndoCommand().Run(new string[0]);
            Assert.All(lattice.plates, brace => Assert.Equal(before, brace.Scale, 3));
        }
        finally { window.CloseActiveTool(); }
    });
}
