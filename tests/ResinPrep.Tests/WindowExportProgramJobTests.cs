using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's export to program (File menu) lists the programs to export to and hands the picked one the window's part.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowExportProgramJobTests
{
    [Fact]
    public void ExportToProgramFromTheFileMenuListsTheProgramsAndHandsThePickedOneTheExportOfTheSelectedCube()
    {
        // The programs to export to are the files of a folder below the data folder (the Stl link's picker in the machine settings
        // lists the same folder): a script there that records the file it is handed.
        string dir = Path.Combine(AppStartup.GetDataFolder(), EncodedStringTable.LookupString(-2032511765)), script = Path.Combine(dir, "prog.sh"), got = Path.Combine(Path.GetTempPath(), "got-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + got + ".tmp\nexec mv " + got + ".tmp " + got + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        string[] folders = Directory.GetDirectories(AppHost.GetTempFolder());
        try
        {
            SceneJobTests.InShownWindow(view =>
            {
                RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).Single();
                string link = AppSettings.GetMachineSetup().StlLinkPath;
                ToolStripMenuItem item = WindowExportJobTests.MenuItem<ExportToProgramCommand>();
                ToolStripMenuItem program = Assert.Single(item.DropDownItems.OfType<ToolStripMenuItem>());
                Assert.Equal(new[] { "prog.sh", script }, new[] { program.Text, program.ToolTipText });
                // The program picked with the File menu and its sub-menu open. The export file's extension comes from the hidden strings,
                // so under their stand-in no writer takes the file (a box without caption says so): the selected cube was counted (with
                // none the box says there is nothing to export). The export's end is called here as the writer calls it when done.
                var file = (ToolStripDropDownItem)item.OwnerItem;
                Assert.Equal(new[] { ResourceStrings2.ngi() }, LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () =>
                {
                    file.ShowDropDown();
                    item.ShowDropDown();
                    try { program.PerformClick(); Application.DoEvents(); }
                    finally { item.HideDropDown(); file.HideDropDown(); }
                }));
                Assert.True(CommandRegistry.StlLinkExporter.ExportPending);
                FileWorkflow.PostExportResult(true, null);
                Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(got), 20000));
                // The script got the file in the one folder the export made below the temp folder, of the Stl link file type.
                string handed = File.ReadAllText(got).Trim();
                Assert.StartsWith(Assert.Single(Directory.GetDirectories(AppHost.GetTempFolder()).Except(folders)) + FileUtils.GetSeparator(), handed);
                Assert.EndsWith(ResourceStrings.GetString(1582499358) + "stl", handed);
                Assert.False(CommandRegistry.StlLinkExporter.ExportPending);
                // The pick is not stored as the Stl link's program; the cube is left as it was.
                Assert.Equal(link, AppSettings.GetMachineSetup().StlLinkPath);
                Assert.Equal(new[] { -10f, -10f, 0f, 10f, 10f, 20f }, SceneJobTests.Box(Assert.Single(AppSettings.LoadedModels)));
            });
        }
        finally
        {
            CommandRegistry.StlLinkExporter.ExportPending = false;
            File.Delete(script);
            if (!Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
            File.Delete(got);
            foreach (string folder in Directory.GetDirectories(AppHost.GetTempFolder()).Except(folders)) Directory.Delete(folder, true);
        }
    }
}
