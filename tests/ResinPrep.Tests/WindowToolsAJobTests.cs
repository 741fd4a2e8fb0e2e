using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The window's mirror, orient and plane cut toolbar buttons on the part opened as the start argument.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowToolsAJobTests
{
    /// <summary>The box as the window's start opens it: on the plate's centre.</summary>
    private static readonly float[] Upright = { -5f, -10f, 0f, 5f, 10f, 30f };

    /// <summary>A 10 x 20 x 30 box given as the start argument, opened as the window's start opens it, and selected.</summary>
    private static RenderContext OpenedBox()
    {
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        try { SliceJobTests.OpenAtStart(stl); }
        finally { File.Delete(stl); }
        RenderContext box = Assert.Single(AppSettings.LoadedModels);
        box.SetMarked(true);
        Assert.Equal(Upright, SceneJobTests.Box(box));
        return box;
    }

    /// <summary>A click on the box's +X side (x = 5, facet 8) as the view's pick publishes it.</summary>
    private static void PickXSide(RenderContext box, float y, float z) =>
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, box, new Vector3(5f, y, z), new Vector3(1f, 0f, 0f), null, 8, default(Ray)));

    [Fact]
    public void MirrorFromItsToolbarButtonFlipsTheOpenedPartOnXInPlace() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext box = OpenedBox();
        Vector3 corner = box.GetMeshes()[0].GetTransformedVertex(0);
        // The panel's apply with its default axis, X.
        PlaneCutJobTests.RunPanel<MirrorTool2, RenderSettingsPanel>();
        Assert.Equal(Upright, SceneJobTests.Box(box));
        Assert.Equal(-corner.X, box.GetMeshes()[0].GetTransformedVertex(0).X, 3);
        Assert.Equal(corner.Z, box.GetMeshes()[0].GetTransformedVertex(0).Z, 3);
        AppSettings.UndoStack.Undo();
        Assert.Equal(corner.X, box.GetMeshes()[0].GetTransformedVertex(0).X, 3);
    });

    [Fact]
    public void OrientToFaceFromItsToolbarButtonLaysThePickedSideOfTheOpenedPartOnThePlate() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext box = OpenedBox();
        ToolbarClickJobTests4.ClickToolbar<OrientToFaceTool2>();
        Assert.IsType<CallbackItem>(AppSettings.ActiveMode);
        PickXSide(box, 0f, 5f);
        // The 10 mm side is down, at z = 0: the box is 10 high.
        Assert.Equal(new[] { -15f, -10f, 0f, 15f, 10f, 10f }, SceneJobTests.Box(box));
        AppSettings.UndoStack.Undo();
        AppSettings.UndoStack.Undo();
        Assert.Equal(Upright, SceneJobTests.Box(box));
    });

    [Fact]
    public void OrientToPlaneFromItsToolbarButtonLaysThePlaneOfThreePicksOfTheOpenedPartOnThePlate() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext box = OpenedBox();
        ToolbarClickJobTests4.ClickToolbar<OrientToPlaneCommand2>();
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        PickXSide(box, -8f, 2f);
        PickXSide(box, 8f, 2f);
        PickXSide(box, -8f, 28f);
        CommandRegistry.Current.Confirm();
        Assert.Equal(new[] { -15f, -10f, 0f, 15f, 10f, 10f }, SceneJobTests.Box(box));
        // The turn and the lift are two undo steps.
        AppSettings.UndoStack.Undo();
        AppSettings.UndoStack.Undo();
        Assert.Equal(Upright, SceneJobTests.Box(box));
    });

    [Fact]
    public void PlaneCutFromItsToolbarButtonCutsTheOpenedPartAtTheClickedHeight() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext box = OpenedBox();
        ToolbarClickJobTests4.ClickToolbar<PlaneCutCommand2>();
        Assert.IsType<PlaneCutPanel>(AppHost.GetToolHost().PeekActiveTool());
        var inputs = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        // The Z button of the panel's direction buttons (X, Y, Z, Custom), a click on the box's side at z = 10, apply.
        inputs.OfType<EnumChoiceRadioGroup<FCore.pelleria.PlaneDirection>>().Single().Controls.OfType<System.Windows.Forms.RadioButton>().ElementAt(2).PerformClick();
        PickXSide(box, 0f, 10f);
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
        // The part above z = 10 (its 2 top facets and 12 pieces of the 8 cut side facets) and the one below, each moved half the
        // grid size (2.5 mm) off the plane.
        string part = box.ModelName + ResourceStrings.GetString(1582503020);
        Assert.Equal(new[] { part + "1", part + "2" }, AppSettings.LoadedModels.Select(p => p.ModelName));
        Assert.Equal(new[] { new[] { -5f, -10f, 12.5f, 5f, 10f, 32.5f }, new[] { -5f, -10f, -2.5f, 5f, 10f, 7.5f } }, AppSettings.LoadedModels.Select(SceneJobTests.Box));
        Assert.Equal(new[] { 14, 14 }, AppSettings.LoadedModels.Select(p => p.GetMeshes()[0].GetTriangleCount()));
        AppSettings.UndoStack.Undo();
        Assert.Same(box, Assert.Single(AppSettings.LoadedModels));
        Assert.Equal(Upright, SceneJobTests.Box(box));
        Assert.Equal(12, box.GetMeshes()[0].GetTriangleCount());
    });
}
