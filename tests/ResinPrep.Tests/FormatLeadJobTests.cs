using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>Faults in the job writers the slice formats are dispatched to.</summary>
[Collection(nameof(PrinterJobTests))]
public class FormatLeadJobTests
{
    [Fact]
    public void BmpFolderJobWritesEachLayerAsA1BitBmpInvertedWhenReversed()
    {
        // The default format list offers Bmp1 and Bmp1_Reversed (ThemeConfig.ApplyDefaults); the slice session's writer for them
        // (PrintJob.CreateForFormat -> BmpSliceWriter), filled as the slice session fills it, writes a 2 mm cube on a 120 x 80 px, 24 x 16 mm plate in 20 layers.
        Machine before = SceneState.GetMachine();
        try
        {
            foreach (var (format, reversed) in new[] { (SliceFormat.Bmp1, false), (SliceFormat.Bmp1_Reversed, true) })
            {
                var layers = SliceJobTests.SliceCube(2f, 100);
                var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = format, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f,
                    SliceFileName = EncodedStringTable.LookupString(-2032468424) };
                SceneState.SetMachine(machine);
                PrintJob job = PrintJob.CreateForFormat(Path.Combine(Path.GetTempPath(), "bmp-" + System.Guid.NewGuid().ToString("N")), machine, SceneState.GetPrintProfile(), null, layers.Count, 0f);
                job.ApplySlices(layers);
                job.LayerCount = job.Slices.Count;
                job.ProcessSlices(new List<TimedOperation>(), new List<ReportCollector> { new LayerReport() }, false, () => false);
                job.Export(() => false);
                // The folder separator is a hidden string: the layer files sit beside the job's folder under its name.
                string[] files = Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(job.Path) + "*.bmp");
                byte[] file = File.ReadAllBytes(job.Path + FileSystemHelper.GetSeparator() + job.Slices[10].Filename);
                foreach (string entry in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(job.Path) + "*"))
                {
                    if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
                }
                Assert.Equal(20, files.Length);
                Assert.Equal(new[] { 'B', 'M' }, file.Take(2).Select(b => (char)b));
                Assert.Equal(new[] { 120, 80, 1 }, new[] { System.BitConverter.ToInt32(file, 18), System.BitConverter.ToInt32(file, 22), (int)System.BitConverter.ToInt16(file, 28) });
                // Rows of 16 bytes (120 bits padded to 4 bytes) after the 62-byte headers and palette.
                Assert.Equal(62 + 16 * 80, file.Length);
                // Read as any BMP reader reads it (SkiaSharp): the layer as rendered, row for row, white where exposed (black when reversed).
                byte[] rendered = ((LayerWriter)job.Slices[10]).RenderBytes((SliceBase)job, null);
                using (var image = SkiaSharp.SKBitmap.Decode(file))
                    Assert.Equal(rendered.Select(p => p != 0 != reversed), image.Pixels.Select(p => p == SkiaSharp.SKColors.White));
                // 2 x 2 mm at 0.2 mm a pixel.
                Assert.Equal(100, rendered.Count(p => p != 0));
            }
        }
        finally { SceneState.SetMachine(before); }
    }

    [Fact]
    public void BmpJobOfTheSceneLayersSliceHandsItsLayersToTheBmpWriter()
    {
        // The scene layer's slice (SliceJob2 -> DataOptions.CreateForFormat -> BmpPrintFile -> BmpSliceWriter) of a 10 x 8 x 2 mm box.
        // The layer file names take the part names from the other layer's scene (SceneState), which the program's start gives a machine.
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(before ?? new Machine(MachineType.DLP, "m"));
        DataOptions written;
        try { written = FormatAudit2JobTests.Slice(SliceFormat.Bmp1); }
        finally { SceneState.SetMachine(before); }
        // The layer files' name pattern is a hidden string (layer tokens that are placeholders here): the layers share one name.
        int[] white = Directory.GetFiles(Path.GetDirectoryName(written.Path), Path.GetFileName(written.Path) + "*.bmp")
            .Select(f => { using var image = SkiaSharp.SKBitmap.Decode(f); return image.Pixels.Count(p => p == SkiaSharp.SKColors.White); }).ToArray();
        FormatAudit3JobTests.Delete(written);
        // 20 x 16 px of box at 0.5 mm a pixel in every layer.
        Assert.NotEmpty(white);
        Assert.All(white, count => Assert.Equal(320, count));
    }

    [Fact]
    public void NanoDlpUploadToolRefusesAPreparedJobOfAn8BitPngMachine()
    {
        // The tool's help asks for 32-bit PNGs: a prepared job file is sent only when the selected machine's settings make one
        // (its name pattern, zipped, no export files, not an 8- or 24-bit PNG). Here all hold but the 8-bit PNG format.
        using var printer = new NanoDlpPrinterStandIn(PrinterJobTests.FreeTcpPort());
        printer.Start();
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = SliceFormat.Png8, SliceFileName = ResourceStrings.GetString(1582537829), Zip = true };
        Machine selected = AppSettings.GetSelectedMachine();
        AppSettings.SetSelectedMachine(machine);
        string job = Path.GetTempFileName();
        bool sent = false;
        try
        {
            string[] logged = ServiceOpenJobTests.Logged(() => PrinterJobTests.Modal(() => new NanoDlpUploadTool().Upload(job), (tick, buttons, form) =>
            {
                // Type the address, Reload; with the profiles listed, press the upload (OK) button.
                if (tick == 2)
                {
                    ((IToggleItem)PrinterJobTests.Controls(form).OfType<ExtendedTextBox>().First()).Heading(printer.Address);
                    PrinterJobTests.Click(buttons.First(b => b.Heading() == ResourceStrings2.Reload()));
                }
                else if (!sent && PrinterJobTests.Controls(form).OfType<System.Windows.Forms.ComboBox>().First().Items.Count > 0)
                {
                    sent = true;
                    PrinterJobTests.Click(buttons.Single(b => b.DialogResult == System.Windows.Forms.DialogResult.OK));
                }
                return false;
            }));
            Assert.True(sent);
            Assert.StartsWith("info: " + ResourceStrings2.WrongMachineSettings(), Assert.Single(logged));
            Assert.Equal(new[] { "profiles" }, printer.Received);
        }
        finally
        {
            AppSettings.SetSelectedMachine(selected);
            File.Delete(job);
        }
    }
}
