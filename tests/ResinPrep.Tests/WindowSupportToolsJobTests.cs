using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The window's support region, mirror supports, internal support and base plate buttons on a 20 mm cube opened as the start
/// argument, selected and supported by the support panel's Generate (AppSettings' part, its supports one child item).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class WindowSupportToolsJobTests
{
    internal static float[] Box(ChildItem item) => new[] { item.ComputeBounds(null).Min, item.ComputeBounds(null).Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 2)).ToArray();

    // In the shown window: the cube opened as the start opens it, selected as a click selects it, and supported by the support
    // panel's Generate (lifted to the profile's 8 mm, its supports one child item); the tool and its panel ended after.
    internal static void WithSupportedCube(Action<RenderContext> body) =>
        WithSupportedPart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f }), new[] { -10f, -10f, 8f, 10f, 10f, 28f }, body);

    // The same with the part in the STL file given, its box after the Generate given.
    internal static void WithSupportedPart(string stl, float[] box, Action<RenderContext> body) => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SliceJobTests.SelectedAtStart(stl).Single();
        try
        {
            WindowSupportDeleteJobTests.GenerateSupports(cube, box);
            AppHost.GetToolHost().CloseActiveTool();
            body(cube);
        }
        finally { AppSettings.ResetTool(); AppHost.GetToolHost().CloseActiveTool(); }
    });

    // Clicks the toolbar button of T; the click shows no message box.
    private static void Click<T>() where T : CommandBase =>
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<T>));

    [Fact]
    public void SupportRegionFromItsToolbarButtonMakesTheMarkedFacesOfTheSupportedCubeItsSupportRegion() => WithSupportedCube(cube =>
    {
        Assert.Null(cube.Overlay?.GetPlan());
        Click<SupportRegionCommand>();
        Assert.IsType<GenerationRequest>(AppSettings.ActiveMode);
        // The two facets of the underside marked, as the view's face pick marks them, and the mode's apply.
        SceneJobTests.PickFaces(cube, 0, 1);
        CommandRegistry.Current.Confirm();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        // The region the support job takes (AutoSupportJob.ToGroup): supports only under these faces.
        SupportPlan plan = cube.Overlay.GetPlan();
        Assert.True(plan.IsSupport());
        Assert.Equal(new[] { 0, 1 }, plan.GetFaceIndices().OrderBy(i => i));
        Assert.Single(cube.GetChildren());
        AppSettings.UndoStack.Undo();
        Assert.Null(cube.Overlay.GetPlan());
    });

    [Fact]
    public void MirrorSupportsFromItsToolbarButtonAddsThePickedSupportMirroredAcrossTheCubesCentre() => WithSupportedCube(cube =>
    {
        ChildItem supports = Assert.Single(cube.GetChildren());
        Click<MirrorSupportsCommand>();
        Assert.IsType<PlacementTool>(AppSettings.ActiveMode);
        Assert.IsType<PlaneSelectionPanel>(AppHost.GetToolHost().PeekActiveTool());
        // The X direction of the panel's buttons (X, Y, Z, Custom), a click on a support's foot as the view's pick sends it, apply.
        var inputs = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        inputs.OfType<EnumChoiceRadioGroup<FCore.pelleria.PlaneDirection>>().Single().Controls.OfType<System.Windows.Forms.RadioButton>().First().PerformClick();
        EventBus.Instance().Publish(new PointPickedEvent(cube, supports, new Vector3(-9f, -9f, 0f), supports.GetMeshes()[0]));
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
        // The copy: each vertex the original's mirrored across x = 0 (the cube's centre), the original kept.
        Assert.Equal(2, cube.GetChildren().Count);
        Assert.Same(supports, cube.GetChildren()[0]);
        Vector3[] original = supports.GetMeshes().SelectMany(m => m.GetWorldVertices()).ToArray(), copy = cube.GetChildren()[1].GetMeshes().SelectMany(m => m.GetWorldVertices()).ToArray();
        Assert.Equal(original.Length, copy.Length);
        Assert.All(Enumerable.Range(0, copy.Length), i => Assert.True((copy[i] - new Vector3(-original[i].X, original[i].Y, original[i].Z)).Length() < 1e-3f));
        Assert.Equal(Box(supports), Box(cube.GetChildren()[1]));
        AppSettings.UndoStack.Undo();
        Assert.Same(supports, Assert.Single(cube.GetChildren()));
    });

    [Fact]
    public void InternalSupportFromItsToolbarButtonHangsTheLowerPicksFromAHubUnderTheTopPick() => WithSupportedCube(cube =>
    {
        Click<InternalSupportTool2>();
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        // A pick on the top face and two on the underside, as the view's pick sends them, and Enter.
        foreach (var (x, z, nz) in new[] { (0f, 28f, 1f), (-5f, 8f, -1f), (5f, 8f, -1f) })
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 0f, z), new Vector3(0f, 0f, nz), null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        // The tip a contact depth under the top, one beam down to the hub and one to each foot a contact depth above the underside.
        Assert.Equal(2, cube.GetChildren().Count);
        var support = Assert.IsType<SupportGenerator3>(cube.GetChildren()[1]);
        float depth = AppSettings.GetSupportProfile().SupportInternalSetting.TipContactDepth;
        Assert.Equal(3, support.Segments().Count);
        var ends = support.Nodes().Where(n => n.GetKind() != SegmentKind.Middle).Select(n => n.GetPosition()).OrderBy(p => p.X).ToList();
        Assert.Equal(new[] { -5f, 8f + depth, 0f, 28f - depth, 5f, 8f + depth }, ends.SelectMany(p => new[] { p.X, p.Z }).Select(v => (float)Math.Round(v, 3)));
        AppSettings.UndoStack.Undo();
        Assert.Single(cube.GetChildren());
    });

    [Fact]
    public void BasePlateFromItsToolbarButtonLaysABasePlateUnderTheSupportedCube() => WithSupportedCube(cube =>
    {
        Click<BasePlateSupport2>();
        // A plate on the platform around the cube's and its supports' outline, of the profile's height (its text on top), under
        // the lifted cube, as one undo step.
        Assert.Equal(2, cube.GetChildren().Count);
        float[] plate = Box(Assert.IsType<SupportBasePlate>(cube.GetChildren()[1]));
        Assert.Equal(0f, plate[2]);
        Assert.InRange(plate[5], AppSettings.GetSupportProfile().SupportBasePlateSetting.Height, 8f);
        Assert.True(plate[0] < -10f && plate[1] < -10f && plate[3] > 10f && plate[4] > 10f);
        AppSettings.UndoStack.Undo();
        Assert.Single(cube.GetChildren());
    });
}
