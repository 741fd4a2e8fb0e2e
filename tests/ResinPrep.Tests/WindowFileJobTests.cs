using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's File buttons New, Save and Replace on a 20 mm cube opened as the start argument (AppSettings' part list).</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowFileJobTests
{
    // FileJobTests' set-up: settings, machine, error logger and theme, as the start leaves them.
    public WindowFileJobTests() => new FileJobTests();

    private static readonly float[] Centred = { -10f, -10f, 0f, 10f, 10f, 20f };

    // In the shown window, the cube opened as the window's start opens it and selected; the current file, which the start sets to
    // the cube, and the recent files are put back after.
    private static void OnOpenedCube(Action<RenderContext> job) => SceneJobTests.InShownWindow(view =>
    {
        var (file, recent) = (FileWorkflow.GetCurrentFilePath(), AppSettings.GetAppSettings().RecentFiles?.ToList());
        try
        {
            RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).Single();
            Assert.Equal(Centred, SceneJobTests.Box(cube));
            job(cube);
        }
        finally { FileWorkflow.SetCurrentFilePath(file); AppSettings.GetAppSettings().RecentFiles = recent; }
    });

    // The window's messages run until its document job (an open, a save) has ended.
    private static void UntilTheJobHasEnded() =>
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return AppSettings.GetActiveView() == null; }, 20000));

    [Fact]
    public void NewFromItsToolbarButtonAnsweredNoEmptiesThePartList() => OnOpenedCube(cube =>
    {
        // The open is one undo step: something to lose, so New asks whether to save first.
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        // New ends with the isometric view reset: the camera is put back after.
        SceneJobTests.KeepingTheCamera(() => Assert.Equal(new[] { ResourceStrings2.UnsavedChangesQuestion() }, LoggerCallJobTests.AnsweredInBox(DialogResult.No, ToolbarClickJobTests4.ClickToolbar<NewDocumentCommand2>)));
        Assert.Empty(AppSettings.LoadedModels);
        Assert.Equal(0, AppSettings.UndoStack.GetCount());
        Assert.Equal(string.Empty, FileWorkflow.GetCurrentFilePath());
    });

    [Fact]
    public void SaveFromItsToolbarButtonWritesTheProjectUnderItsNameOrAsksForOne() => OnOpenedCube(cube =>
    {
        // The project extension is a hidden string; the save chooses the project format by one of the shape an extension has.
        string extension = ThemeConfig.GetMissingText(), named = Path.Combine(Path.GetTempPath(), "save_" + Path.GetRandomFileName() + ".rpj"), chosen = Path.ChangeExtension(named, ".2.rpj");
        DialogFactory dialogs = AppStartup.dialogFactory;
        ThemeConfig.SetMissingText(".rpj");
        try
        {
            // With a project name set it is saved there, with none the save dialog asks for one (the user chooses a name); no box.
            FileWorkflow.SetCurrentFilePath(named);
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () => { ToolbarClickJobTests4.ClickToolbar<SaveCommand2>(); UntilTheJobHasEnded(); }));
            FileWorkflow.SetCurrentFilePath(string.Empty);
            AppStartup.dialogFactory = new UpdateDownloadJobTests.SaveTo(chosen);
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () => { ToolbarClickJobTests4.ClickToolbar<SaveCommand2>(); UntilTheJobHasEnded(); }));
            Assert.Equal(chosen, FileWorkflow.GetCurrentFilePath());
            Assert.Same(cube, Assert.Single(AppSettings.LoadedModels));
            // Each project opens again (the open's reader of the project type) with the cube, its 12 facets in place.
            foreach (string project in new[] { named, chosen })
            {
                FileWorkflow.ActivateDocument(new ProjectFileDocument(FileWorkflow.CompleteImport, FileWorkflow.PostImportStatus, project), true);
                UntilTheJobHasEnded();
                RenderContext opened = AppSettings.LoadedModels.Last();
                Assert.NotSame(cube, opened);
                Assert.Equal(12, Assert.Single(opened.GetMeshList()).GetTriangles().Length);
                Assert.Equal(Centred, SceneJobTests.Box(opened));
                AppSettings.LoadedModels.Remove(opened);
            }
        }
        finally
        {
            ThemeConfig.SetMissingText(extension);
            AppStartup.dialogFactory = dialogs;
            File.Delete(named);
            File.Delete(chosen);
        }
    });

    [Fact]
    public void ReplaceFromItsToolbarButtonPutsTheChosenFilesMeshIntoTheSelectedPart() => OnOpenedCube(cube =>
    {
        string box = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        DialogFactory dialogs = AppStartup.dialogFactory;
        AppStartup.dialogFactory = new SliceCurveJobTests.Chosen(box, dialogs);
        try
        {
            // The open dialog chooses the box; the replacing part's other name is asked about: yes, the part takes it.
            Assert.Equal(new[] { ResourceStrings2.mgi() }, LoggerCallJobTests.AnsweredInBox(DialogResult.Yes, () => { ToolbarClickJobTests4.ClickToolbar<ReplaceFileCommand>(); UntilTheJobHasEnded(); }));
            Assert.Same(cube, Assert.Single(AppSettings.LoadedModels));
            Assert.Equal(Path.GetFileName(box), cube.ModelName);
            Assert.Equal(new[] { -10f, -10f, 0f, 0f, 10f, 30f }, SceneJobTests.Box(cube));
            AppSettings.UndoStack.Undo();
            Assert.Equal(Centred, SceneJobTests.Box(cube));
        }
        finally { AppStartup.dialogFactory = dialogs; File.Delete(box); }
    });
}
