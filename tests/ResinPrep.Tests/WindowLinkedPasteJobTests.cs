using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// Paste linked copies from the shown window's Edit toolbar (CommandRegistry.PasteLinkedCopiesCommand) on a cube opened as the start argument
/// and selected in the part list; the window's message loop runs after the paste, as in the program.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class WindowLinkedPasteJobTests
{
    [Fact]
    public void PasteLinkedCopiesFromTheToolbarAddsACopyBesideTheOpenedCubeAndTheWindowGoesOnTicking() => SceneJobTests.InShownWindow(view =>
    {
        // Selected as a click on it in the part list selects it (StlTreeNode.ToggleSelection).
        RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f })).Single();
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        bool ticked = false, stuck = false;
        timer.Tick += (o, e) => ticked = true;
        // An endless paint never lets DoEvents return: after 20 s the watchdog stops the view's frames, which ends it.
        var watchdog = new System.Threading.Timer(o => { stuck = true; AppSettings.SetIsRefreshing(true); }, null, 20000, System.Threading.Timeout.Infinite);
        try
        {
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
            {
                ToolbarClickJobTests4.ClickToolbar<CopyToClipboardCommand>();
                ToolbarClickJobTests4.ClickToolbar<PasteLinkedCopiesCommand>();
                timer.Start();
                for (int i = 0; i < 100 && !ticked && !stuck; i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            }));
            Assert.False(stuck, "the window painted without end after the paste");
            Assert.True(ticked);
            // One copy of the cube (centred on the plate), 1.1 x its 10 mm width along x; the part list keeps the cube alone.
            FCore.fobject.FLinkedCopy copy = Assert.Single(AppSettings.LinkedCopies);
            Assert.Equal(cube.Id, copy.GetLinkedId());
            Assert.Equal(new Vector3(11f, 0f, 5f), copy.GetOffset());
            Assert.Same(cube, Assert.Single(AppSettings.LoadedModels));
        }
        finally
        {
            watchdog.Dispose();
            timer.Dispose();
            AppSettings.SetIsRefreshing(false);
            AppSettings.LinkedCopies.Clear();
        }
    });
}
