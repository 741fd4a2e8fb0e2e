using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's shell copy of supports (CommandRegistry.CopySupportsCommand, on the support toolbar) on a part of two shells opened as the start argument.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowShellCopyJobTests
{
    private static string Nodes(ChildItem support) =>
        string.Join("; ", ((Bendable)support).Nodes().Select(n => string.Join(" ", new[] { n.GetPosition().X, n.GetPosition().Y, n.GetPosition().Z }.Select(v => (float)Math.Round(v, 3)))));

    // The part's supports generated (lifted to 8 mm, box as given) and a basic support placed by its tool at (x, 0) under the first
    // shell; the shell copy opened by its toolbar button (no box), a pick on the first shell's underside (its face 0) and one on the
    // support as the view sends them, and the panel's apply: one undo step adds the copy, Undo takes it off.
    private static void ShellCopied(float[][] boxes, float[] box, float x, string support, string copy) => WindowSupportToolsJobTests.WithSupportedPart(BinaryStlBox.Write(boxes), box, part =>
    {
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<BasicSupport>));
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, part, new Vector3(x, 0f, 8f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
        AppSettings.ResetTool();
        AppHost.GetToolHost().CloseActiveTool();
        var placed = Assert.IsType<SupportBasicObject>(part.GetChildren()[1]);
        Assert.Equal(support, Nodes(placed));
        int steps = AppSettings.UndoStack.GetCount();

        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<CopySupportsCommand>));
        Assert.IsType<SelectionPresenter>(AppHost.GetToolHost().PeekActiveTool());
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, part, new Vector3(box[0] + 7f, box[1] + 3f, 8f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
        EventBus.Instance().Publish(new PointPickedEvent(part, placed, placed.Nodes()[0].GetPosition(), placed.GetMeshes()[0]));
        FileOpenJobTests.ApplyPanel(steps + 1);
        Assert.Equal(3, part.GetChildren().Count);
        Assert.Equal(support, Nodes(placed));
        Assert.Equal(copy, Nodes(part.GetChildren()[2]));
        AppSettings.UndoStack.Undo();
        Assert.Equal(new ChildItem[] { part.GetChildren()[0], placed }, part.GetChildren());
    });

    [Fact]
    public void ShellCopyFromItsToolbarButtonCopiesThePickedSupportOntoTheLikeShellMovedByTheShellsOffset() =>
        // Two 10 mm cubes 10 mm apart (placed at x -15..-5 and 5..15): the copy 20 mm further in x.
        ShellCopied(new[] { new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }, new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f } }, new[] { -15f, -5f, 8f, 15f, 5f, 18f }, -10f,
            "-10 0 8.08; -10 0 0.75", "10 0 8.08; 10 0 0.75");

    [Fact]
    public void ShellCopyFromItsToolbarButtonTurnsTheCopyWithTheTurnedShell() =>
        // A 10 x 5 x 5 box (placed at x -12.5..-2.5) and its copy turned 90 degrees about z (x 7.5..12.5, y -5..5): the support 3.5 mm
        // off the first box's centre along x, the copy 3.5 mm off the second's along y.
        ShellCopied(new[] { new[] { 0f, 0f, 0f }, new[] { 10f, 5f, 5f }, new[] { 20f, -2.5f, 0f }, new[] { 25f, 7.5f, 5f } }, new[] { -12.5f, -5f, 8f, 12.5f, 5f, 13f }, -11f,
            "-11 0 8.08; -11 0 0.75", "10 -3.5 8.08; 10 -3.5 0.75");
}
