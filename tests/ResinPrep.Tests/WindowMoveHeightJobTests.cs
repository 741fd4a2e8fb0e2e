using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The position toolbar's move to the machine's low table distance on the part the window opened.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowMoveHeightJobTests
{
    [Fact]
    public void MoveToTheLowTableDistanceFromItsToolbarButtonRaisesTheOpenedCubeAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).Single();
        // The window machine's low table distance, 5 mm by default.
        Assert.Equal(5f, AppSettings.GetSelectedMachine().BuildTableDistanceLow);
        int steps = AppSettings.UndoStack.GetCount();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<MoveToHeightButton>));
        Assert.Equal(new[] { -10f, -10f, 5f, 10f, 10f, 25f }, SceneJobTests.Box(cube));
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Equal(new[] { -10f, -10f, 0f, 10f, 10f, 20f }, SceneJobTests.Box(cube));
    });
}
