using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The pause and resume of the scene's refresh (AppSettings.RefreshSceneViews, through the tool host's SetMachineViewActive):
/// a mode's start pauses it and its end resumes it, and the shown window's 3D view (Container) keeps drawing throughout. The
/// keyboard nudge of the selection ends with the one change notification of a batch of moves (a workflow update, one undo
/// step), which leaves the File commands as they were.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class ViewReadyJobTests
{
    [Fact]
    public void AfterAModeFromTheToolbarEndsOnEscapeTheViewStillDrawsThePart() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        // The view draws a frame only with a print profile selected (the window's, as the scene layer has it).
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            ToolbarClickJobTests4.ClickToolbar<TreeSupportTool>();
            Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
            CommandRunJobTests.Press(Keys.Escape);
            Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
            // The cube's 12 faces.
            Assert.Contains(RenderMeshJobTests.Frame(view), d => d == (DrawMode.Triangles, 36));
        }
        finally
        {
            AppSettings.SetPrintProfile(profile);
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.LoadedModels.Remove(cube);
        }
    });

    [Fact]
    public void TheKeyboardNudgeMovesTheSelectedPartAsOneUndoStepAndLeavesTheFileCommandsEnabled() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        cube.SetMarked(true);
        try
        {
            Assert.All(CommandRegistry.FileCommands.GetCommands(), c => Assert.True(c.IsEnabled()));
            // Ctrl+Left: the first of the tool host's four nudge chords, one unit towards minus X.
            CommandRunJobTests.Press(Keys.Control | Keys.Left);
            Assert.Equal(new[] { -1f, 0f, 9f, 10f }, new[] { cube.GetPrimaryBox().Min.X, cube.GetPrimaryBox().Min.Y, cube.GetPrimaryBox().Max.X, cube.GetPrimaryBox().Max.Y }.Select(v => (float)Math.Round(v, 3)));
            Assert.Equal(1, AppSettings.UndoStack.GetCount());
            Assert.All(CommandRegistry.FileCommands.GetCommands(), c => Assert.True(c.IsEnabled()));
        }
        finally
        {
            cube.SetMarked(false);
            AppSettings.LoadedModels.Remove(cube);
        }
    });
}
