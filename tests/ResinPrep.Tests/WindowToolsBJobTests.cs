using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The position toolbar's scale, array copy and high table distance buttons on the part the window opened.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowToolsBJobTests
{
    /// <summary>In the shown window, the cube given as start argument, opened as the window's start opens it and selected.</summary>
    private static void OnOpenedCube(Action<RenderContext> job) => SceneJobTests.InShownWindow(view =>
    {
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        try
        {
            SliceJobTests.OpenAtStart(stl);
            RenderContext cube = Assert.Single(AppSettings.LoadedModels);
            cube.SetMarked(true);
            job(cube);
        }
        finally { File.Delete(stl); }
    });

    /// <summary>The open panel's input or button held in the named field.</summary>
    private static T Field<T>(string name) where T : class
    {
        object panel = AppHost.GetToolHost().PeekActiveTool();
        return (T)panel.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
    }

    private static void Apply() => PrinterJobTests.Click(Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));

    [Fact]
    public void ArrayCopyAddsTheCopiesSetToThePartListSpacedAsSet() => OnOpenedCube(cube =>
    {
        float[] before = SceneJobTests.Box(cube);
        ToolbarClickJobTests4.ClickToolbar<ArrayCopyCommand>();
        Assert.IsType<ChartSimulationPage>(AppHost.GetToolHost().PeekActiveTool());
        // Four in all, spaced 5 mm on X and 4 mm on Y: a 2 x 2 grid of the 10 x 20 mm cube and its three copies (the spacings
        // first: an edit of the grid sets the count to the grid's cells).
        Field<IFloatItem>("spacingX").Ratio(5f);
        Field<IFloatItem>("spacingY").Ratio(4f);
        Field<IFloatItem>("countInput").Ratio(4f);
        Apply();
        Assert.Equal(4, AppSettings.LoadedModels.Count);
        Assert.Equal(before, SceneJobTests.Box(cube));
        foreach (var (copy, x, y) in new[] { (1, 15f, 0f), (2, 0f, 24f), (3, 15f, 24f) })
            Assert.Equal(new[] { before[0] + x, before[1] + y, before[2], before[3] + x, before[4] + y, before[5] }, SceneJobTests.Box(AppSettings.LoadedModels[copy]));
        AppSettings.UndoStack.Undo();
        Assert.Same(cube, Assert.Single(AppSettings.LoadedModels));
    });

    [Fact]
    public void ArrayCopyOfACountOfFiveAddsFourCopiesThoughItsAutomaticGridHasSixCells() => OnOpenedCube(cube =>
    {
        ToolbarClickJobTests4.ClickToolbar<ArrayCopyCommand>();
        // Five in all: the count lays out a 3 x 2 grid whose sixth cell stays empty, and writing that grid keeps the count.
        Field<IFloatItem>("countInput").Ratio(5f);
        Assert.Equal(new[] { 5f, 3f, 2f }, new[] { "countInput", "countX", "countY" }.Select(f => Field<IFloatItem>(f).Ratio()));
        Apply();
        Assert.Equal(5, AppSettings.LoadedModels.Count);
        AppSettings.UndoStack.Undo();
        Assert.Same(cube, Assert.Single(AppSettings.LoadedModels));
    });

    [Fact]
    public void MoveToTheHighTableDistanceRaisesTheCubeToTheMachinesHeight() => OnOpenedCube(cube =>
    {
        float[] before = SceneJobTests.Box(cube);
        float high = AppSettings.GetSelectedMachine().BuildTableDistanceHigh;
        ToolbarClickJobTests4.ClickToolbar<MoveToHeightCommand>();
        Assert.Equal(new[] { before[0], before[1], high, before[3], before[4], high + 30f }, SceneJobTests.Box(cube));
        AppSettings.UndoStack.Undo();
        Assert.Equal(before, SceneJobTests.Box(cube));
    });

    [Fact]
    public void ScaleSizesTheCubeByTheFactorSet() => OnOpenedCube(cube =>
    {
        float[] before = SceneJobTests.Box(cube);
        ToolbarClickJobTests4.ClickToolbar<ScaleCommand>();
        Assert.IsType<ShrinkageScalePanel>(AppHost.GetToolHost().PeekActiveTool());
        // The factor applies as it is set: twice the size about the centre, the bottom kept where it was.
        Field<IFloatItem>("uniformScaleItem").Ratio(2f);
        Assert.Equal(new[] { 2 * before[0], 2 * before[1], before[2], 2 * before[3], 2 * before[4], 2 * before[5] }, SceneJobTests.Box(cube));
        AppSettings.UndoStack.Undo();
        Assert.Equal(before, SceneJobTests.Box(cube));
    });
}
