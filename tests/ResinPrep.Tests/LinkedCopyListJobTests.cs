using FCore.objects;
using Xunit;

/// <summary>
/// Paste linked copies from the shown window's Edit toolbar (CommandRegistry.EditCommand4, the AppHost layer's command): a
/// copy of each selected model joins AppSettings.LinkedCopies, the list the view draws, as one undo step of the window's Undo.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class LinkedCopyListJobTests
{
    [Fact]
    public void PasteLinkedCopiesFromTheToolbarPutsACopyOfTheSelectedModelInTheViewsListAndUndoTakesItOff() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        cube.SetMarked(true);
        try
        {
            ToolbarClickJobTests4.ClickToolbar<CopyToClipboardCommand>();
            ToolbarClickJobTests4.ClickToolbar<PasteLinkedCopiesCommand>();
            FCore.fobject.FLinkedCopy copy = Assert.Single(AppSettings.LinkedCopies);
            // Linked to the cube, at its centre plus 1.1 x its 10 mm width (the shorter side).
            Assert.Equal(cube.Id, copy.GetLinkedId());
            Assert.Equal(new Vector3(16f, 10f, 15f), copy.GetOffset());
            ToolbarClickJobTests4.ClickToolbar<UndoCommand>();
            Assert.Empty(AppSettings.LinkedCopies);
        }
        finally { AppSettings.LinkedCopies.Clear(); }
    });
}
