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
        var box = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 20f, 3f }));
        var (machine, svg) = (AppSettings.GetSelectedMachine(), AppSettings.GetAppSettings().ExportSvgSettings);
        AppSettings.SetSelectedMachine(new FCore.pelleria.Machine { PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f });
        AppSettings.GetAppSettings().ExportSvgSettings = new FCore.pelleria.FExportSvgSettings { LayerThickness = 1f };
        AppSettings.LoadedModels.Add(box);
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
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); try { text = File.ReadAllText(path); } catch (IOException) { } return text.Contains("</svg>"); }, 20000));
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(text, "M").Count);
            Assert.Single(Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(path) + "*"));
            Assert.False(AppSettings.GetAppSettings().ExportSvgSettings.JoinAllSVGLayersInOneFile);
        }
        finally
        {
            AppSettings.LoadedModels.Remove(box);
            AppSettings.SetSelectedMachine(machine);
            AppSettings.GetAppSettings().ExportSvgSettings = svg;
            AppHost.Register(nameof(AppHost.ActiveSettingsEditor), (object)null);
            AppSettings.SetActiveView(null);
            foreach (string f in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(path) + "*")) if (Directory.Exists(f)) Directory.Delete(f, true); else File.Delete(f);
        }
    }

    [Fact]
    public void StlExportWritesTheOpenedModelsFacetsInWorldCoordinates()
    {
        string path = Path.Combine(Path.GetTempPath(), "dlg_" + Path.GetRandomFileName() + ".stl");
        var box = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 20f, 3f }));
        AppSettings.LoadedModels.Add(box);
        try
        {
            // The STL settings dialog (binary by default) is confirmed with OK.
            Assert.Equal(1, PrinterJobTests.Modal(() => FileWorkflow.ExportFile(path, false, false), (tick, buttons, form) =>
            {
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                return false;
            }));
            // 80-byte header, 12 facets of 50 bytes, the corners spanning the box.
            byte[] bytes = null;
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); try { bytes = File.ReadAllBytes(path); } catch (IOException) { } return bytes?.Length >= 84 + 12 * 50; }, 20000));
            Assert.Equal(84 + 12 * 50, bytes.Length);
            Assert.Equal(12u, System.BitConverter.ToUInt32(bytes, 80));
            var corners = Enumerable.Range(0, 36).Select(k => Enumerable.Range(0, 3).Select(a => System.BitConverter.ToSingle(bytes, 84 + k / 3 * 50 + 12 + k % 3 * 12 + a * 4)).ToArray()).ToList();
            Assert.Equal(new[] { 0f, 0f, 0f, 10f, 20f, 3f }, Enumerable.Range(0, 3).Select(a => corners.Min(c => c[a])).Concat(Enumerable.Range(0, 3).Select(a => corners.Max(c => c[a]))));
        }
        finally
        {
            AppSettings.LoadedModels.Remove(box);
            AppHost.Register(nameof(AppHost.ActiveSettingsEditor), (object)null);
            AppSettings.SetActiveView(null);
            File.Delete(path);
        }
    }

    [Fact]
    public void SlcExportSlicesAtTheLayerThicknessTheDialogSets()
    {
        string path = Path.Combine(Path.GetTempPath(), "dlg_" + Path.GetRandomFileName() + ".slc");
        var box = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 20f, 3f }));
        AppSettings.LoadedModels.Add(box);
        try
        {
            // The SLC settings dialog lists its fields (each but the suffix box, named by its title, under its property's name) with the saved 0.05 mm layer thickness; the user types 1 and presses OK.
            Assert.Equal(1, PrinterJobTests.Modal(() => FileWorkflow.ExportFile(path, false, false), (tick, buttons, form) =>
            {
                var names = PrinterJobTests.Controls(form).Select(c => c.Name).ToList();
                Assert.Equal(9, typeof(FCore.pelleria.FExportSlcSettings).GetProperties().Count(p => names.Any(n => n.EndsWith(p.Name))));
                var thickness = PrinterJobTests.Controls(form).OfType<UnitInputBox>().Single(c => c.Name.EndsWith("LayerThickness")).Controls.OfType<NumericUpDown>().Single();
                Assert.Equal(0.05m, thickness.Value);
                thickness.Value = 1m;
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                return false;
            }));
            // The table entry starts at 0 with 1 mm; three 1 mm layers (mid heights) of one closed contour each, then the 3 mm top and the end mark.
            byte[] bytes = null;
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); try { bytes = File.ReadAllBytes(path); } catch (IOException) { } return bytes?.Length > 8 && System.BitConverter.ToUInt32(bytes, bytes.Length - 4) == uint.MaxValue; }, 20000));
            int table = System.Array.IndexOf(bytes, (byte)26) + 257;
            Assert.Equal(new[] { 0f, 1f }, new[] { System.BitConverter.ToSingle(bytes, table + 1), System.BitConverter.ToSingle(bytes, table + 5) });
            var layers = new System.Collections.Generic.List<float>();
            for (int at = table + 17; System.BitConverter.ToUInt32(bytes, at + 4) != uint.MaxValue; at += 8 + 8 + 8 * (int)System.BitConverter.ToUInt32(bytes, at + 8))
            {
                Assert.Equal(1u, System.BitConverter.ToUInt32(bytes, at + 4));
                layers.Add(System.BitConverter.ToSingle(bytes, at));
            }
            Assert.Equal(new[] { 0.5f, 1.5f, 2.5f }, layers);
            Assert.Equal(3f, System.BitConverter.ToSingle(bytes, bytes.Length - 8));
            Assert.Equal(0.05f, AppSettings.GetAppSettings().ExportSlcSettings.LayerThickness);
        }
        finally
        {
            AppSettings.LoadedModels.Remove(box);
            AppHost.Register(nameof(AppHost.ActiveSettingsEditor), (object)null);
            AppSettings.SetActiveView(null);
            File.Delete(path);
        }
    }

    [Fact]
    public void AdvancedImportPlacesTheCubeTheUserConfirms() =>
        AdvancedImport(BinaryStlBox.Write(new[] { -30f, -30f, 5f }, new[] { -20f, -10f, 8f }), (ticks, part) =>
        {
            Assert.InRange(ticks, 1, 10);
            // The 10 x 20 x 3 mm cube came in once, set down on the platform in its middle.
            var box = part.GetSecondaryBox();
            Assert.Equal(new[] { -5f, -10f, 0f, 5f, 10f, 3f }, new[] { box.GetMin().X, box.GetMin().Y, box.GetMin().Z, box.GetMax().X, box.GetMax().Y, box.GetMax().Z });
        });

    /// <summary>
    /// The advanced import (ImportCommand: OpenImportFile(true, true)) opens the STL for the placement form; the user presses its
    /// OK (Next: PlacementForm.Apply starts the ImportWorker), and the form closes itself when the worker is done. check gets the
    /// ticks the form was open and the one part that came in, in the AppHost layer; the file is deleted afterwards.
    /// </summary>
    internal static void AdvancedImport(string stl, Action<int, FCore.objects.RenderContext> check)
    {
        try
        {
            // In the shown window, in window mode: the worker's progress and end come to the form on the window's thread.
            SceneJobTests.InShownWindow(view =>
            {
                int ticks = PrinterJobTests.Modal(() => FileWorkflow.OpenFile(stl, false, true, true, true, null), (tick, buttons, form) =>
                {
                    if (tick == 1) PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                    return false;
                });
                check(ticks, Assert.Single(AppSettings.LoadedModels));
            });
        }
        finally { File.Delete(stl); }
    }
}
