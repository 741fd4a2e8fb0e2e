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
