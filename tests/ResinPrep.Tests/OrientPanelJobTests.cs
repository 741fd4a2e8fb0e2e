using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The orientation and transform panels, opened from their commands in the shown window, run their jobs from their own controls.</summary>
[Collection(nameof(PrinterJobTests))]
public class OrientPanelJobTests
{
    private static float[] Box(RenderContext model) => new[] { model.apyz().Min, model.apyz().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)System.Math.Round(v, 3)).ToArray();

    [Fact]
    public void OrientationFromItsToolbarCommandLaysAStandingPlateFlatForSpeedWithThePanelsValues() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext plate = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 20f, 2f, 10f });
        CommandRegistry.adni.RaiseChanged();
        var panel = Assert.IsType<ReportPanel>(AppHost.GetToolHost().PeekActiveTool());
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)panel.node).ToList();
        controls.OfType<EnumChoiceRadioGroup<FCore.pelleria.AutoOrientateOptimization>>().Single().SetValue(FCore.pelleria.AutoOrientateOptimization.Speed);
        // 16 calculations: the job tries 4 angles per axis (the square root), every 90 degrees.
        controls.OfType<SliderSpinnerControl>().Single().SetFirstIndex(16);
        // The panel's run button (its secondary item); the run ends with the panel's finish step, which clears its busy flag.
        panel.Release();
        var busy = typeof(SettingsPanelBase).GetField("flagB", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => !(bool)busy.GetValue(panel), 10000));
        // Lying on its 20 x 10 side, lifted by the panel's default 5 mm above the platform.
        float[] box = Box(plate);
        Assert.Equal(new[] { 20f, 10f, 2f, 5f }, new[] { box[3] - box[0], box[4] - box[1], box[5] - box[2], box[2] });
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
    });
}
