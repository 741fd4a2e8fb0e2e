using Xunit;

/// <summary>The automatic supports (AutoSupportJob) of the AppHost layer's support command and the window's Undo.</summary>
[Collection(nameof(PrinterJobTests))]
public class AutoSupportUndoJobTests
{
    [Fact]
    public void AutomaticSupportsFromTheSupportCommandsGenerateButtonAreTakenOffWithTheirLiftByOneUndo() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        cube.SetMarked(true);
        new SupportCommand2().RaiseChanged();
        var panel = Assert.IsType<SupportSettingsPanel>(AppHost.ajpy().PeekActiveTool());
        PrinterJobTests.Click((ImageButton)typeof(SupportSettingsPanel).GetField("generateButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel));
        // The job runs in the background and ends through the panel's finish step, which clears the active job.
        for (int i = 0; i < 300 && AppSettings.GetActiveView() != null; i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(30); }
        Assert.Null(AppSettings.GetActiveView());
        // The part stands on its supports, lifted to the profile's height above the plate.
        Assert.NotEmpty(cube.GetChildren());
        Assert.Equal(AppSettings.GetSupportProfile().PlaceAboveBaseAmount, cube.GetPrimaryBox().GetMin().Z, 3);
        // The toolbar's Undo (the window's history) takes the run back in one step.
        new UndoCommand().Run(new string[0]);
        Assert.Empty(cube.GetChildren());
        Assert.Equal(5f, cube.GetPrimaryBox().GetMin().Z, 3);
    });
}
