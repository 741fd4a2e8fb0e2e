using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The support toolbar's platform closure on the machine's build platform, in the shown window.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowPlatformClosureJobTests
{
    [Fact]
    public void PlatformClosureFromItsToolbarButtonAddsTheRimAroundThePlatesOutlineToThePartsAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).Single();
        // The machine's build platform file as the machine settings' choose sets it (MachineSettingsPanel.SelectPlatformFile): its
        // file name on the machine, the platform shown. The window's view loads it (AppSettings.LoadPlatformStl) from the machine's
        // platform path, whose separator and file types are hidden strings here: the platform is put as the load caches it, its
        // outline a 40 x 40 plate under the cube.
        FCore.pelleria.Machine machine = AppSettings.GetSelectedMachine();
        var (file, draw) = (machine.PlatformStlFileName, machine.PlatformDraw);
        (machine.PlatformStlFileName, machine.PlatformDraw) = ("closure-plate.stl", true);
        var plate = new Layer2(machine.PlatformStlFileName);
        plate.SetPlainGroups(new List<List<Point2D>> { new List<Point2D> { new Point2D(-20, -20), new Point2D(20, -20), new Point2D(20, 20), new Point2D(-20, 20) } });
        AppSettings.PreviewCache[machine.PlatformStlFileName] = plate;
        try
        {
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<PlatformClosureSupport>));
            Assert.IsType<PlatformChartView>(AppHost.GetToolHost().PeekActiveTool());
            int steps = AppSettings.UndoStack.GetCount();
            PrinterJobTests.Click(Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
            // The panel's defaults, offset 2, wall 2, height 5: a rim on the plate round its outline grown by 2, 5 high.
            RenderContext rim = Assert.Single(AppSettings.LoadedModels, p => p != cube);
            Assert.Equal(ItemKind3.Layer5, rim.GetMode());
            Assert.Equal(new[] { -22f, -22f, 0f, 22f, 22f, 5f }, SceneJobTests.Box(rim));
            Assert.Equal(40, Assert.Single(rim.GetMeshes()).GetTriangles().Length);
            Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
            AppSettings.UndoStack.Undo();
            Assert.Equal(new[] { cube }, AppSettings.LoadedModels);
        }
        finally
        {
            AppHost.GetToolHost().CloseActiveTool();
            AppSettings.PreviewCache.TryRemove(machine.PlatformStlFileName, out _);
            (machine.PlatformStlFileName, machine.PlatformDraw) = (file, draw);
        }
    });
}
