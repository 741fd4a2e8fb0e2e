using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The orientation and transform panels, opened from their commands in the shown window, run their jobs from their own controls.</summary>
[Collection(nameof(PrinterJobTests))]
public class OrientPanelJobTests
{
    private static float[] Box(RenderContext model) => new[] { model.GetPrimaryBox().Min, model.GetPrimaryBox().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)System.Math.Round(v, 3)).ToArray();

    [Fact]
    public void OrientationFromItsToolbarCommandLaysAStandingPlateFlatForSpeedWithThePanelsValues() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext plate = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 20f, 2f, 10f });
        CommandRegistry.AutoOrientation.RaiseChanged();
        var panel = Assert.IsType<ReportPanel>(AppHost.GetToolHost().PeekActiveTool());
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)panel.node).ToList();
        controls.OfType<EnumChoiceRadioGroup<FCore.pelleria.AutoOrientateOptimization>>().Single().SetValue(FCore.pelleria.AutoOrientateOptimization.Speed);
        // 16 calculations: the job tries 4 angles per axis (the square root), every 90 degrees.
        controls.OfType<SliderSpinnerControl>().Single().SetFirstIndex(16);
        // The panel's run button (its secondary item); the run ends with the panel's finish step (on the window's thread), which clears its busy flag.
        panel.Release();
        var busy = typeof(SettingsPanelBase).GetField("flagB", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return !(bool)busy.GetValue(panel); }, 10000));
        // Lying on its 20 x 10 side, lifted by the panel's default 5 mm above the platform.
        float[] box = Box(plate);
        Assert.Equal(new[] { 20f, 10f, 2f, 5f }, new[] { box[3] - box[0], box[4] - box[1], box[5] - box[2], box[2] });
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
    });

    [Fact]
    public void TransformSelectionPanelMovesAndTurnsTheSelectedCubeByTheTypedValues() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        AppHost.FindCommand(nameof(TransformSelectionCommand)).RaiseChanged();
        var panel = Assert.IsType<ObjectTransformPanel>(window.GetActiveTool());
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).ToList();
        // The + button of an axis carries the axis alone; the move pairs come before the rotation pairs.
        ImageButton Plus(int axis, int pair) => controls.OfType<ImageButton>().Where(b => (string)((Button2)b).GetTag() == EncodedStringTable.LookupString(new[] { -2032607268, -2032607276, -2032607700 }[axis])).ElementAt(pair);
        controls.OfType<NumericInputControl>().Single(f => f.GetLabel() == "moveStepX").SetWidth(5f);
        PrinterJobTests.Click(Plus(0, 0));
        Assert.Equal(new[] { 5f, 0f, 0f, 15f, 20f, 30f }, SceneJobTests.Box(cube));
        // A quarter turn about Z around the cube's own centre (10, 10).
        controls.OfType<NumericInputControl>().Single(f => f.GetLabel() == "rotateStepZ").SetWidth(90f);
        PrinterJobTests.Click(Plus(2, 1));
        Assert.Equal(new[] { 0f, 5f, 0f, 20f, 15f, 30f }, SceneJobTests.Box(cube));
    });

    [Fact]
    public void TransformCommandsPanelMovesAndTurnsTheLoadedPartByTheTypedValues() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext part = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        CommandRegistry.Transform.RaiseChanged();
        var panel = Assert.IsType<AxisJogPanel>(AppHost.GetToolHost().PeekActiveTool());
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)panel.node).ToList();
        ImageButton Plus(int axis, int pair) => controls.OfType<ImageButton>().Where(b => ((IImageItem)b).Heading() == ResourceStrings.GetString(new[] { 1582384996, 1582384924, 1582384916 }[axis])).ElementAt(pair);
        controls.OfType<UnitInputBox>().Single(f => f.Label() == "moveStepY").Ratio(-4f);
        PrinterJobTests.Click(Plus(1, 0));
        Assert.Equal(new[] { 0f, -4f, 0f, 10f, 16f, 30f }, Box(part));
        controls.OfType<UnitInputBox>().Single(f => f.Label() == "rotateAngleZ").Ratio(90f);
        PrinterJobTests.Click(Plus(2, 1));
        Assert.Equal(new[] { -5f, 1f, 0f, 15f, 11f, 30f }, Box(part));
    });
}
