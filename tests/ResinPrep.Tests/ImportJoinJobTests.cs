using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>The File toolbar's advanced import and the open of the contour formats the open dialog's list names.</summary>
[Collection(nameof(PrinterJobTests))]
public class ImportJoinJobTests
{
    [Fact]
    public void AdvancedImportFromTheRegistryOpensTheOpenCommandsFileDialog() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // The advanced import (ImportCommand) is off the File toolbar for this white label: the registry's command runs.
        Exception dialog = Record.Exception(() => CommandRegistry.FileCommand4.RaiseChanged());
        // It reaches the open command's import (AppHost.Importer); the open dialog builds its filter from hidden strings,
        // which the stand-in gives as plain numbers, and Mono's dialog refuses such a filter.
        Assert.IsType<ArgumentException>(dialog);
        Assert.Contains(nameof(OpenFileCommand.OpenFiles), dialog.StackTrace);
    });

    /// <summary>An SLC file of the given layers, each a height and its closed outlines (x, y pairs, the first point again at the end), up to top.</summary>
    internal static string WriteSlc(float top, System.Collections.Generic.IEnumerable<(float Z, float[][] Outlines)> layers)
    {
        string path = Path.Combine(Path.GetTempPath(), "open_" + Path.GetRandomFileName() + ".slc");
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(System.Text.Encoding.ASCII.GetBytes("-SLCVER 2.0\r\n"));
            w.Write((byte)26);
            w.Write(new byte[256]);
            w.Write((byte)1);
            foreach (float v in new[] { 0f, 1f, 0f, 0f }) w.Write(v);
            foreach (var (z, outlines) in layers)
            {
                w.Write(z);
                w.Write((uint)outlines.Length);
                foreach (float[] outline in outlines)
                {
                    w.Write((uint)(outline.Length / 2));
                    w.Write(0u);
                    foreach (float v in outline) w.Write(v);
                }
            }
            w.Write(top);
            w.Write(uint.MaxValue);
        }
        return path;
    }

    /// <summary>An SLC file of a stepped block (1 mm layers at z 0.5, 1.5 and 2.5): outlines of 10 x 20, 8 x 18 and 6 x 16 mm.</summary>
    private static string WriteSlc() => WriteSlc(3f, Enumerable.Range(0, 3).Select(layer =>
    {
        float a = layer, x = 10f - layer, y = 20f - layer;
        return (layer + 0.5f, new[] { new[] { a, a, x, a, x, y, a, y, a, a } });
    }));

    [Fact]
    public void AnSlcFileDroppedOnTheWindowLoadsItsContours() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string slc = WriteSlc();
        // The white label's texts the start applies (the project file's extension is one).
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        var (models, recent) = (AppSettings.LoadedModels.Count, AppSettings.GetAppSettings().RecentFiles?.ToList());
        try
        {
            // The file dropped on the main window; the SLC import settings dialog is confirmed with OK.
            var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { slc }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            PrinterJobTests.Modal(() => typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { drop }), (tick, buttons, f) =>
            {
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                return false;
            });
            // The file's layer height is not the profile's: the import asks whether to take it, no.
            Assert.Equal(new[] { ResourceStrings2.LayerThicknessTitle() }, LoggerCallJobTests.AnsweredInBox(DialogResult.No, () =>
                Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return AppSettings.LoadedModels.Count > models; }, 20000))));
            // The contours are kept as curves (ImportSLC on): one part of the three layers' outlines.
            var curves = Assert.IsType<CurveGroup>(Assert.Single(Assert.IsType<SlcDocument>(Assert.Single(AppSettings.LoadedModels.Skip(models))).GetMeshes()));
            Assert.Equal(new[] { 0.5f, 1.5f, 2.5f }, curves.GetLayers().Keys);
            Vector2[] outline = curves.GetLayers()[1.5f].Single();
            Assert.Equal(new[] { 1f, 9f, 1f, 19f }, new[] { outline.Min(p => p.X), outline.Max(p => p.X), outline.Min(p => p.Y), outline.Max(p => p.Y) });
        }
        finally
        {
            System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 2000);
            AppSettings.LoadedModels.RemoveRange(models, AppSettings.LoadedModels.Count - models);
            AppHost.Register(nameof(AppHost.ActiveSettingsEditor), (object)null);
            AppSettings.GetAppSettings().RecentFiles = recent;
            File.Delete(slc);
        }
    });
}
