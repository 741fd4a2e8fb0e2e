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
        try
        {
            // The import group's SLC page (ConfigurationPanelCommand: SettingPage.OptionsImport, SettingKey.Slc).
            ConsoleViewJobTests.OnSettingsPage(-2032633187, dialog =>
            {
                shown = PrinterJobTests.Controls(dialog).Select(c => c.Name).ToArray();
                PrinterJobTests.Controls(dialog).OfType<CheckBoxItem>().Single(c => c.Name.EndsWith(nameof(FCore.pelleria.FImportSlcSettings.KeepSLCFile))).Checked = true;
            });
            Assert.True(SceneState.GetSettings().ImportSlcSettings.KeepSLCFile);
            Assert.All(new[] { "ImportSLC", "XYResolution", "ReduceMesh", "ReduceMeshPct", "UseMultiThreading" },
                p => Assert.Contains(shown, n => n.EndsWith(p) || n.StartsWith(p + EncodedStringTable.LookupString(-2032609557))));
        }
        finally
        {
            SceneState.GetSettings().ImportSlcSettings = slc;
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            foreach (string folder in Directory.GetDirectories(Path.GetTempPath(), Path.GetFileName(home) + "*"))
                Directory.Delete(folder, true);
        }
    });

    [Fact]
    public void AutomaticSupportPanelShowsItsSettingsReadsThemBackForItsRunAndItsRunButtonSupportsARaisedCubeInOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var (controller, machine, print) = (AppStartup.GetAppController(), SceneState.GetMachine(), SceneState.GetPrintProfile());
        // Unlicensed: the power-lattice structure is offered but disabled (BuildParameterTree).
        AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
        var own = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m");
        SceneState.SetMachine(own);
        SceneState.SetPrintProfile(own.printprofiles[0]);
        SceneState.SelectSupportProfile(own.supportprofiles[0].SId);
        // A selected cube 5 mm above the plate, added as the program adds a part.
        var part = SupportEditJobTests.Part(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f }, "cube");
        try
        {
            new SupportCommand().RaiseChanged();
            var panel = Assert.IsType<SupportController>(window.GetActiveTool());
            var model = (SupportSettingsModel)typeof(SupportController).GetField("settingsModel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
            var inputs = PrinterJobTests.Controls((System.Windows.Forms.Control)model.RootGroup).Where(c => typeof(FCore.pelleria.SupportProfile).GetProperty(c.Name) != null).ToList();
            // One input per profile value the model copies (ApplyProfile/ReadProfile).
            Assert.Equal(36, inputs.Select(c => c.Name).Distinct().Count());
            ((NumericInputControl)inputs.Single(c => c.Name == "CriticalSurfaceDensity")).SetWidth(3.5f);
            ((CheckBoxItem)inputs.Single(c => c.Name == "ZMinima")).Checked = false;
            // A structure sub-setting (the profile's split-lattice panel).
            var structure = typeof(SupportController).GetField("structureSettings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
            ((System.Collections.Generic.Dictionary<string, IFloatSettings>)typeof(ObjectSettingsPanel).GetField("Floats", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(structure))["DiameterTop"].SetWidth(0.7f);
            // The run's hand-over (Generate reads the panel back into the profile copy it gives SupportGenerator).
            FCore.pelleria.SupportProfile copy = own.supportprofiles[0].Duplicate(own.Id, false, string.Empty);
            panel.SaveProfile(copy);
            // The changed values, and one the panel loaded from the selected profile (0 in a fresh input).
            Assert.Equal(new[] { 3.5f, 0.5f }, new[] { copy.CriticalSurfaceDensity, copy.CreaseOffsetAmount });
            Assert.False(copy.ZMinima);
            Assert.Equal(new[] { 2f, 0.7f }, new[] { own.supportprofiles[0].CriticalSurfaceDensity, copy.SupportLatticeSplitSetting.DiameterTop });
            Assert.NotEqual(0.7f, own.supportprofiles[0].SupportLatticeSplitSetting.DiameterTop);
            // The run button: the generator runs in the background (held at its wait for the part's transform until it is
            // taken) and ends through the panel's finish step, which clears the run.
            part.SetIsTransforming(true);
            SupportGenerator run = null;
            // A run that went well tells nothing in a message box at its end.
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
            {
                PrinterJobTests.Click((ImageButton)typeof(SupportController).GetField("runButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel));
                run = Assert.IsType<SupportGenerator>(SceneState.GetActiveWorkspace());
                part.SetIsTransforming(false);
                for (int i = 0; i < 100 && run.IsRunning(); i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(30); }
            }));
            Assert.Null(SceneState.GetActiveWorkspace());
            Assert.False(run.IsRunning() || run.HasFailed());
            // The generator's steps reached the panel's progress bar (ProgressReporter -> the active workspace's callback, OnProgress).
            Assert.Equal(100, ((ProgressIndicator)typeof(SupportController).GetField("progressBar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel)).Value);
            // The part was lifted to the profile's 8 mm above the plate and stands on supports whose feet are on the plate.
            Assert.Equal(8f, part.GetPrimaryBounds().GetMin().Z, 3);
            var supports = part.GetChildren().OfType<AttachedObjectGroup>().ToList();
            Assert.NotEmpty(supports);
            Assert.Equal(0f, supports.SelectMany(p => p.CreateRenderGroups()).SelectMany(m => m.GetTransformedVertices()).Min(v => v.Z), 3);
            // Lift and supports are one undo step.
            new UndoCommand().Run(new string[0]);
            Assert.Empty(part.GetChildren());
            Assert.Equal(5f, SceneJobTests.Box(part)[2], 3);
            window.CloseActiveTool();
        }
        finally
        {
            AppStartup.consoleMode = true;
            part.SetIsTransforming(false);
            SceneState.SetActiveWorkspace(null);
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(print);
            AppStartup.SetAppController(controller);
        }
    });

    [Fact]
    public void AutomaticSupportPanelSwitchedToTheDefaultStructureAndNoFootKeepsNoClosedSettingsPanelAndSizesItsDensityFromTheDefaultDiameter() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var (machine, print) = (SceneState.GetMachine(), SceneState.GetPrintProfile());
        var own = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m");
        SceneState.SetMachine(own);
        SceneState.SetPrintProfile(own.printprofiles[0]);
        SceneState.SelectSupportProfile(own.supportprofiles[0].SId);
        try
        {
            new SupportCommand().RaiseChanged();
            var panel = Assert.IsType<SupportController>(window.GetActiveTool());
            System.Func<string, System.Reflection.FieldInfo> field = name => typeof(SupportController).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var model = (SupportSettingsModel)field("settingsModel").GetValue(panel);
            // The selectors' choices (each raises the model's structure or foot event): a lattice whose top diameter is
            // edited to 0.7, then the default structure, which has no settings section; a raft foot, then none.
            model.SetStructureType(FCore.pelleria.SupportStructureType.Lattice);
            ((System.Collections.Generic.Dictionary<string, IFloatSettings>)typeof(ObjectSettingsPanel).GetField("Floats", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(field("structureSettings").GetValue(panel)))["DiameterTop"].SetWidth(0.7f);
            model.SetStructureType(FCore.pelleria.SupportStructureType.Default);
            model.SetFootType(FCore.pelleria.SupportFootType.Raft);
            model.SetFootType(FCore.pelleria.SupportFootType.None);
            Assert.Equal(0.5f, panel.GetSupportDiameter());
            // The density slider moved to 50 % sets the critical density to 4 x 0.5 / 0.5 (OnDensityChanged, SetDensity).
            var inputs = PrinterJobTests.Controls((System.Windows.Forms.Control)model.RootGroup).ToList();
            PrinterJobTests.Controls(inputs.OfType<NumericSlider>().Single(c => c.Name == "Density")).OfType<System.Windows.Forms.TrackBar>().Single().Value = 50;
            Assert.Equal(4f, ((NumericInputControl)inputs.Single(c => c.Name == "CriticalSurfaceDensity")).GetWidth(), 3);
            Assert.Null(field("structureSettings").GetValue(panel));
            Assert.Null(field("footSettings").GetValue(panel));
            window.CloseActiveTool();
        }
        finally
        {
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(print);
        }
    });
}
