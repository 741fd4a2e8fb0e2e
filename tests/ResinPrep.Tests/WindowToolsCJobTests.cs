using System;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The window's hollowing, smoothing and extrude-holes buttons act on a part opened as the start argument (AppSettings' part list).</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowToolsCJobTests
{
    private static int Triangles(RenderContext part) => part.GetMeshList().Sum(m => m.GetTriangles().Length);

    // The STL opened in the shown window as its start argument opens it; the part the window lists.
    private static RenderContext OpenedAtStart(string stl)
    {
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        SliceJobTests.OpenAtStart(stl);
        File.Delete(stl);
        return Assert.Single(AppSettings.LoadedModels);
    }

    // The box from min to max as BinaryStlBox writes it, without the facets given (50 bytes each after the 84-byte head).
    internal static string OpenBox(float[] min, float[] max, params int[] skipped)
    {
        string path = BinaryStlBox.Write(min, max);
        byte[] stl = File.ReadAllBytes(path);
        var facets = Enumerable.Range(0, BinaryStlBox.Faces.Length).Where(i => !skipped.Contains(i)).SelectMany(i => stl.Skip(84 + 50 * i).Take(50));
        File.WriteAllBytes(path, stl.Take(80).Concat(BitConverter.GetBytes((uint)(BinaryStlBox.Faces.Length - skipped.Length))).Concat(facets).ToArray());
        return path;
    }

    private static System.Windows.Forms.Control[] PanelControls() => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).ToArray();

    // In the shown window, with the platform services the start puts in place (they make the brush's cursor); the tool ended after.
    private static void InWindow(Action body) => SceneJobTests.InShownWindow(view =>
    {
        CommandRouter router = AppStartup.GetCommandRouter();
        AppStartup.SetCommandRouter(new CommandRouter());
        try { body(); }
        finally { AppSettings.ResetTool(); AppHost.GetToolHost().CloseActiveTool(); AppStartup.SetCommandRouter(router); }
    });

    // Clicks the open panel's apply button and waits for its undo step.
    private static void Apply()
    {
        int steps = AppSettings.UndoStack.GetCount();
        PrinterJobTests.Click(PanelControls().OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return AppSettings.UndoStack.GetCount() == steps + 1; }, 60000));
    }

    [Fact]
    public void HollowingFromItsToolbarButtonWithThePanelsDefaultsGivesTheOpenedCubeAnInnerShellAtItsWallThickness() => InWindow(() =>
    {
        RenderContext cube = OpenedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f }));
        // As a click on it in the part list selects it.
        cube.Select(0u);
        ToolbarClickJobTests4.ClickToolbar<HollowingCommand>();
        Assert.IsType<ScanSettingsPage>(AppHost.GetToolHost().PeekActiveTool());
        // Every setting as the panel opens: a 1 mm wall, the mesh reduction ticked (by 20 %).
        Assert.Equal(1f, PanelControls().OfType<UnitInputBox>().Single(f => f.Label() == ResourceStrings.GetString(1582389605)).Ratio());
        Assert.True(PanelControls().OfType<HoverCheckBox>().Single(c => c.Name == ResourceStrings.GetString(1582389556)).Checked);
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, Apply));
        // The cube, opened centred on the plate, keeps its 8 corners; every other vertex is the shell's (24296 facets less 20 %), 1 mm inside each face.
        Mesh hollow = Assert.Single(cube.GetMeshList());
        Assert.Equal(12 + 19436, Triangles(cube));
        var shell = hollow.GetWorldVertices().Where(p => Math.Abs(p.X) < 9.99f && Math.Abs(p.Y) < 9.99f && p.Z > 0.01f && p.Z < 19.99f).ToList();
        Assert.Equal(hollow.GetVertices().Length - 8, shell.Count);
        Assert.Equal(new[] { -9f, -9f, 1f, 9f, 9f, 19f }, new[] { shell.Min(p => p.X), shell.Min(p => p.Y), shell.Min(p => p.Z), shell.Max(p => p.X), shell.Max(p => p.Y), shell.Max(p => p.Z) }.Select(v => (float)Math.Round(v, 2)));
        Assert.Equal(new[] { -10f, -10f, 0f, 10f, 10f, 20f }, SceneJobTests.Box(cube));
        AppSettings.UndoStack.Undo();
        Assert.Equal(12, Triangles(cube));
    });

    [Fact]
    public void SmoothingFromItsToolbarButtonSmoothsTheBrushedFacetOfTheOpenedCubeAndKeepsItsSize() => InWindow(() =>
    {
        RenderContext cube = OpenedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f }));
        ToolbarClickJobTests4.ClickToolbar<MeshSmoothCommand>();
        Assert.IsType<SupportTool>(AppSettings.ActiveMode);
        Assert.IsType<SmoothingPanel>(AppHost.GetToolHost().PeekActiveTool());
        // The brush over top facet 2 (corners 4, 5, 6), as the brush tool publishes the facets under it: each corner moves to
        // the mean of its neighbours (corner 4, at -10, -10, 20 on the centred cube, to the mean of 0, 3, 5, 6 and 7).
        EventBus.Instance().Register(new CrpListWrapper(new System.Collections.Generic.List<Triangle> { cube.GetMeshList().First().CreateFaceTriangle(2, cube.Id) }));
        Vector3[] corners = cube.GetMeshList().First().GetWorldVertices();
        Assert.Equal(new[] { -2f, 2f, 12f, 0f, -5f, 10f, 2f, -2f, 12f }, corners.Skip(4).Take(3).SelectMany(c => new[] { c.X, c.Y, c.Z }).Select(v => (float)Math.Round(v, 2)));
        // Corner 7 and the bottom still span the cube: its size and facets stay.
        Assert.Equal(new[] { -10f, -10f, 0f, 10f, 10f, 20f }, SceneJobTests.Box(cube));
        Assert.Equal(12, Triangles(cube));
        AppSettings.UndoStack.Undo();
        Vector3 corner = cube.GetMeshList().First().GetWorldVertices()[4];
        Assert.Equal(new[] { -10f, -10f, 20f }, new[] { corner.X, corner.Y, corner.Z }.Select(v => (float)Math.Round(v, 2)));
    });

    [Fact]
    public void ExtrudeHolesFromItsToolbarButtonExtrudesTheOpenBottomOfTheOpenedBoxDownToThePlateAndClosesIt() => InWindow(() =>
    {
        // A 10 mm box without its two bottom facets (one open hole), lifted 5 mm off the plate by the move tool.
        RenderContext box = OpenedAtStart(OpenBox(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }, 0, 1));
        CommandRegistry.Transform.RaiseChanged();
        var move = PrinterJobTests.Controls((System.Windows.Forms.Control)((SettingsPanelBase)AppHost.GetToolHost().PeekActiveTool()).node).ToList();
        move.OfType<UnitInputBox>().Single(f => f.Label() == "moveStepZ").Ratio(5f);
        PrinterJobTests.Click(move.OfType<ImageButton>().Where(b => ((IImageItem)b).Heading() == ResourceStrings.GetString(1582384916)).First());
        ToolbarClickJobTests4.ClickToolbar<ExtrudeHolesCommand2>();
        Assert.IsType<DrawingPanel>(AppHost.GetToolHost().PeekActiveTool());
        Apply();
        // The hole's rim is walled down to the plate (4 sides of 2 facets) and closed there (2 facets).
        Assert.Equal(new[] { -5f, -5f, 0f, 5f, 5f, 15f }, SceneJobTests.Box(box));
        Assert.Equal(20, Triangles(box));
        AppSettings.UndoStack.Undo();
        Assert.Equal(new[] { -5f, -5f, 5f, 5f, 5f, 15f }, SceneJobTests.Box(box));
        Assert.Equal(10, Triangles(box));
    });
}
