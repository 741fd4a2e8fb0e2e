using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Exports through FileWorkflow.ExportFile with the settings dialog (SettingsEditor) the user confirms.
[Collection(nameof(PrinterJobTests))]
public class ExportDialogJobTests
{
    public ExportDialogJobTests() => new FileJobTests();

    [Fact]
    public void SvgExportWritesTheLayersAsTheDialogsJoinChoiceSays()
    {
        string path = Path.Combine(Path.GetTempPath(), "dlg_" + Path.GetRandomFileName() + ".svg");
        string stl = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 20f, 3f });
        var importer = new ModelStlImporter(null, null, stl);
        importer.Run(true);
        importer.skipPlacement = true;
        importer.FinishImport();
        File.Delete(stl);
        var box = Assert.Single(importer.importedObjects);
        var (machine, svg) = (AppSettings.GetSelectedMachine(), AppSettings.vln().ExportSvgSettings);
        AppSettings.SetSelectedMachine(new FCore.pelleria.Machine { PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f });
        AppSettings.vln().ExportSvgSettings = new FCore.pelleria.FExportSvgSettings { LayerThickness = 1f };
        AppSettings.vfo.Add(box);
        try
        {
            // The File menu's export with its save dialog answered: the settings dialog shows the SVG settings; the user ticks
            // "join all layers in one file" and presses OK.
            Assert.Equal(1, PrinterJobTests.Modal(() => FileWorkflow.ExportFile(path, false, false), (tick, buttons, form) =>
            {
                var join = PrinterJobTests.Controls(form).OfType<CheckBox>().Single(c => c.Name == ResourceStrings.GetString(1582387187) + "JoinAllSVGLayersInOneFile");
                Assert.False(join.Checked);
                join.Checked = true;
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                return false;
            }));
            // One file with the three 1 mm layers' contours, no file per layer; the program's settings keep their choice.
            string text = "";
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { try { text = File.ReadAllText(path); } catch (IOException) { } return text.Contains("</svg>"); }, 4000));
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(text, "M").Count);
            Assert.Single(Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(path) + "*"));
            Assert.False(AppSettings.vln().ExportSvgSettings.JoinAllSVGLayersInOneFile);
        }
        finally
        {
            AppSettings.vfo.Remove(box);
            AppSettings.SetSelectedMachine(machine);
            AppSettings.vln().ExportSvgSettings = svg;
            foreach (string f in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(path) + "*")) if (Directory.Exists(f)) Directory.Delete(f, true); else File.Delete(f);
        }
    }
}
