using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's join disjoint meshes and support delete buttons on cubes opened as the start argument, their supports made by the support panel.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowSupportDeleteJobTests
{
    /// <summary>In the shown window, 20 mm cubes given as start arguments, opened as the window's start opens them and selected (EditableObject.Select).</summary>
    private static void OnOpenedCubes(int count, Action<RenderContext[]> job) => SceneJobTests.InShownWindow(view =>
    {
        try { job(SliceJobTests.SelectedAtStart(Enumerable.Range(0, count).Select(i => BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).ToArray())); }
        finally { AppHost.GetToolHost().CloseActiveTool(); }
    });

    /// <summary>The support panel's Generate selected on the selected 20 mm cube (lifted to the profile's 8 mm, its supports one child item); a run that went well shows no message box.</summary>
    internal static void GenerateSupports(RenderContext cube) => GenerateSupports(cube, new[] { -10f, -10f, 8f, 10f, 10f, 28f });

    /// <summary>The same on a selected part whose box it leaves at <paramref name="box"/>.</summary>
    internal static void GenerateSupports(RenderContext cube, float[] box)
    {
        CommandRegistry.SupportCommand2.RaiseChanged();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () =>
        {
            PrinterJobTests.Click((ImageButton)typeof(SupportSettingsPanel).GetField("generateButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AppHost.ajpy().PeekActiveTool()));
            for (int i = 0; i < 300 && AppSettings.GetActiveView() != null; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(30); }
        }));
        Assert.Null(AppSettings.GetActiveView());
        Assert.Equal(box, SceneJobTests.Box(cube));
        Assert.Single(cube.GetChildren());
    }

    [Fact]
    public void JoinDisjointMeshesFromItsToolbarButtonMakesOnePartOfTheTwoOpenedCubes() => OnOpenedCubes(2, cubes =>
    {
        // The second cube is placed beside the first; the joined part keeps both where they are.
        float[][] boxes = cubes.Select(SceneJobTests.Box).ToArray();
        float[] both = Enumerable.Range(0, 6).Select(i => i < 3 ? Math.Min(boxes[0][i], boxes[1][i]) : Math.Max(boxes[0][i], boxes[1][i])).ToArray();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () => ToolbarClickJobTests4.ClickToolbar<JoinDisjointMeshCommand2>()));
        RenderContext joined = Assert.Single(AppSettings.LoadedModels);
        Assert.Equal(24, Assert.Single(joined.GetMeshes()).GetTriangles().Length);
        Assert.Equal(both, SceneJobTests.Box(joined));
        // One undo step; its steps are undone last to first: the second cube comes back first.
        AppSettings.UndoStack.Undo();
        Assert.Equal(cubes.Reverse(), AppSettings.LoadedModels);
    });

    [Fact]
    public void DeleteSupportsFromItsToolbarButtonTakesTheGeneratedSupportsOffAfterTheConfirm() => OnOpenedCubes(1, cubes =>
    {
        GenerateSupports(cubes[0]);
        Assert.Equal(new[] { ResourceStrings2.koi() }, LoggerCallJobTests.AnsweredInBox(DialogResult.Yes, () => ToolbarClickJobTests4.ClickToolbar<DeleteSupportsCommand2>()));
        Assert.Empty(cubes[0].GetChildren());
        AppSettings.UndoStack.Undo();
        Assert.Single(cubes[0].GetChildren());
    });

    [Fact]
    public void DeleteSupportFromItsToolbarButtonTakesTheMarkedSupportOff() => OnOpenedCubes(1, cubes =>
    {
        GenerateSupports(cubes[0]);
        cubes[0].GetChildren()[0].Select(0u);
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () => ToolbarClickJobTests4.ClickToolbar<DeleteSupportCommand2>()));
        Assert.Empty(cubes[0].GetChildren());
        AppSettings.UndoStack.Undo();
        Assert.Single(cubes[0].GetChildren());
    });

    [Fact]
    public void DeleteSupportPartFromItsToolbarButtonTakesTheMarkedSupportOff() => OnOpenedCubes(1, cubes =>
    {
        GenerateSupports(cubes[0]);
        cubes[0].GetChildren()[0].Select(0u);
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () => ToolbarClickJobTests4.ClickToolbar<DeleteDirectPartCommand>()));
        Assert.Empty(cubes[0].GetChildren());
        AppSettings.UndoStack.Undo();
        Assert.Single(cubes[0].GetChildren());
    });
}
