using System;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The window's export selected and top view buttons act on a part opened as the start argument (AppSettings' part list).</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowExportJobTests
{
    // A 20 mm cube opened in the shown window as its start argument, selected as a click selects it; the path the test's file
    // dialog answers with (SliceCurveJobTests.Chosen), deleted after.
    private static void WithSelectedCube(string extension, Action<RenderContext, string> body) => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).Single();
        string path = Path.Combine(Path.GetTempPath(), "window-export-" + Guid.NewGuid().ToString("N") + extension);
        DialogFactory dialogs = AppStartup.dialogFactory;
        AppStartup.dialogFactory = new SliceCurveJobTests.Chosen(path, dialogs);
        try { body(cube, path); }
        finally { AppStartup.dialogFactory = dialogs; File.Delete(path); }
    });

    [Fact]
    public void ExportSelectedFromItsToolbarButtonWritesTheSelectedOpenedCube() => WithSelectedCube(".stl", (cube, path) =>
    {
        // The selected part is counted, so the button goes on to its file question (no error box) and writes the chosen STL; its
        // end comes to the window's thread.
        object Exporting() => typeof(ConfigLoader).GetField("activeExport", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
        {
            ToolbarClickJobTests4.ClickToolbar<ExportSelectedCommand>();
            System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return Exporting() == null; }, 20000);
        }));
        byte[] bytes = File.ReadAllBytes(path);
        Assert.Equal(84 + 12 * 50, bytes.Length);
        Assert.Equal(12u, BitConverter.ToUInt32(bytes, 80));
        // The cube as the window holds it, centred on the plate.
        float[] v = Enumerable.Range(0, 12).SelectMany(f => Enumerable.Range(0, 9).Select(i => BitConverter.ToSingle(bytes, 84 + 50 * f + 12 + 4 * i))).ToArray();
        Assert.Equal(new[] { -10f, 0f, 10f, 20f }, new[] { v.Where((x, i) => i % 3 < 2).Min(), v.Where((x, i) => i % 3 == 2).Min(), v.Where((x, i) => i % 3 < 2).Max(), v.Where((x, i) => i % 3 == 2).Max() });
        Assert.Equal(new[] { -10f, -10f, 0f, 10f, 10f, 20f }, SceneJobTests.Box(cube));
    });

    [Fact]
    public void TopViewFromItsToolbarButtonDrawsTheOpenedCubeOnThePlatesPicture() => WithSelectedCube(".png", (cube, path) =>
    {
        // The written file is told in a box without caption.
        Assert.Equal(new[] { LocalizedStrings.LocalizedText2322() + EncodedStringTable.LookupString(-2032513939) + path }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => ToolbarClickJobTests4.ClickToolbar<TopViewExporter>()));
        // 1920 px across the plate, the origin in the middle, seen from above: the cube's 20 mm square, -10..10 on both axes.
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        using var picture = SkiaSharp.SKBitmap.Decode(path);
        float mm = 1920f / machine.SizeX;
        int Px(float x) => (int)(960 + x * mm);
        int Py(float y) => (int)(picture.Height / 2 - y * mm);
        int lit = Enumerable.Range(0, picture.Width).Sum(x => Enumerable.Range(0, picture.Height).Count(y => picture.GetPixel(x, y) != SkiaSharp.SKColors.White));
        // Lit pixels: the cube's 20 mm square (400 px a side on a 96 mm plate) and nothing else.
        Assert.InRange(lit, 400 * 400, 402 * 402);
        Assert.True(picture.GetPixel(Px(-9f), Py(-9f)).Red < 200);
        Assert.True(picture.GetPixel(Px(9f), Py(9f)).Red < 200);
        Assert.Equal(SkiaSharp.SKColors.White, picture.GetPixel(Px(-11f), Py(0f)));
        Assert.Equal(SkiaSharp.SKColors.White, picture.GetPixel(Px(0f), Py(11f)));
    });

    // The window's menu item of command T.
    internal static System.Windows.Forms.ToolStripMenuItem MenuItem<T>() where T : CommandBase
    {
        System.Collections.Generic.IEnumerable<System.Windows.Forms.ToolStripItem> All(System.Windows.Forms.ToolStripItemCollection items) => items.Cast<System.Windows.Forms.ToolStripItem>().SelectMany(i => i is System.Windows.Forms.ToolStripDropDownItem d ? All(d.DropDownItems).Prepend(i) : new[] { i });
        var main = (System.Windows.Forms.Form)(object)AppStartup.GetMainWindow().GetForm();
        return PrinterJobTests.Controls(main).OfType<System.Windows.Forms.ToolStrip>().SelectMany(s => All(s.Items)).OfType<System.Windows.Forms.ToolStripMenuItem>().First(b => b.Tag is string id && CommandRegistry.FindCommandById(id) is T);
    }

    // The Job group (as the sprue group) is in the window's menu (it has no toolbar): its item of command T is clicked with its menu
    // open, as the user does.
    internal static void ClickMenu<T>() where T : CommandBase
    {
        var item = MenuItem<T>();
        var menu = (System.Windows.Forms.ToolStripDropDownItem)item.OwnerItem;
        menu.ShowDropDown();
        try { item.PerformClick(); }
        finally { menu.HideDropDown(); }
    }

    [Fact]
    public void JobImportFromTheWindowsJobMenuAsksForTheJobFileWithTheWindowLayersOpenDialog() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // It reaches the window layer's open dialog (ModelFileDialog); its filter is built from hidden strings, which the stand-in
        // gives as plain numbers, and Mono's dialog refuses such a filter.
        Exception dialog = Record.Exception(() => ClickMenu<ImportJob2>());
        Assert.IsType<ArgumentException>(dialog);
        Assert.Contains(nameof(ImportJob2) + "." + "OnChanged", dialog.StackTrace);
        Assert.Empty(AppSettings.SupportObjects);
    });

    [Fact]
    public void JobExportFromTheWindowsJobMenuAsksWhereToWriteTheJobSelectedInTheWindowsJobList() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // A 20-layer, 100 x 80 px PWS job of a 20 mm cube, read back and put in the window's job list as the job import (ImportJob2)
        // does after its dialog (as WindowJobTests.JobAndSlicePropertiesShowTheSelectedReadBackJob reads it).
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m") { SliceFormatId = FCore.pelleria.SliceFormat.PWS, PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f };
        var (before, console) = (SceneState.GetMachine(), AppStartup.consoleMode);
        SceneState.SetMachine(machine);
        string path = Path.Combine(Path.GetTempPath(), "window-job-" + Guid.NewGuid().ToString("N"));
        var layers = SliceJobTests.SliceCube(20f, 1000);
        AppStartup.consoleMode = console;
        PrintJob written = PrintJob.CreateForFormat(path, machine, SceneState.GetPrintProfile(), null, layers.Count, 0f);
        written.ApplySlices(layers);
        written.LayerCount = written.Slices.Count;
        written.ProcessSlices(new System.Collections.Generic.List<TimedOperation>(), new System.Collections.Generic.List<ReportCollector> { new LayerReport() }, false, () => false);
        written.Export(() => false);
        SceneState.SetMachine(before);
        File.Move(written.Path, path += ".pws");
        DataOptions job = null;
        new BackgroundLoadJob((failed, result, message) => job ??= (DataOptions)result, (m, c, t, d) => { }, path, false).Run(true);
        AppSettings.SupportObjects.Add(job);
        // The job list's refresh and view message reset the view to the isometric one: the camera is put back after.
        SceneJobTests.KeepingTheCamera(() =>
        {
            try
            {
                AppSettings.RefreshPrintState();
                EventBus.Instance().Register<ViewportMessage>(new ViewportMessage());
                // The window's part list lists it; its node's click selects it.
                Assert.Equal(job.LayerId(), Assert.IsType<LayerTreeNode>(Assert.Single(PrinterJobTests.Controls(form).OfType<TreeListPanel>().Single().Nodes)).FObjectId);
                job.SetLayerIndex(0u);
                // No error box: the export asks where to write the job (Mono's save dialog, closed here).
                var dialogs = new System.Collections.Generic.List<string>();
                Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => PrinterJobTests.Modal(() => ClickMenu<JobExportCommand>(), (tick, buttons, dialog) =>
                {
                    if (dialog.GetType().DeclaringType == typeof(System.Windows.Forms.MessageBox)) return false;
                    dialogs.Add(dialog.GetType().DeclaringType?.Name + " " + dialog.Text);
                    return true;
                })));
                Assert.Equal(new[] { nameof(System.Windows.Forms.CommonDialog) + " Save As" }, dialogs);
                Assert.Equal(path, job.Path);
            }
            finally
            {
                AppSettings.SupportObjects.Remove(job);
                EventBus.Instance().Register<ViewportMessage>(new ViewportMessage());
                File.Delete(path);
            }
        });
    });
}
