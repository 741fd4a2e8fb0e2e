using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

// The STL link's hand-off when no program is set yet (its picker of the programs folder), and the infill page's switch to the
// transparent view when it is done.
[Collection(nameof(PrinterJobTests))]
public class HandoffPickerJobTests
{
    public HandoffPickerJobTests() => new FileJobTests();

    [Fact]
    public void StlLinkWithNoProgramSetListsTheProgramsFolderAndHandsTheExportToTheOnePicked() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // The picker lists the programs kept in a folder below the data folder.
        string dir = Path.Combine(AppStartup.GetDataFolder(), ResourceStrings.GetString(1582501786)), script = Path.Combine(dir, "prog.sh"), got = Path.Combine(Path.GetTempPath(), "got-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + got + ".tmp\nmv " + got + ".tmp " + got + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        FCore.pelleria.Machine machine = AppSettings.GetMachineSetup();
        // The pick is saved to the settings file, which is put back afterwards.
        string before = machine.StlLinkPath, settings = AppHost.GetSettingsFolder() + ResourceStrings.GetString(1582505820);
        byte[] saved = File.Exists(settings) ? File.ReadAllBytes(settings) : null;
        CommandRouter router = AppStartup.GetCommandRouter();
        // The platform services the program's start hands on (AppStartup.acly).
        AppStartup.SetCommandRouter(new CommandRouter());
        machine.StlLinkPath = string.Empty;
        try
        {
            FileJobTests.WithInScene(FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 20f, 3f })), null, () =>
            {
                string[] listed = null;
                // Yes to "pick the program now?", then the picker: the user picks the program and presses OK.
                LoggerCallJobTests.Answered("y", () => PrinterJobTests.Modal(() => CommandRegistry.StlLinkExporter.RaiseChanged(), (tick, buttons, dialog) =>
                {
                    var programs = PrinterJobTests.Controls(dialog).OfType<RadioButton>().ToList();
                    listed = programs.Select(p => p.Text).ToArray();
                    programs.Single(p => p.Text == "prog.sh").PerformClick();
                    PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                    return false;
                }));
                Assert.Equal(new[] { "prog.sh" }, listed);
                Assert.Equal(script, machine.StlLinkPath);
                Assert.True(CommandRegistry.StlLinkExporter.ExportPending);
                // The export file's extension comes from the hidden strings, so under their stand-in no writer takes the file:
                // the export's end is called here as the writer calls it when done.
                FileWorkflow.PostExportResult(true, null);
            });
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(got), 20000));
            string exported = File.ReadAllText(got).Trim();
            Assert.StartsWith(AppHost.GetTempFolder(), exported);
            Assert.EndsWith(ResourceStrings.GetString(1582499358) + "stl", exported);
            Assert.False(CommandRegistry.StlLinkExporter.ExportPending);
        }
        finally
        {
            machine.StlLinkPath = before;
            AppStartup.SetCommandRouter(router);
            if (saved != null) File.WriteAllBytes(settings, saved); else File.Delete(settings);
            CommandRegistry.StlLinkExporter.ExportPending = false;
            File.Delete(script);
            if (!Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
            File.Delete(got);
        }
    });

    [Fact]
    public void InfillWithTheTransparentViewBoxTickedShowsTheLatticeInTransparentView() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // A selected hollowed cube for the lattice to span.
        SupportMirrorJobTests.SelectedHollowCube();
        int steps = SceneState.undoHistory.GetCount();
        bool tip = SceneState.GetSettings().FinishInfillShowTip;
        SceneState.GetSettings().FinishInfillShowTip = false;
        SceneState.cameraMode = CameraModeKind.Default;
        try
        {
            AppHost.FindCommand(nameof(InfillFeature)).RaiseChanged();
            var page = Assert.IsType<InfillPage>(window.GetActiveTool());
            // "Switch to transparent view" (unticked as the page opens) on; then the page's run.
            PrinterJobTests.Controls((Control)page.Owner).OfType<CheckBox>().Single(b => b.Name == EncodedStringTable.LookupString(-2032614617)).Checked = true;
            page.TriggerSecondaryAction();
            for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.GetActiveWorkspace() != null && DateTime.Now < until; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
        }
        finally { SceneState.GetSettings().FinishInfillShowTip = tip; }
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        Assert.Equal(CameraModeKind.Transparent, SceneState.cameraMode);
    });
}
