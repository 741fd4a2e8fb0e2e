using System.IO;
using System.Linq;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ScenePanelJobTests
{
    [Fact]
    public void ALoadStartedFromAnImportsCallbackKeepsItsOwnCallback()
    {
        new FileJobTests(); // its set-up: scene settings, error logger, machine
        string first = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 1f, 1, 1 }), second = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 });
        var (console, recent) = (AppStartup.consoleMode, SceneState.GetSettings().RecentFiles?.ToList());
        ImportOperation opened = null;
        try
        {
            AppStartup.consoleMode = true;
            ConfigLoader.Load(first, false, false, true, true, i => ConfigLoader.Load(second, false, false, true, true, j => opened = j));
            Assert.True(System.Threading.SpinWait.SpinUntil(() => opened != null, 10000));
            Assert.Equal(second, opened.GetFilePath());
            Assert.Equal(4f, opened.Objects.Single().GetPrimaryBounds().GetMax().X);
        }
        finally
        {
            (AppStartup.consoleMode, SceneState.GetSettings().RecentFiles) = (console, recent);
            SceneState.SetActiveWorkspace(null);
            foreach (string f in new[] { first, second }) File.Delete(f);
        }
    }
}
