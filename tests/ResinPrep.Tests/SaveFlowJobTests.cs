using System;
using System.IO;
using FCore.objects;
using Xunit;

/// <summary>File jobs whose "save first" answer saves and then goes on (new document, exit).</summary>
[Collection(nameof(PrinterJobTests))]
public class SaveFlowJobTests
{
    /// <summary>A 10 x 20 x 30 mm cube added as the one step of a new undo history, with path as the current file.</summary>
    internal static void AddUnsavedCube(string path)
    {
        SceneState.undoHistory = new ProfileRegistry();
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        SceneState.stlObjects.Remove(cube);
        cube.IsShown = true; // on the platform, as an import leaves it
        SceneState.undoHistory.Execute(new ModelRegistrar(cube), false);
        FileWorkflow.SetCurrentFilePath(path);
    }

    /// <summary>A cube added as an undoable step under a current project file (the project extension is a hidden string: one of the shape an extension has stands in).</summary>
    private static void WithUnsavedCube(Action<string> body)
    {
        string extension = ThemeConfig.GetMissingText(), path = Path.Combine(Path.GetTempPath(), "flow_" + Path.GetRandomFileName() + ".rpj");
        ThemeConfig.SetMissingText(".rpj");
        var (history, file) = (SceneState.undoHistory, FileWorkflow.GetCurrentFilePath());
        try
        {
            AddUnsavedCube(path);
            body(path);
        }
        finally
        {
            ThemeConfig.SetMissingText(extension);
            (SceneState.undoHistory, ConfigLoader.primarySaveFlag) = (history, false);
            FileWorkflow.SetCurrentFilePath(file);
            SceneState.stlObjects.Clear();
            File.Delete(path);
        }
    }

    [Fact]
    public void NewWithUnsavedWorkAnsweredYesSavesTheProjectAndThenLoadsTheDefaultJob() => WindowJobTests.WithShownWindow((window, form) => WithUnsavedCube(path =>
    {
        // The scene layer's New (AppHost's element; the toolbar's is the window's, WindowFileJobTests) asks yes/no/cancel (read from the console): yes.
        LoggerCallJobTests.Answered("y\n", () => AppHost.FindCommand(nameof(NewDocumentCommand)).RaiseChanged());
        // The save (AppHost.Scene, the save command) writes the project on its own thread; its end loads the default job.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => SceneState.stlObjects.Count == 0, 20000));
        var project = new ProjectFileLoader(null, null, path);
        project.Start2(true);
        Assert.Equal(12, Assert.Single(Assert.Single(project.Objects).GetMeshes()).GetTriangles().Length);
        Assert.Equal(0, SceneState.undoHistory.GetCount());
        Assert.Equal(string.Empty, ConfigLoader.GetCurrentFileName());
    }));

    [Fact]
    public void NewWithUnsavedWorkAnsweredNoLoadsTheDefaultJobWithoutSaving() => WindowJobTests.WithShownWindow((window, form) => WithUnsavedCube(path =>
    {
        LoggerCallJobTests.Answered("n\n", () => AppHost.FindCommand(nameof(NewDocumentCommand)).RaiseChanged());
        // No: the default job loads at once and nothing is written.
        Assert.Empty(SceneState.stlObjects);
        Assert.Equal(0, SceneState.undoHistory.GetCount());
        Assert.False(File.Exists(path));
    }));

    [Fact]
    public void ExitWithUnsavedWorkAnsweredYesSavesTheProjectAndThenQuits() => WindowJobTests.WithShownWindow((window, form) => WithUnsavedCube(path =>
    {
        var exit = (ExitTool)AppHost.FindCommand(nameof(ExitTool));
        string settings = AppStartup.GetDataFolder() + Path.DirectorySeparatorChar + "_settings.dat";
        byte[] kept = File.Exists(settings) ? File.ReadAllBytes(settings) : null;
        try
        {
            // The question whether to save first, answered yes.
            Assert.Equal(new[] { LocalizedStrings.LocalizedText2212() }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.Yes, () => exit.Refresh(EventArgs.Empty)));
            Assert.True(exit.ExitConfirmed);
            // The save writes the project; its end runs the exit again, which (asked already) quits: the window is released.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return form.IsDisposed; }, 20000));
            Assert.True(new FileInfo(path).Length > 0);
        }
        finally
        {
            (exit.ExitPrompted, exit.ExitConfirmed) = (false, false);
            if (kept != null) File.WriteAllBytes(settings, kept); else File.Delete(settings);
        }
    }));
}
