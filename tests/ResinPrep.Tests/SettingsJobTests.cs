using System.IO;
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
