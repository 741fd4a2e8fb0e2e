using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's join supports, slice curves to mesh and shallow parts buttons on the part opened as the start argument.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowViewSlotJobTests
{
    private static int Facets(RenderContext part) => part.GetMeshList().Sum(m => m.GetTriangles().Length);

    /// <summary>The file given as the start argument, opened as the window's start opens it, and selected.</summary>
    private static RenderContext OpenedAtStart(string file) => SliceJobTests.SelectedAtStart(file).Single();

    [Fact]
    public void JoinSupportsFromItsToolbarButtonJoinsTheOpenedCubesSelectedSupportsIntoItsMeshAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = OpenedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f }));
        var colour = cube.GetMeshList()[0].GetColor();
        // Supports from the support panel's Generate (the cube stands on them 8 mm above the plate).
        WindowSupportDeleteJobTests.GenerateSupports(cube);
        AppHost.GetToolHost().CloseActiveTool();
        // A second part, a post beside the cube, joined to it as support mesh (its dialog offers the cube, the first selected, as the part).
        RenderContext post = SceneJobTests.Import(new[] { 12f, -1f, 0f }, new[] { 14f, 1f, 8f });
        post.Select(0u);
        using (var ok = new Timer { Interval = 50 })
        {
            ok.Tick += (o, e) => Application.OpenForms.OfType<MeshJoinDialog>().ToList().ForEach(d => d.DialogResult = DialogResult.OK);
            ok.Start();
            ToolbarClickJobTests4.ClickToolbar<JoinSupportMeshCommand>();
        }
        Assert.Same(cube, Assert.Single(AppSettings.LoadedModels));
        Assert.Equal(2, cube.GetChildren().Count);
        int supports = cube.GetChildren().Sum(c => c.GetChildren().Sum(m => m.GetTriangles().Length));
        Assert.Equal(new[] { -10f, -10f, 8f, 10f, 10f, 28f }, SceneJobTests.Box(cube));
        // Both supports selected, as a click on each selects it; the join makes them part of the cube's mesh in its colour.
        cube.GetChildren().ForEach(c => c.Select(0u));
        int steps = AppSettings.UndoStack.GetCount();
        ToolbarClickJobTests4.ClickToolbar<JoinSupportsCommand2>();
        Assert.Empty(cube.GetChildren());
        Assert.Equal(12 + supports, Assert.Single(cube.GetMeshList()).GetTriangles().Length);
        Assert.Equal(colour, cube.GetMeshList()[0].GetColor());
        Assert.Equal(new[] { -10.45f, -10.45f, 0f, 14f, 10.45f, 28f }, SceneJobTests.Box(cube));
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Equal(2, cube.GetChildren().Count);
        Assert.Equal(12, Facets(cube));
    });

    [Fact]
    public void SliceCurvesToMeshFromItsToolbarButtonTurnsTheOpenedSlcCubeIntoAMeshPartAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        // The 20 mm cube as slice curves: an SLC file of 20 layers of 1 mm (a 20 x 20 mm square each), given as the start argument.
        // Its import settings are taken (OK); the file's layer height is not the profile's: the question whether to take it, no.
        string slc = ImportJoinJobTests.WriteSlc(20f, Enumerable.Range(0, 20).Select(layer => (layer + 0.5f, new[] { new[] { 0f, 0f, 20f, 0f, 20f, 20f, 0f, 20f, 0f, 0f } })));
        RenderContext curves = null;
        string[] boxes = null;
        PrinterJobTests.Modal(() => boxes = LoggerCallJobTests.AnsweredInBox(DialogResult.No, () => curves = OpenedAtStart(slc)), (tick, buttons, form) =>
        {
            if (form.GetType().DeclaringType == typeof(MessageBox)) return false;
            PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
            return false;
        });
        Assert.Equal(new[] { ResourceStrings2.LayerThicknessTitle() }, boxes);
        Assert.IsType<CurveGroup>(Assert.Single(Assert.IsType<SlcDocument>(curves).GetMeshList()));
        Assert.Equal(new[] { 0f, 0f, 0f, 20f, 20f, 19.525f }, SceneJobTests.Box(curves));
        // The panel's run with the curves not kept and, for speed, the coarsest resolution (1 mm) and no mesh reduction; it ends with no box.
        ToolbarClickJobTests4.ClickToolbar<SliceCurvesToMeshCommand2>();
        Assert.IsType<SliceSettingsPanel>(AppHost.GetToolHost().PeekActiveTool());
        var controls = Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        controls.OfType<UnitInputBox>().Single(f => f.Label() == ResourceStrings.GetString(1582391611)).Ratio(1f);
        controls.OfType<HoverCheckBox>().Single(c => c.Name == ResourceStrings.GetString(1582391588)).Checked = false;
        int steps = AppSettings.UndoStack.GetCount();
        // The run is over when the panel's button is back to Apply (its end, on the window's thread).
        PropertyInfo running = typeof(SettingsPanelBase).GetProperty("ggg", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () =>
        {
            PrinterJobTests.Click(controls.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return !(bool)running.GetValue(AppHost.GetToolHost().PeekActiveTool()); }, 60000));
        }));
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppHost.GetToolHost().CloseActiveTool();
        // The curves give way to a mesh part where they stood.
        RenderContext part = Assert.Single(AppSettings.LoadedModels);
        Assert.IsNotType<SlcDocument>(part);
        Assert.Equal(4648, Facets(part));
        Assert.Equal(new[] { 0f, 0f, 0.448f, 20f, 20f, 19.5f }, SceneJobTests.Box(part));
        AppSettings.UndoStack.Undo();
        Assert.Same(curves, Assert.Single(AppSettings.LoadedModels));
    });

    [Fact]
    public void ShallowPartsFromItsToolbarButtonRunsTheOpenedCubesAnalysisForThem() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = OpenedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f }));
        Assert.False(AppSettings.GetSettings().CalculateShallowParts);
        Assert.Null(cube.SliceAnalysis);
        ToolbarClickJobTests4.ClickToolbar<ShallowSliceCommand>();
        Assert.True(AppSettings.GetSettings().CalculateShallowParts);
        Assert.True(CommandRegistry.ViewCommand30.IsReadOnly());
        // The cube's analysis runs in the background; it finds no shallow parts (its sides stand upright, its top and bottom lie flat).
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return cube.SliceAnalysis?.IsSlicing == false; }, 10000));
        Assert.Empty((System.Collections.IList)typeof(SliceAnalysisOverlay).GetField("shallowParts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cube.SliceAnalysis));
    });
}
