using System.IO;
using System.Linq;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SupportPanelJobTests
{
    [Fact]
    public void TheSlcImportPageOfTheConfigurationDialogShowsItsSettingsAndATickedOneIsKept() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string home = Path.Combine(Path.GetTempPath(), "resinprep-slc-" + System.Guid.NewGuid().ToString("N")), before = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        FCore.pelleria.FImportSlcSettings slc = SceneState.GetSettings().ImportSlcSettings;
        SceneState.GetSettings().ImportSlcSettings = new FCore.pelleria.FImportSlcSettings();
        string[] shown = null;
        var user = new System.Windows.Forms.Timer { Interval = 50 };
        user.Tick += (o, e) =>
        {
            user.Stop();
            var dialog = System.Windows.Forms.Application.OpenForms.OfType<DirectoryStore>().Single();
            try
            {
                var tree = PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().First();
                // The import group's SLC page (ConfigurationPanelCommand: SettingPage.OptionsImport, SettingKey.Slc).
                tree.SelectedNode = tree.Nodes.Find(EncodedStringTable.LookupString(-2032633187), true).Single();
                shown = PrinterJobTests.Controls(dialog).Select(c => c.Name).ToArray();
                PrinterJobTests.Controls(dialog).OfType<CheckBoxItem>().Single(c => c.Name.EndsWith(nameof(FCore.pelleria.FImportSlcSettings.KeepSLCFile))).Checked = true;
            }
            finally { dialog.DialogResult = System.Windows.Forms.DialogResult.OK; }
        };
        user.Start();
        try
        {
            CommandRegistry.ConfigurationPanelCommand.RaiseChanged();
            Assert.True(SceneState.GetSettings().ImportSlcSettings.KeepSLCFile);
            Assert.All(new[] { "ImportSLC", "XYResolution", "ReduceMesh", "ReduceMeshPct", "UseMultiThreading" },
                p => Assert.Contains(shown, n => n.EndsWith(p) || n.StartsWith(p + EncodedStringTable.LookupString(-2032609557))));
        }
        finally
        {
            user.Dispose();
            SceneState.GetSettings().ImportSlcSettings = slc;
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            foreach (string folder in Directory.GetDirectories(Path.GetTempPath(), Path.GetFileName(home) + "*"))
                Directory.Delete(folder, true);
        }
    });

    [Fact]
    public void ProbeText() => SceneJobTests.InShownWindow(view =>
    {
        new AddTextCommand().RaiseChanged();
    });

    [Fact]
    public void ProbeSupport() => WindowJobTests.WithMainWindow(window =>
    {
        new SupportCommand().RaiseChanged();
    });
}
