using System.Linq;
using Xunit;

/// <summary>Jobs that reach the main window through AppHost.Instance() (the window DocumentManager registers under that name).</summary>
[Collection(nameof(PrinterJobTests))]
public class HostServiceJobTests
{
    [Fact]
    public void ClosingTheWindowWithSomethingToUndoAsksAndADismissedQuestionKeepsTheProgram() => WindowJobTests.WithMainWindow(window =>
    {
        var (exit, console, input) = (CommandRegistry.FileCommand11, AppStartup.consoleMode, Console.In);
        CommandRegistry.FileCommand11 = new ExitCommand();
        AppStartup.consoleMode = true;
        Console.SetIn(new System.IO.StringReader("c\n"));
        try
        {
            SceneJobTests.AppHostLayer(() =>
            {
                var step = new SupportBatch(); // something to undo
                step.Add(new SupportBatch());
                AppSettings.UndoStack.Push(step, false);
                // The window's closing (MainForm's FormClosing -> ExitCommand.SaveAndExit) asks yes/no/cancel; a cancel holds the close
                // back and lets the next close ask again.
                var closing = new System.Windows.Forms.FormClosingEventArgs(System.Windows.Forms.CloseReason.UserClosing, false);
                typeof(System.Windows.Forms.Form).GetMethod("OnFormClosing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(window.GetForm(), new object[] { closing });
                Assert.True(closing.Cancel);
                Assert.False(CommandRegistry.FileCommand11.SaveStarted || CommandRegistry.FileCommand11.SaveConfirmed);
                Assert.EndsWith(ResourceStrings2.ExitQuestion() + " -> cancel", AppStartup.GetErrorLogger().GetEntries().Last());
            });
        }
        finally
        {
            (CommandRegistry.FileCommand11, AppStartup.consoleMode) = (exit, console);
            Console.SetIn(input);
        }
    });

    [Fact]
    public void TheSupportPanelsMarkButtonStartsMarkingWithTheToolPanelOpenAndItsDoneButtonClosesThePanel() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // A selected cube, added as the program adds a part.
        var part = SupportEditJobTests.Part(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f }, "cube");
        try
        {
            new SupportCommand().RaiseChanged();
            var panel = Assert.IsType<SupportController>(window.GetActiveTool());
            var tools = PrinterJobTests.Controls(window.GetForm()).OfType<ToolPanel>().Single(p => Equals(p.Tag, ItemKind2.Tool));
            window.GetForm().OpenKind(ItemKind2.Tool, false);
            ImageButton Field(string name) => (ImageButton)typeof(SupportController).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
            // Mark (StartSupportJob): the cube's mark page becomes the scene's tool, the panel stays and the tool panel is opened.
            PrinterJobTests.Click(Field("markButton"));
            Assert.IsType<ObjectMarkPage>(SceneState.activeMode);
            Assert.Same(panel, window.GetActiveTool());
            Assert.True(tools.IsOpen && tools.Visible);
            // Done (a tool panel's primary action): the window closes its tool.
            PrinterJobTests.Click(Field("confirmButton"));
            Assert.Null(window.GetActiveTool());
        }
        finally { SceneState.SetTool(new EmptyCommand(), false); }
    });

    [Fact]
    public void TheLightMaskPanelsGridButtonAddsTheCalibrationGridAsOnePart() => WindowJobTests.WithShownWindow((window, form) =>
    {
        bool licensed = SceneState.IsLicensed();
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m");
        var panel = new LightMaskPanel(AppStartup.dialogFactory.CreateWindowHost("light mask", true), machine);
        int parts = SceneState.stlObjects.Count;
        try
        {
            // The grid's note is shown in a box without caption.
            Assert.Equal(new[] { LocalizedStrings.LocalizedText063() }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
                PrinterJobTests.Click((ImageButton)typeof(LightMaskPanel).GetField("addGridButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel))));
            Assert.Equal("info: " + LocalizedStrings.LocalizedText063(), AppStartup.GetErrorLogger().GetEntries().Last());
            // Two marks per grid point, one bar per row and one per column (12 facets a box), merged into one mesh of one part.
            var grid = Assert.Single(SceneState.stlObjects.Skip(parts));
            var mesh = Assert.IsType<MeshModel>(Assert.Single(grid.Children()));
            Assert.Equal((2 * machine.LightMaskPointsX * machine.LightMaskPointsY + machine.LightMaskPointsX + machine.LightMaskPointsY) * 12, mesh.GetTriangles().Length);
        }
        finally { SceneState.SetLicensed(licensed); }
    });

    [Fact]
    public void TheSupportSettingsPanelsExtractAsksAndAYesTakesTheSupportsOffInOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        cube.SetMarked(true);
        // A cross support on two picked points (CrossSupport2's confirm).
        foreach (float x in new[] { 3f, 7f })
            ((dynamic)AppHost.ajpy()).pdd.aabw.alvv(new ItemModel(cube, new Vector3(x, 5f, 5f), new Vector3(0f, 0f, -1f)));
        new CrossSupport2().BuildCrossSupports();
        Assert.Single(cube.GetChildren());
        new SupportCommand2().RaiseChanged();
        var panel = Assert.IsType<SupportSettingsPanel>(AppHost.ajpy().PeekActiveTool());
        // The extract question, answered yes.
        Assert.Equal(new[] { ResourceStrings2.ExtractQuestion() }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.Yes, () =>
            PrinterJobTests.Click((ImageButton)typeof(SupportSettingsPanel).GetField("extractButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel))));
        Assert.Empty(cube.GetChildren());
        Assert.Equal(2, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.NotEmpty(cube.GetChildren());
    });
}
