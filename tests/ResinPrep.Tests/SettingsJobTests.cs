using System.IO;
using System.Linq;
using Xunit;

public class SettingsJobTests
{
    [Fact]
    public void SettingsFileWrittenByTheProgramReadsBackEqual()
    {
        string path = Path.Combine(Path.GetTempPath(), "resinprep-settings-" + System.Guid.NewGuid().ToString("N") + ".xml");
        try
        {
            var settings = new FCore.code.PelleRia();
            settings.ShowIslands = !settings.ShowIslands;
            settings.ShowIslandsOnlyFirstLayer = true;

            Assert.Equal(path, SettingsManager.SaveSettings(settings, path));
            FCore.code.PelleRia read = SettingsManager.LoadSettings(path);

            Assert.Equal(settings.ShowIslands, read.ShowIslands);
            Assert.True(read.ShowIslandsOnlyFirstLayer);
        }
        finally
        {
            File.Delete(path);
        }
    }
}

[Collection(nameof(PrinterJobTests))]
public class SettingsRecoveryTests
{
    [Fact]
    public void ACorruptSettingsFileIsSetAsideAndReplacedByDefaults()
    {
        string home = Path.Combine(Path.GetTempPath(), "resinprep-data-" + System.Guid.NewGuid().ToString("N"));
        string before = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME"), message = SettingsManager.LoadErrorMessage;
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        try
        {
            string folder = AppStartup.GetDataFolder();
            Assert.StartsWith(home, folder);
            File.WriteAllText(Path.Combine(folder, "_settings.dat"), "<PelleRia><broken");

            Assert.False(SettingsManager.TryLoadSettings());

            Assert.Single(Directory.GetFiles(folder, "_setting_corrupted*.dat"));
            Assert.Equal("<PelleRia><broken", File.ReadAllText(Directory.GetFiles(folder, "_setting_corrupted*.dat")[0]));
            Assert.NotNull(SettingsManager.LoadSettings(Path.Combine(folder, "_settings.dat")));
        }
        finally
        {
            // The start would show the load's error (AppStartup.Shutdown) in every later window.
            SettingsManager.LoadErrorMessage = message;
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }
    }

    [Fact]
    public void LoadingSettingsWithBackupsOnCopiesThemIntoTheBackupFolderOncePerDay()
    {
        string home = Path.Combine(Path.GetTempPath(), "resinprep-data-" + System.Guid.NewGuid().ToString("N"));
        string before = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        var current = SceneState.GetSettings();
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        try
        {
            string backups = Path.Combine(home, "backups") + Path.DirectorySeparatorChar;
            SettingsManager.SaveSettings(new FCore.code.PelleRia { SettingsFileBackups = true, SettingsBackupPeriod = FCore.pelleria.FPeriod.Daily, SettingsBackFolder = backups });

            Assert.True(SettingsManager.TryLoadSettings());
            Assert.True(SettingsManager.TryLoadSettings());

            string copy = Assert.Single(Directory.GetFiles(backups));
            Assert.Equal("settings_backup_" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".dat", Path.GetFileName(copy));
            Assert.Equal(backups, SettingsManager.LoadSettings(copy).SettingsBackFolder);
        }
        finally
        {
            SceneState.SetSettings(current);
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }
    }
}

[Collection(nameof(PrinterJobTests))]
public class SettingsCommandTests
{
    [Fact]
    public void AnExportedConfigurationImportsBackEqualAndTheConsoleSaveWritesTheSettingsFile()
    {
        string home = Path.Combine(Path.GetTempPath(), "resinprep-data-" + System.Guid.NewGuid().ToString("N"));
        string before = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        var previous = SceneState.GetSettings();
        var profileBefore = AppSettings.GetPrintProfile();
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        if (AppStartup.GetErrorLogger() == null)
            AppStartup.SetErrorLogger(new DefaultErrorLogger());
        var settings = new FCore.code.PelleRia();
        settings.ApplyWhiteLabelDefaults();
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "Exported machine");
        machine.Validate();
        machine.EnsureDefaultProfiles();
        settings.Machines2.Add(machine);
        settings.ShowIslands = !settings.ShowIslands;
        settings.RecentFiles.Add("recent.stl");
        SceneState.SetSettings(settings);
        try
        {
            string path = Path.Combine(AppStartup.GetDataFolder(), "exported.xml");
            Assert.Equal(CommandResult.Success, new ExportConfigurationCommand().Export(new PathConfig { Path = path }));
            SceneState.SetSettings(new FCore.code.PelleRia());

            Assert.Equal(CommandResult.Success, new ImportConfigurationCommand().ImportFile(new StoragePathSettings { StoragePath = path }));

            var read = SceneState.GetSettings();
            Assert.NotSame(settings, read);
            Assert.Equal(machine.Id, Assert.Single(read.Machines2).Id);
            Assert.Equal("Exported machine", read.Machines2[0].Name);
            Assert.Equal(machine.printprofiles.Select(p => p.PId), read.Machines2[0].printprofiles.Select(p => p.PId));
            Assert.Equal(settings.ShowIslands, read.ShowIslands);
            Assert.Empty(read.RecentFiles);

            AppSettings.SetSelectedMachine(read.Machines2[0]);
            AppSettings.SetPrintProfile(read.Machines2[0].printprofiles.Last());
            Assert.Equal(CommandResult.Success, new HelpCommand().Execute(new string[0]));
            var saved = ProjectActions.LoadSettings(AppHost.GetSettingsFolder() + ResourceStrings.GetString(1582505820));
            Assert.Equal(machine.Id, saved.LastUsedMachine);
            Assert.Equal(machine.printprofiles.Last().PId, saved.LastUsedMachinePrintProfile);
            Assert.Equal(machine.Id, Assert.Single(saved.Machines2).Id);
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            SceneState.SetSettings(previous);
            AppSettings.SetSelectedMachine(null);
            AppSettings.SetPrintProfile(profileBefore);
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }
    }
    [Fact]
    public void AConfigurationWithoutMachinesOrUnreadableIsRefusedAndTheCurrentOneKept()
    {
        string path = Path.Combine(Path.GetTempPath(), "resinprep-config-" + System.Guid.NewGuid().ToString("N") + ".xml");
        var previous = SceneState.GetSettings();
        var current = new FCore.code.PelleRia();
        SceneState.SetSettings(current);
        if (AppStartup.GetErrorLogger() == null)
            AppStartup.SetErrorLogger(new DefaultErrorLogger());
        try
        {
            Assert.Equal(CommandResult.Success, new ExportConfigurationCommand().Export(new PathConfig { Path = path }));
            Assert.Equal(CommandResult.Error, new ImportConfigurationCommand().ImportFile(new StoragePathSettings { StoragePath = path }));
            File.WriteAllText(path, "<PelleRia><broken");
            Assert.Equal(CommandResult.Error, new ImportConfigurationCommand().ImportFile(new StoragePathSettings { StoragePath = path }));
            Assert.Equal(CommandResult.Error, new ExportConfigurationCommand().Export(new PathConfig { Path = string.Empty }));
            Assert.Same(current, SceneState.GetSettings());
        }
        finally
        {
            SceneState.SetSettings(previous);
            File.Delete(path);
        }
    }
}

[Collection(nameof(PrinterJobTests))]
public class MachineLibraryTests
{
    private static FCore.pelleria.Machine NewMachine(string name)
    {
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, name);
        machine.Validate();
        machine.EnsureDefaultProfiles();
        return machine;
    }

    [Fact]
    public void MachinePrintAndSupportProfilesWrittenByTheProgramReadBackWithTheirValues()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-profiles-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            var machine = NewMachine("Written machine");
            machine.PixelsX = 1234;
            machine.SizeZ = 98.5f;
            machine.printprofiles[0].ExposureTime = 4321;
            machine.printprofiles[0].LayerThickness = 0.035f;
            machine.supportprofiles[0].Density = 3.25f;
            var settings = new FCore.code.PelleRia();
            settings.Machines2.Add(machine);

            var read = Assert.Single(SettingsManager.LoadSettings(SettingsManager.SaveSettings(settings, Path.Combine(folder, "settings.xml"))).Machines2);
            var print = (FCore.pelleria.PrintProfile)new System.Xml.Serialization.XmlSerializer(typeof(FCore.pelleria.PrintProfile))
                .Deserialize(File.OpenRead(machine.printprofiles[0].SaveToFile(Path.Combine(folder, "print.xml"))));
            var support = (FCore.pelleria.SupportProfile)new System.Xml.Serialization.XmlSerializer(typeof(FCore.pelleria.SupportProfile))
                .Deserialize(File.OpenRead(machine.supportprofiles[0].SaveToFile(Path.Combine(folder, "support.xml"))));

            Assert.Equal(machine.Id, read.Id);
            Assert.Equal(1234, read.PixelsX);
            Assert.Equal(98.5f, read.SizeZ);
            Assert.Equal(4321, read.printprofiles[0].ExposureTime);
            Assert.Equal(0.035f, read.printprofiles[0].LayerThickness);
            Assert.Equal(3.25f, read.supportprofiles[0].Density);
            Assert.Equal(machine.printprofiles[0].PId, print.PId);
            Assert.Equal(4321, print.ExposureTime);
            Assert.Equal(0.035f, print.LayerThickness);
            Assert.Equal(machine.supportprofiles[0].SId, support.SId);
            Assert.Equal(3.25f, support.Density);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task MachinesAreAddedAndUpdatedFromTheVendorServiceListedExportedImportedMadeDefaultAndRemoved()
    {
        if (ThemeConfig.GetTitleLabel() == null)
            ThemeConfig.ApplyDefaults();
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-web-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "machine", "GetMachineSolution"));
        var served = NewMachine("Library machine");
        File.WriteAllText(Path.Combine(folder, "machine", "GetMachineSolution", served.TypeId + ".json"),
            System.Text.Json.JsonSerializer.Serialize(served, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
        bool console = AppStartup.consoleMode;
        var previous = SceneState.GetSettings();
        var machineBefore = SceneState.GetMachine();
        string urlBefore = VendorWebService.BaseUrl;
        var first = NewMachine("Library machine");
        first.TypeId = served.TypeId;
        first.Default = true;
        first.printprofiles.Add(new FCore.pelleria.PrintProfile(first) { PName = "Old profile" });
        var settings = new FCore.code.PelleRia();
        settings.Machines2.Add(first);
        SceneState.SetSettings(settings);
        SceneState.SetMachine(first);
        AppStartup.consoleMode = true;
        var router = AppStartup.GetCommandRouter();
        AppStartup.SetCommandRouter(new CommandRouter());
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        VendorWebService.BaseUrl = server.Address;
        try
        {
            var add = System.Threading.Tasks.Task.Run(() => new MachineAddCommand().Run(new TypeIdHolder { TypeId = served.TypeId }));
            Assert.Same(add, await System.Threading.Tasks.Task.WhenAny(add, System.Threading.Tasks.Task.Delay(10000)));
            Assert.Equal(CommandResult.Success, await add);

            var added = settings.Machines2[1];
            Assert.Equal(served.TypeId, added.TypeId);
            Assert.NotEqual(served.Id, added.Id);
            Assert.NotEqual("Library machine", added.Name);
            Assert.Equal(served.printprofiles.Select(p => p.PId), added.printprofiles.Select(p => p.PId));
            Assert.All(added.printprofiles, p => Assert.Equal(added.Id, p.PMachineId));

            var update = System.Threading.Tasks.Task.Run(() => new MachineSaveCommand().UpdateMachine(new MachineUpdateSettings { MachineId = first.Id, MergePrintProfiles = FCore.fui.Configuration.Dialogs.MachineUpdateOptions.MergeOptions.Merge }));
            Assert.Same(update, await System.Threading.Tasks.Task.WhenAny(update, System.Threading.Tasks.Task.Delay(10000)));
            Assert.Equal(CommandResult.Success, await update);
            var updated = settings.Machines2[1];
            Assert.DoesNotContain(first, settings.Machines2);
            Assert.Equal("Library machine", updated.Name);
            Assert.True(updated.Default);
            Assert.Equal(served.printprofiles.Select(p => p.PName).Concat(new[] { "Old profile" }), updated.printprofiles.Select(p => p.PName));
            Assert.Same(updated, SceneState.GetMachine());

            string file = added.ExportXml(Path.Combine(folder, "exported.machine"));
            MachineSettingsHelper.LoadMachineFile(file, out bool loaded, out string message);
            Assert.True(loaded, message);
            Assert.Equal(3, settings.Machines2.Count);
            Assert.StartsWith(added.Name, settings.Machines2[2].Name);
            Assert.Equal(3, settings.Machines2.Select(m => m.Name).Distinct().Count());
            Assert.NotEqual(added.Id, settings.Machines2[2].Id);

            settings.Machines2[2].SetAsDefault();
            Assert.Equal(new[] { false, false, true }, settings.Machines2.Select(m => m.Default));

            var output = new StringWriter();
            var stdout = System.Console.Out;
            System.Console.SetOut(output);
            try { Assert.Equal(CommandResult.Success, new MachineListCommand().Run(new string[0])); }
            finally { System.Console.SetOut(stdout); }
            Assert.Equal(settings.Machines2.Select(m => m.Id + EncodedStringTable.LookupString(-2032513257) + m.Name), output.ToString().Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries));

            Assert.Equal(CommandResult.Success, new RemoveMachineCommand().RemoveMachine(new MachineIdentity2 { MachineId = updated.Id }));
            Assert.DoesNotContain(updated, settings.Machines2);
            Assert.Same(added, SceneState.GetMachine());
        }
        finally
        {
            VendorWebService.BaseUrl = urlBefore;
            AppStartup.SetCommandRouter(router);
            AppStartup.consoleMode = console;
            SceneState.SetSettings(previous);
            SceneState.SetMachine(machineBefore);
            Directory.Delete(folder, true);
        }
    }
}

[Collection(nameof(PrinterJobTests))]
public class ConsoleProfileTests
{
    [Fact]
    public void AParameterSetFromTheConsoleShowsInTheProfile()
    {
        bool console = AppStartup.consoleMode;
        var previous = SceneState.GetSettings();
        var machineBefore = SceneState.GetMachine();
        var profileBefore = SceneState.GetPrintProfile();
        var supportField = typeof(SceneState).GetField("supportProfile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        object supportBefore = supportField.GetValue(null);
        var output = new StringWriter();
        var stdout = System.Console.Out;
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "Console machine");
        machine.Validate();
        var settings = new FCore.code.PelleRia();
        settings.Machines2.Add(machine);
        SceneState.SetSettings(settings);
        try
        {
            SceneState.SelectMachine(machine.Id);
            AppStartup.consoleMode = true;
            System.Console.SetOut(output);

            var set = new SetParameterCommand();
            Assert.Equal(CommandResult.Success, set.Execute(new SettingItem2 { SettingType = FCore.pelleria.FSettingType.PrintProfile, Name = "ExposureTime", Value = "5432" }));
            Assert.Equal(CommandResult.Success, set.Execute(new SettingItem2 { SettingType = FCore.pelleria.FSettingType.SupportProfile, Name = "SName", Value = "Console supports" }));
            Assert.Equal(CommandResult.Success, set.Execute(new SettingItem2 { SettingType = FCore.pelleria.FSettingType.PrinterProfile, Name = "SizeZ", Value = "123" }));
            Assert.Equal(CommandResult.Success, new SettingCommand().ApplySetting(new SettingEntry2 { SettingType = FCore.pelleria.FSettingType.MachineSettings, Name = "SizeX", Value = "77" }));
            Assert.Equal(CommandResult.Success, new ListProfilesCommand().Run(new MachineIdentity4()));
            Assert.Equal(CommandResult.Success, new PrinterInfoCommand().Run(new string[0]));
            Assert.Equal(CommandResult.Success, new ProfileInfoCommand().Execute(new string[0]));

            Assert.Equal(5432, machine.printprofiles[0].ExposureTime);
            Assert.Same(machine.printprofiles[0], SceneState.GetPrintProfile());
            Assert.Equal(new[] { 77f, 123f }, new[] { machine.SizeX, machine.SizeZ });
            string sep = EncodedStringTable.LookupString(-2032513257);
            var lines = output.ToString().Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);
            Assert.Contains("PrintProfile.ExposureTime = 5432", lines);
            Assert.Contains(machine.supportprofiles[0].SId + sep + "Console supports", lines);
            Assert.Contains(machine.printprofiles[0].PId + sep + machine.printprofiles[0].PName, lines);
            Assert.Contains(machine.Id + ResourceStrings.GetString(1582503020) + "Console machine", lines);
        }
        finally
        {
            System.Console.SetOut(stdout);
            AppStartup.consoleMode = console;
            SceneState.SetSettings(previous);
            SceneState.SetMachine(machineBefore);
            SceneState.SetPrintProfile(profileBefore);
            supportField.SetValue(null, supportBefore);
        }
    }
}

[Collection(nameof(PrinterJobTests))]
public class MaterialDownloadTests
{
    [Fact]
    public void MaterialListAndMaterialAreDownloadedAndDecryptedFromTheVendorService()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-web-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "Material", "GetMaterialFile"));
        var id = System.Guid.NewGuid();
        File.WriteAllText(Path.Combine(folder, "Material", "GetMaterials.json"),
            "[{\"MaterialId\":\"" + id + "\",\"Name\":\"Grey resin\",\"Producer\":\"Stand-in\"},{\"MaterialId\":\"" + System.Guid.NewGuid() + "\",\"Name\":\"Clear resin\"}]");
        File.WriteAllText(Path.Combine(folder, "Material", "GetMaterialFile", id + ".json"), "{\"MaterialId\":\"" + id + "\",\"Name\":\"Grey resin\",\"Producer\":\"Stand-in\"}");
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder, data => Cipher.Encrypt(data, ColorPalette.GetWhiteLabel()));
        server.Start();
        string before = VendorWebService.BaseUrl;
        VendorWebService.BaseUrl = server.Address;
        try
        {
            var done = new System.Threading.ManualResetEventSlim();
            bool failed = true;
            object list = null, material = null;
            string message = null;
            new SettingsManager().DownloadMaterialList(0, null, (f, d, m) => { failed = f; list = d; message = m; done.Set(); }, false);
            Assert.True(done.Wait(5000));
            Assert.False(failed, message);
            done.Reset();
            new SettingsManager().DownloadMaterial(0, id, null, (f, d, m) => { failed = f; material = d; message = m; done.Set(); });
            Assert.True(done.Wait(5000));
            Assert.False(failed, message);

            var materials = Assert.IsType<System.Collections.Generic.List<FCore.pelleria.MaterialDto>>(list);
            Assert.Equal(new[] { "Grey resin", "Clear resin" }, materials.Select(m => m.Name));
            Assert.Equal(id, materials[0].MaterialId);
            var one = Assert.IsType<FCore.pelleria.MaterialDto>(material);
            Assert.Equal(id, one.MaterialId);
            Assert.Equal("Stand-in", one.Producer);
            Assert.Equal(2, server.Received.Count());
            Assert.Contains("encrypted", server.Received.Last());
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            Directory.Delete(folder, true);
        }
    }
}

public class SettingsFrameworkRulesTests
{
    [Fact]
    public void FTypesIdFindsTheSettingsClassAndRangeAndEnumAttributesAreReadByName()
    {
        var type = SerializationHelper.GetIdToTypeMap()[(int)FCore.io.FTypes.FSupportBaseConnectorSettings];
        Assert.Equal(typeof(FCore.objects.FSupportBaseConnectorSettings), type);

        var none = FCore.pelleria.FRangeAttribute.GetMinMax(type, "width");
        Assert.Equal(-1, none.Decimals);
        Assert.Equal("width - ", none.Name);

        var item = new SettingItem2();
        var property = typeof(SettingItem2).GetProperty(nameof(SettingItem2.SettingType));
        var editor = (EnumSetting)property.GetCustomAttributes(false).Single();
        Assert.True(editor.ParseValue(item, property, "SupportProfile"));
        Assert.Equal(FCore.pelleria.FSettingType.SupportProfile, item.SettingType);
        Assert.False(editor.ParseValue(item, property, "NoProfile"));
        Assert.Equal(FCore.pelleria.FSettingType.SupportProfile, item.SettingType);
    }

    [Fact]
    public void LoadedMachinesGetRightsFromTheirFlagsAndProfilesWithoutRightsTakeTheMachines()
    {
        string path = Path.Combine(Path.GetTempPath(), "resinprep-rights-" + System.Guid.NewGuid().ToString("N") + ".xml");
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "Rights machine");
        machine.Validate();
        machine.MRightsLayerThickness = 0;
        machine.SectionLayerThickness = false;
        machine.SettingAntiAliasing = true;
        machine.printprofiles[0].RightsDlp = 0;
        machine.printprofiles[0].PLocked = true;
        machine.printprofiles[0].PCanCopy = machine.printprofiles[0].PCanDelete = machine.printprofiles[0].PCanEdit = machine.printprofiles[0].PCanExport = true;
        var settings = new FCore.code.PelleRia();
        settings.Machines2.Add(machine);
        try
        {
            var read = Assert.Single(SettingsManager.LoadSettings(SettingsManager.SaveSettings(settings, path)).Machines2);

            Assert.Equal(new[] { 3, 1, 1 }, new[] { read.MRightsLayerThickness, read.MRightsAntiAliasing, read.MRightsGeneralProperties });
            var profile = read.printprofiles[0];
            Assert.Equal(read.MRightsDlp, (int)profile.RightsDlp);
            Assert.Equal(3, (int)profile.RightsLayerThickness);
            Assert.False(profile.PCanCopy || profile.PCanDelete || profile.PCanEdit || profile.PCanExport);
        }
        finally
        {
            File.Delete(path);
        }
    }
}

[Collection(nameof(PrinterJobTests))]
public class DefaultMachineChoiceTests
{
    [Fact]
    public void TheStartSelectsTheLastUsedMachineAndProfileOrElseTheDefaultOnes()
    {
        bool console = AppStartup.consoleMode;
        var previous = SceneState.GetSettings();
        var machineBefore = SceneState.GetMachine();
        var profileBefore = SceneState.GetPrintProfile();
        var machines = new[] { "A", "B", "C" }.Select(n => new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, n)).ToList();
        machines.ForEach(m => { m.Validate(); m.printprofiles.Add(new FCore.pelleria.PrintProfile(m)); });
        machines[1].Default = true;
        machines[1].printprofiles[1].Default = true;
        var settings = new FCore.code.PelleRia { SelectLastUsedMachineOnStartUp = false, LastUsedMachine = machines[2].Id, LastUsedMachinePrintProfile = machines[2].printprofiles[1].PId };
        settings.Machines2.AddRange(machines);
        AppStartup.consoleMode = true;
        SceneState.SetSettings(settings);
        try
        {
            AppStartup.LoadMachineSettings();
            Assert.Same(machines[1], SceneState.GetMachine());
            Assert.Same(machines[1].printprofiles[1], SceneState.GetPrintProfile());

            settings.SelectLastUsedMachineOnStartUp = true;
            AppStartup.LoadMachineSettings();
            Assert.Same(machines[2], SceneState.GetMachine());
            Assert.Same(machines[2].printprofiles[1], SceneState.GetPrintProfile());

            settings.LastUsedMachinePrintProfile = System.Guid.NewGuid();
            AppStartup.LoadMachineSettings();
            Assert.Same(machines[2].printprofiles[0], SceneState.GetPrintProfile());
        }
        finally
        {
            AppStartup.consoleMode = console;
            SceneState.SetSettings(previous);
            SceneState.SetMachine(machineBefore);
            SceneState.SetPrintProfile(profileBefore);
        }
    }
}

[Collection(nameof(PrinterJobTests))]
public class ConfigurationPagesTests
{
    private static void WithShownWindow(System.Action<DocumentManager, System.Windows.Forms.Form> body) => WindowJobTests.WithShownWindow(body);

    [Fact]
    public void TheGeneralInteractionAndImportPagesShowThePelleRiaSettingsAndATickedOneReachesTheSettings() => WithShownWindow((window, form) =>
    {
        string home = Path.Combine(Path.GetTempPath(), "resinprep-pages-" + System.Guid.NewGuid().ToString("N")), before = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        var shown = new System.Collections.Generic.Dictionary<int, string[]>();
        var user = new System.Windows.Forms.Timer { Interval = 50 };
        user.Tick += (o, e) =>
        {
            user.Stop();
            var dialog = System.Windows.Forms.Application.OpenForms.OfType<DirectoryStore>().Single();
            try
            {
                var tree = PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().First();
                // General, the first Interaction page and Import: the names of the controls each page builds.
                foreach (int page in new[] { -2032486225, -2032633261, -2032478745 })
                {
                    tree.SelectedNode = tree.Nodes.Find(EncodedStringTable.LookupString(page), true).Single();
                    shown[page] = PrinterJobTests.Controls(dialog).Select(c => c.Name).ToArray();
                }
                tree.SelectedNode = tree.Nodes.Find(EncodedStringTable.LookupString(-2032633261), true).Single();
                PrinterJobTests.Controls(dialog).OfType<CheckBoxItem>().Single(c => c.Name.EndsWith(nameof(FCore.code.PelleRia.GridSnap))).Checked = true;
                tree.SelectedNode = tree.Nodes.Find(EncodedStringTable.LookupString(-2032633182), true).Single();
                PrinterJobTests.Controls(dialog).OfType<CheckBoxItem>().Single(c => c.Name.EndsWith(nameof(FCore.code.PelleRia.SliceTrackBarDouble))).Checked = true;
            }
            finally
            {
                dialog.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        };
        user.Start();
        try
        {
            Assert.False(SceneState.GetSettings().GridSnap);
            Assert.False(SceneState.GetSettings().SliceTrackBarDouble);
            // The track bar setting is marked conditional (HasCondition): its change brings the settings-applied message, once.
            Assert.Equal(new[] { LocalizedStrings.LocalizedText1902() }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => CommandRegistry.ConfigurationPanelCommand.RaiseChanged()));
            Assert.True(SceneState.GetSettings().GridSnap);
            Assert.True(SceneState.GetSettings().SliceTrackBarDouble);
            // A check box, a slider, a combo box, a two-way switch and a spinner: each kind of row the PelleRia attributes ask for.
            foreach (var (page, properties) in new[] { (-2032486225, new[] { "DarkTheme", "IconSize", "UIStyle", "ToolPanelsOnLeft", "CheckForUpdates" }),
                (-2032633261, new[] { "GridSnap", "GridSnapDistance", "Mouse3DCameraMode", "Mouse3DSpeed", "ContextMenuEnabled" }),
                (-2032478745, new[] { "ImportPlacement", "ScaleOnImport", "VertexIndexingTolerance" }) })
                Assert.All(properties, p => Assert.Contains(shown[page], n => n.EndsWith(p) || n.StartsWith(p + EncodedStringTable.LookupString(-2032609557))));
        }
        finally
        {
            user.Dispose();
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            foreach (string folder in Directory.GetDirectories(Path.GetTempPath(), Path.GetFileName(home) + "*"))
                Directory.Delete(folder, true);
        }
    });

    [Fact]
    public void AConfirmedResetRestoresTheDefaultSettingsAndKeepsTheMachinesWhenAsked() => WithShownWindow((window, form) =>
    {
        string home = Path.Combine(Path.GetTempPath(), "resinprep-reset-" + System.Guid.NewGuid().ToString("N")), before = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        var defaults = new FCore.code.PelleRia();
        defaults.ApplyWhiteLabelDefaults();
        // The language page the reset shows, cancelled: it saves nothing, so the reset saves the defaults (its OK saves the current settings).
        var user = new System.Windows.Forms.Timer { Interval = 50 };
        user.Tick += (o, e) =>
        {
            // After the two questions.
            var page = System.Windows.Forms.Application.OpenForms.OfType<DirectoryStore>().LastOrDefault();
            if (page == null) return;
            user.Stop();
            page.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        };
        var old = SceneState.GetSettings();
        old.GridSnap = !defaults.GridSnap;
        SettingsManager.SaveSettings(old, string.Empty);
        try
        {
            // Reset: yes; keep the machines: yes.
            user.Start();
            Assert.Equal(new[] { LocalizedStrings.ResetConfigurationCaption(), LocalizedStrings.ResourceText263() }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.Yes, () => CommandRegistry.ResetConfigurationCommand.RaiseChanged()));

            var reset = SceneState.GetSettings();
            Assert.NotSame(old, reset);
            Assert.Equal(defaults.GridSnap, reset.GridSnap);
            Assert.Equal(old.Machines2.Single().Id, Assert.Single(reset.Machines2).Id);
            var saved = SettingsManager.LoadSettings(Path.Combine(AppStartup.GetDataFolder(), "_settings.dat"));
            Assert.Equal(defaults.GridSnap, saved.GridSnap);
            Assert.Equal(old.Machines2.Single().Id, Assert.Single(saved.Machines2).Id);
        }
        finally
        {
            user.Dispose();
            SceneState.SetSettings(old);
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            foreach (string folder in Directory.GetDirectories(Path.GetTempPath(), Path.GetFileName(home) + "*"))
                Directory.Delete(folder, true);
        }
    });
}
