using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using FCore.objects;
using Xunit;

/// <summary>
/// View enums whose members first-commit code reads under one name and sets under another: the transparent view (the view
/// style the part's draw tests as AttributeIcon/SupportEdit) and the hand cursor over a hovered panel of the 3D view (set as Hand, shown
/// for On); the TIFF layers' orientation tag (Orientation.TOPLEFT, the program's own enum where the files name it, holds the TIFF value).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class ViewEnumAuditJobTests
{
    [Fact]
    public void TransparentViewFromItsToolbarButtonDrawsThePartAtHalfOpacity() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            ToolbarClickJobTests4.ClickToolbar<TransparentViewMode>();
            RenderMeshJobTests.Frame(view);
            // RenderContext's draw in the transparent style: the part's meshes at half opacity (alpha 128 of 255).
            Assert.Equal(128, cube.GetMeshes().First().GetColor().Alpha);
        }
        finally
        {
            AppSettings.RenderStyle = CameraModeKind.Default;
            AppSettings.SetPrintProfile(profile);
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
    });

    [Fact]
    public void HoveringThe3DViewsToolPanelToggleShowsTheHandCursor() => SceneJobTests.InShownWindow(view =>
    {
        var surface = (System.Windows.Forms.Control)view.GetType().GetField("awForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
        LayoutElement toggle = view.GetPanels().OfType<ArrowToggleControl>().Single();
        // The view takes a move only 40 ms after the last one; panels are placed from the bottom of the view up.
        System.Threading.Thread.Sleep(60);
        typeof(System.Windows.Forms.Control).GetMethod("OnMouseMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(surface, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, (int)(toggle.x + toggle.width / 2), view.aadl() - (int)(toggle.y + toggle.height / 2), 0) });
        Assert.Same(System.Windows.Forms.Cursors.Hand, surface.Cursor);
    });

    [Fact]
    public void TiffFolderJobTagsItsLayersTopLeft()
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        FCore.pelleria.PrintProfile profile = SceneState.GetPrintProfile();
        bool console = AppStartup.consoleMode;
        var layers = SliceJobTests.SliceCube(2f, 100);
        // A TIFF folder machine with the slice-file name pattern the folder jobs name their layers by.
        var tiffMachine = new FCore.pelleria.Machine { SliceFormatId = FCore.pelleria.SliceFormat.Tiff8, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f, SliceFileName = EncodedStringTable.LookupString(-2032468424) };
        SceneState.SetMachine(tiffMachine);
        PrintJob job = PrintJob.CreateForFormat(Path.Combine(Path.GetTempPath(), "job-" + System.Guid.NewGuid().ToString("N")), tiffMachine, SceneState.GetPrintProfile(), null, layers.Count, 0f);
        try
        {
            job.ApplySlices(layers);
            job.LayerCount = job.Slices.Count;
            job.ProcessSlices(new System.Collections.Generic.List<TimedOperation>(), new System.Collections.Generic.List<ReportCollector> { new LayerReport() }, false, () => false);
            job.Export(() => false);
            using var tiff = Tiff.ClientOpen("layer", "r", new MemoryStream(File.ReadAllBytes(job.Path + FileSystemHelper.GetSeparator() + job.Slices[0].Filename)), new TiffStream());
            Assert.Equal((int)BitMiracle.LibTiff.Classic.Orientation.TOPLEFT, tiff.GetField(TiffTag.ORIENTATION)[0].ToInt());
        }
        finally
        {
            if (Directory.Exists(job.Path)) Directory.Delete(job.Path, true);
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(profile);
            // The cube is read as the console reads it (SliceJobTests.ImportBox), which leaves the console mode on.
            AppStartup.consoleMode = console;
        }
    }
}
