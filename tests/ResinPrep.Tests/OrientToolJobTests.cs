using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The scene layer's automatic orientation (OrientationTool, its AutoOrientPanel and OrientationWorkspace), run from the shown window.</summary>
[Collection(nameof(PrinterJobTests))]
public class OrientToolJobTests
{
    [Fact]
    public void OrientationFromItsToolsPanelLaysAStandingPlateFlatForSpeedAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup plate = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 2f, 10f });
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(OrientationTool)).RaiseChanged();
        var panel = Assert.IsType<AutoOrientPanel>(window.GetActiveTool());
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).ToList();
        controls.OfType<EnumRadioGroup<FCore.pelleria.AutoOrientateOptimization>>().Single().SetOption(FCore.pelleria.AutoOrientateOptimization.Speed);
        // 16 calculations: the job tries 4 angles per axis (the square root), every 90 degrees.
        controls.OfType<NumericSlider>().Single().Value = 16;
        // The panel's run button (its secondary action); the job's finish ends the run, which lets the workspace go.
        panel.TriggerSecondaryAction();
        for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.GetActiveWorkspace() != null && DateTime.Now < until; System.Threading.Thread.Sleep(20))
            System.Windows.Forms.Application.DoEvents();
        Assert.Null(SceneState.GetActiveWorkspace());
        // Lying on its 20 x 10 side, lifted by the panel's default 5 mm above the platform.
        float[] box = SceneJobTests.Box(plate);
        Assert.Equal(new[] { 20f, 10f, 2f, 5f }, new[] { box[3] - box[0], box[4] - box[1], box[5] - box[2], box[2] });
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        new UndoCommand().Run(new string[0]);
        Assert.Equal(new[] { 0f, 0f, 0f, 20f, 2f, 10f }, SceneJobTests.Box(plate));
    });
}
