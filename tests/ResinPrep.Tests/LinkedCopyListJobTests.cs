using FCore.objects;
using Xunit;

/// <summary>
/// Paste linked copies from the shown window's Edit toolbar (CommandRegistry.EditCommand4, the AppHost layer's command): a
/// copy of each selected model joins AppSettings.LinkedCopies, the list the view draws, as one undo step of the window's Undo;
/// the toolbar's Delete takes a picked copy off that list.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class LinkedCopyListJobTests
{
    [Fact]
    public void PasteLinkedCopiesFromTheToolbarPutsACopyOfTheSelectedModelInTheViewsListAndDeleteTakesItOff() => SceneJobTests.InShownWindow(view =>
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
            // Pasted again and picked alone, the copy is taken off by Delete; Undo puts it back.
            ToolbarClickJobTests4.ClickToolbar<PasteLinkedCopiesCommand>();
            cube.SetMarked(false);
            copy = Assert.Single(AppSettings.LinkedCopies);
            copy.SetMarked(true);
            ToolbarClickJobTests4.ClickToolbar<DeleteCommand>();
            Assert.Empty(AppSettings.LinkedCopies);
            Assert.Contains(cube, AppSettings.LoadedModels);
            ToolbarClickJobTests4.ClickToolbar<UndoCommand>();
            Assert.Same(copy, Assert.Single(AppSettings.LinkedCopies));
        }
        finally { AppSettings.LinkedCopies.Clear(); }
    });
}
