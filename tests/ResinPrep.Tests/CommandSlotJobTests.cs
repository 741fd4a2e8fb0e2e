using System;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Jobs that reach their command through an AppHost slot the start fills (lno, lok, features).</summary>
[Collection(nameof(PrinterJobTests))]
public class CommandSlotJobTests
{
    [Fact]
    public void ExitWithUnsavedWorkSavesTheProjectFirstWhenTheUserSaysYes() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string path = Path.Combine(Path.GetTempPath(), "slot-" + Guid.NewGuid().ToString("N") + ".stl");
        var (input, history, file) = (Console.In, SceneState.undoHistory, FileWorkflow.GetCurrentFilePath());
        try
        {
            // The white label's texts the start applies (the STL header is its title).
            if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
            SaveFlowJobTests.AddUnsavedCube(path);
            Assert.True(SceneState.undoHistory.GetChangesSinceSave() > 0);
            // The exit's question whether to save first, answered yes.
            var exit = new ExitTool();
            Assert.Equal(new[] { LocalizedStrings.LocalizedText2212() }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.Yes, () => exit.Refresh()));
            // Yes: the work is saved under the current file first (AppHost.lno, the save command).
            Assert.True(exit.ExitConfirmed);
            // The save writes on its own thread: the cube's 12 triangles.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return File.Exists(path) && new FileInfo(path).Length == 84 + 12 * 50; }, 20000));
        }
        finally
        {
            Console.SetIn(input);
            SceneState.undoHistory = history;
            FileWorkflow.SetCurrentFilePath(file);
            File.Delete(path);
        }
    });

    [Fact]
    public void AnOpenedPartIsSelectedWhenTheSettingsAskForIt() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 4f, 5f, 6f });
        ImportOperation opened = null;
        try
        {
            // With windows (not the shown window's console mode) and the setting on, the import selects what it added (AppHost.lok).
            AppStartup.consoleMode = false;
            SceneState.GetSettings().SelectImportedObject = true;
            ConfigLoader.Load(stl, false, true, true, false, i => opened = i);
            Assert.True(Assert.Single(opened.Objects).IsSelected());
        }
        finally { File.Delete(stl); }
    });

    [Fact]
    public void TheSupportProfileEditorLeavesOutTheLargeLatticeWithoutThePowerLattice() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // The start's licence filter after the commands are registered (acly): without a licence the power lattice is off.
        CommandRegistry.ApplyLicenseFilters();
        try
        {
            var profile = SceneState.GetMachine().supportprofiles.First();
            // As the machine page's support profile edit opens it.
            var host = AppStartup.dialogFactory.CreateWindowHost("edit", true);
            new SupportSettingsEditor(host, profile);
            var list = PrinterJobTests.Controls((System.Windows.Forms.Control)host).OfType<ZalvaRa.ThumbnailListView<FAttachedObjectSettings>>().Single();
            var listed = list.Items.Cast<ThumbnailListItem>().Select(i => i.GetTagValue()).ToList();
            Assert.Equal(13, listed.Count);
            Assert.Contains(profile.SupportCrossSettings, listed);
            Assert.DoesNotContain(profile.SupportLargeLatticeSettings, listed);
        }
        finally
        {
            foreach (CommandBase command in new CommandBase[] { CommandRegistry.PowerLatticeCommand, CommandRegistry.FileCommand4, CommandRegistry.ToolRegistration })
                command.IsExpanded(true);
        }
    });
}
