using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The window's Undo and Redo (UndoCommand, RedoCommand: the window's undo history, SceneState.undoHistory) also take back
/// and redo the steps the AppHost layer's jobs put on their undo stack (AppSettings.UndoStack).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class UndoJoinJobTests
{
    [Fact]
    public void TheWindowsUndoFromTheToolbarPutsTheNestedCubesBackAndItsRedoNestsThemAgain() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext a = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        PlaneCutJobTests.NestParts();
        Vector3[] Boxes() => new[] { a.GetPrimaryBox().Min, a.GetPrimaryBox().Max, b.GetPrimaryBox().Min, b.GetPrimaryBox().Max };
        Vector3[] nested = { new Vector3(-5f, -5f, 0f), new Vector3(5f, 5f, 10f), new Vector3(-16f, -5f, 0f), new Vector3(-6f, 5f, 10f) };
        Assert.Equal(nested, Boxes());

        ToolbarClickJobTests4.ClickToolbar<UndoCommand>();
        Assert.Equal(new[] { Vector3.Zero2, new Vector3(10f, 10f, 10f), Vector3.Zero2, new Vector3(10f, 10f, 10f) }, Boxes());
        Assert.Equal(0, AppSettings.UndoStack.GetUndoCount());
        ToolbarClickJobTests4.ClickToolbar<RedoCommand>();
        Assert.Equal(nested, Boxes());
        Assert.Equal(1, AppSettings.UndoStack.GetUndoCount());
    });
    [Fact]
    public void TheWindowsUndoTakesBackTheAppHostStepsBeforeTheEarlierSceneStepAndAMergedOneWithItsEntry() => SceneJobTests.InShownWindow(view =>
    {
        var model = new ObjectGroup("part");
        SceneState.undoHistory.Execute(new ModelRegistrar(model), false);
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        // Two gizmo moves, the second merged into the first one's step (GumballTool: the move collects, a workflow update makes the step).
        UndoStateJobTests.Move(cube, 5f, false);
        UndoStateJobTests.Move(cube, 5f, true);
        Assert.Equal(new Vector3(10f, 0f, 0f), cube.GetPrimaryBox().Min);
        int steps = SceneState.undoHistory.GetUndoCount();

        new UndoCommand().Run(new string[0]);
        Assert.Equal(Vector3.Zero2, cube.GetPrimaryBox().Min);
        Assert.Contains(model, SceneState.stlObjects);
        new UndoCommand().Run(new string[0]);
        Assert.DoesNotContain(model, SceneState.stlObjects);
        Assert.Equal(steps - 2, SceneState.undoHistory.GetUndoCount());
    });
}
