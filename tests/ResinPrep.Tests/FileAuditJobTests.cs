using System.IO;
using System.Linq;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class FileAuditJobTests
{
    // FileJobTests' set-up: settings, machine, error logger and theme, as the start leaves them.
    public FileAuditJobTests() => new FileJobTests();

    [Fact]
    public void ProjectSavedFromTheFileMenuOpensAgainWithItsPartInPlace() => SceneJobTests.AppHostLayer(() =>
    {
        // The project extension is a hidden string; the save and the open choose the project format by one of the shape an extension has.
        string extension = ThemeConfig.GetMissingText(), path = Path.Combine(Path.GetTempPath(), "prj_" + Path.GetRandomFileName() + ".rpj");
        ThemeConfig.SetMissingText(".rpj");
        var (deselect, tool, console) = (CommandRegistry.EditCommand8, CommandRegistry.RecentFilesTool, AppStartup.consoleMode);
        (CommandRegistry.EditCommand8, CommandRegistry.RecentFilesTool, AppStartup.consoleMode) = (new DeselectAllCommand2(), new RecentFilesTool(), true);
        try
        {
            // Save as with the project type chosen (SaveAsTool -> FileWorkflow.ExportFile -> ProjectFileSaver).
            AppSettings.LoadedModels.Add(FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 1f, 2, 3 }, new[] { 11f, 22, 33 })));
            FileWorkflow.ExportFile(path, false, false);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 20000));
            AppSettings.LoadedModels.Clear();
            // The open's reader of the project type (FileWorkflow.OpenFile's ProjectFileDocument; its format list is a stand-in without it).
            FileWorkflow.ActivateDocument(new ProjectFileDocument(FileWorkflow.CompleteImport, FileWorkflow.PostImportStatus, path), true);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => AppSettings.LoadedModels.Count > 0 && AppSettings.GetActiveView() == null, 20000));
            Mesh mesh = Assert.Single(Assert.Single(AppSettings.LoadedModels).GetMeshList());
            Vector3 min = mesh.TransformPoint(mesh.GetBounds().Min), max = mesh.TransformPoint(mesh.GetBounds().Max);
            Assert.Equal(new[] { 12f, 1f, 2f, 3f, 11f, 22f, 33f }, new[] { mesh.GetTriangles().Length, min.X, min.Y, min.Z, max.X, max.Y, max.Z });
        }
        finally
        {
            System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 2000);
            AppSettings.SetActiveView(null);
            ThemeConfig.SetMissingText(extension);
            FileWorkflow.SetCurrentFilePath(string.Empty);
            (CommandRegistry.EditCommand8, CommandRegistry.RecentFilesTool, AppStartup.consoleMode) = (deselect, tool, console);
            File.Delete(path);
        }
    });

    [Fact]
    public void OpenWithUnsavedWorkAnsweredYesShowsItsFileDialogOnceTheSaveHasEnded() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var (undo, console) = (AppSettings.UndoStack, AppStartup.consoleMode);
        AppSettings.UndoStack = new UndoRedoHistory();
        var step = new SupportBatch(); // something to lose
        step.Add(new SupportBatch());
        AppSettings.UndoStack.Push(step, false);
        try
        {
            // Yes: the save runs first (the window's SaveCommand2, told by the open's flag what follows it).
            LoggerCallJobTests.Answered("y", () => CommandRegistry.FileCommand2.RaiseChanged());
            // The save's end (FileWorkflow.PostExportResult, the project writer's callback) on the window's thread: the open's file dialog
            // comes, which refuses the filter the hidden strings' stand-in builds.
            AppStartup.consoleMode = false;
            var dialog = Assert.IsType<System.ArgumentException>(Record.Exception(() => FileWorkflow.PostExportResult(true, null)));
            Assert.Contains(nameof(OpenFileCommand.OpenFiles), dialog.StackTrace);
            Assert.False(FileWorkflow.RefreshRequested);
        }
        finally { (AppSettings.UndoStack, AppStartup.consoleMode, FileWorkflow.RefreshRequested) = (undo, console, false); }
    });
}
