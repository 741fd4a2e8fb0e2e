using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The window's Undo and Redo buttons follow the one user history (the window's, SceneState.undoHistory, whose steps include
/// the AppHost layer's undo stack entries), and a new AppHost step folded into an entry leaves nothing to redo.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class UndoStateJobTests
{
    // The window's toolbar button of the command and the command it runs (the window's own, which AppHostLayer stood aside).
    private static ToolStripButton Button<T>() where T : CommandBase
    {
        System.Collections.Generic.IEnumerable<ToolStripItem> All(ToolStripItemCollection items) => items.Cast<ToolStripItem>().SelectMany(i => i is ToolStripDropDownItem d ? All(d.DropDownItems).Prepend(i) : new[] { i });
        return PrinterJobTests.Controls((Form)(object)AppStartup.GetMainWindow().GetForm()).OfType<ToolStrip>().SelectMany(s => All(s.Items)).OfType<ToolStripButton>().First(b => b.Tag is string id && CommandRegistry.FindCommandById(id) is T);
    }

    private static void InWindowWithItsCommands(System.Action<RenderContext> body) => SceneJobTests.InShownWindow(view =>
    {
        (CommandRegistry.RedoCommand, CommandRegistry.EditCommand1) = ((RedoCommand)CommandRegistry.FindCommandById((string)Button<RedoCommand>().Tag), (UndoCommand)CommandRegistry.FindCommandById((string)Button<UndoCommand>().Tag));
        SceneState.PushUndoHistory();
        try { body(SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f })); }
        finally { SceneState.PopUndoHistory(); }
    });

    // A gizmo move as GumballTool makes it: the move collects, a workflow update makes the AppHost step (merged or not).
    internal static void Move(RenderContext cube, float x, bool merge)
    {
        AppSettings.IsSliceEnabled = true;
        cube.Translate(x, 0f, 0f);
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(merge);
    }

    [Fact]
    public void TheWindowsUndoButtonStaysEnabledWhileSceneStepsRemainAfterTheLastAppHostStepIsUndone() => InWindowWithItsCommands(cube =>
    {
        SceneState.undoHistory.Execute(new ModelRegistrar(new ObjectGroup("part")), false);
        Move(cube, 5f, false);

        ToolbarClickJobTests4.ClickToolbar<UndoCommand>();
        Assert.Equal(0, AppSettings.UndoStack.GetUndoCount());
        Assert.True(Button<UndoCommand>().Enabled);
        Assert.True(Button<RedoCommand>().Enabled);
        ToolbarClickJobTests4.ClickToolbar<UndoCommand>();
        Assert.False(Button<UndoCommand>().Enabled);
    });

    [Fact]
    public void AMergedAppHostStepLeavesTheWindowsRedoNothingToRedo() => InWindowWithItsCommands(cube =>
    {
        var model = new ObjectGroup("part");
        Move(cube, 5f, false);
        SceneState.undoHistory.Execute(new ModelRegistrar(model), false);
        ToolbarClickJobTests4.ClickToolbar<UndoCommand>();
        Assert.DoesNotContain(model, SceneState.stlObjects);

        Move(cube, 5f, true);
        ToolbarClickJobTests4.ClickToolbar<RedoCommand>();
        Assert.DoesNotContain(model, SceneState.stlObjects);
        Assert.Equal(new Vector3(10f, 0f, 0f), cube.GetPrimaryBox().Min);
    });
}
