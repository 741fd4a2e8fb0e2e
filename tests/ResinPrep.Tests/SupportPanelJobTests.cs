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
    public void AutomaticSupportPanelShowsItsSettingsAndHandsAChangedValueToTheProfileItsRunUses() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var (controller, machine, print) = (AppStartup.GetAppController(), SceneState.GetMachine(), SceneState.GetPrintProfile());
        // Unlicensed: the power-lattice structure is offered but disabled (BuildParameterTree).
        AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
        var own = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m");
        SceneState.SetMachine(own);
        SceneState.SetPrintProfile(own.printprofiles[0]);
        SceneState.SelectSupportProfile(own.supportprofiles[0].SId);
        try
        {
            new SupportCommand().RaiseChanged();
            var panel = Assert.IsType<SupportController>(window.maf());
            var model = (SupportSettingsModel)typeof(SupportController).GetField("settingsModel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
            var inputs = PrinterJobTests.Controls((System.Windows.Forms.Control)model.RootGroup).Where(c => typeof(FCore.pelleria.SupportProfile).GetProperty(c.Name) != null).ToList();
            // One input per profile value the model copies (ApplyProfile/ReadProfile).
            Assert.Equal(36, inputs.Select(c => c.Name).Distinct().Count());
            ((NumericInputControl)inputs.Single(c => c.Name == "CriticalSurfaceDensity")).SetWidth(3.5f);
            ((CheckBoxItem)inputs.Single(c => c.Name == "ZMinima")).Checked = false;
            // The run's hand-over (Generate reads the panel back into the profile copy it gives SupportGenerator); the
            // generator is not started here: on this cube the scene layer's SupportGenerator does not end within seconds.
            FCore.pelleria.SupportProfile copy = own.supportprofiles[0].Duplicate(own.Id, false, string.Empty);
            panel.SaveProfile(copy);
            // The changed values, and one the panel loaded from the selected profile (0 in a fresh input).
            Assert.Equal(new[] { 3.5f, 0.5f }, new[] { copy.CriticalSurfaceDensity, copy.CreaseOffsetAmount });
            Assert.False(copy.ZMinima);
            Assert.Equal(2f, own.supportprofiles[0].CriticalSurfaceDensity);
            window.maj();
        }
        finally
        {
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(print);
            AppStartup.SetAppController(controller);
        }
    });
}
