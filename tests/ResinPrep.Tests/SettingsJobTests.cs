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
        string before = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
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
        var machineBefore = AppSettings.GetSelectedMachine();
        var profileBefore = AppSettings.GetPrintProfile();
        System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        if (AppStartup.GetErrorLogger() == null)
            AppStartup.SetErrorLogger(new bct());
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
            AppSettings.SetSelectedMachine(machineBefore);
            AppSettings.SetPrintProfile(profileBefore);
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }
    }
}
