using System.IO;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>
/// The File toolbar's Save as (SaveAsCommand: its save dialog, then ConfigLoader.Save by the chosen extension). The opens of a
/// PLY or G-code file the program wrote (PlyFileImporter, PlyImporter, GCodeImporter) stop at hidden strings and are not run here.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class FileGapJobTests
{
    // FileJobTests' set-up: settings, machine, error logger and theme, as the start leaves them.
    public FileGapJobTests() => new FileJobTests();

    [Fact]
    public void SaveAsWritesTheSceneCubeToTheChosenFileAndKeepsTheChosenFilter()
    {
        string path = Path.Combine(Path.GetTempPath(), "saveas_" + Path.GetRandomFileName() + ".stl");
        ObjectGroup cube = FileJobTests.OpenedGroupCube();
        var (dialogs, console, filter) = (AppStartup.dialogFactory, AppStartup.consoleMode, SceneState.GetSettings().SaveDialogFilterIndex);
        try
        {
            AppStartup.consoleMode = true;
            SceneState.stlObjects.Add(cube);
            SceneState.GetSettings().SaveDialogFilterIndex = 0;
            // The File toolbar's Save as, its save dialog confirmed on path with the filter it offers (1).
            AppStartup.dialogFactory = new FileExportJobTests.ChosenPath(path);
            AppHost.FindCommand("SaveAsCommand").RaiseChanged();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(path) && new FileInfo(path).Length == 84 + 12 * 50, 20000));
            byte[] b = File.ReadAllBytes(path);
            float[] v = Enumerable.Range(0, 12).SelectMany(f => Enumerable.Range(0, 9).Select(i => System.BitConverter.ToSingle(b, 84 + 50 * f + 12 + 4 * i))).ToArray();
            Assert.Equal(new[] { 12f, 1f, 33f }, new[] { System.BitConverter.ToUInt32(b, 80), v.Min(), v.Max() });
            Assert.Equal(1, SceneState.GetSettings().SaveDialogFilterIndex);
        }
        finally
        {
            (AppStartup.dialogFactory, AppStartup.consoleMode) = (dialogs, console);
            SceneState.GetSettings().SaveDialogFilterIndex = filter;
            SceneState.stlObjects.Remove(cube);
            File.Delete(path);
        }
    }

    [Fact]
    public void SaveAsWithAnEmptySceneReportsItAndWritesNothing()
    {
        string path = Path.Combine(Path.GetTempPath(), "saveas_" + Path.GetRandomFileName() + ".stl");
        var (dialogs, logger, scene) = (AppStartup.dialogFactory, AppStartup.GetErrorLogger(), SceneState.stlObjects.ToList());
        try
        {
            SceneState.stlObjects.Clear();
            AppStartup.SetErrorLogger(new DefaultErrorLogger());
            AppStartup.dialogFactory = new FileExportJobTests.ChosenPath(path);
            AppHost.FindCommand("SaveAsCommand").RaiseChanged();
            // The error, before any dialog: the chosen file is never written.
            Assert.EndsWith(": " + LocalizedStrings.LocalizedText234(), Assert.Single(AppStartup.GetErrorLogger().GetEntries()));
            Assert.False(File.Exists(path));
        }
        finally
        {
            AppStartup.dialogFactory = dialogs;
            AppStartup.SetErrorLogger(logger);
            SceneState.stlObjects.AddRange(scene);
        }
    }
}
