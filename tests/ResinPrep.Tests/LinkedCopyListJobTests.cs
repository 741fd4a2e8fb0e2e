using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// Paste linked copies from the shown window's Edit toolbar (CommandRegistry.PasteLinkedCopiesCommand, the AppHost layer's command): a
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

    [Fact]
    public void TheWindowsSliceHoldsALinkedCopyPastedFromTheToolbarBesideItsModel() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -6f, -2f, 0f }, new[] { -2f, 2f, 2f });
        cube.SetMarked(true);
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        machine.SliceFormatId = FCore.pelleria.SliceFormat.CXDLP; machine.PixelsX = 120; machine.PixelsY = 80; machine.SizeX = 24f; machine.SizeY = 16f;
        SceneState.GetPrintProfile().LayerThickness = 100;
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "copy-" + System.Guid.NewGuid().ToString("N"));
        try
        {
            ToolbarClickJobTests4.ClickToolbar<CopyToClipboardCommand>();
            ToolbarClickJobTests4.ClickToolbar<PasteLinkedCopiesCommand>();
            Assert.Equal(CommandResult.BackgroundWorkStarted, CommandRegistry.ExportCommand1.Run(new[] { "folder=" + path }));
            for (int i = 0; i < 300 && SceneState.GetActiveWorkspace().IsRunning(); i++) System.Threading.Thread.Sleep(20);
            path = ((SliceSession)SceneState.GetActiveWorkspace()).GetExporter().Path;
            var read = new CxdlpFormat(path);
            read.LoadSlices(() => false);
            // The 4 x 4 x 2 mm cube's 20 layers hold its 20 x 20 px section and its copy's, 4.4 mm beside it.
            Assert.Equal(20, read.Slices.Count);
            Assert.All(read.Slices, l => Assert.Equal(800, ((PackedLayerData)l).Decode(read).Count(p => p != 0)));
        }
        finally
        {
            SceneState.SetActiveWorkspace(null);
            AppSettings.LinkedCopies.Clear();
            System.IO.File.Delete(path);
        }
    });
}
