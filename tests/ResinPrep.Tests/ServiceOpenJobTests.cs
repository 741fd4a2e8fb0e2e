using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.fcode.whitelabel_settings.axtra;
using Xunit;

// Service jobs of issues 10 and 11 that earlier tests did not reach: the ERP helper run, the Magics help update list,
// the NanoDLP uploads and the crash report.
[Collection(nameof(PrinterJobTests))]
public class ServiceOpenJobTests
{
    public ServiceOpenJobTests() => new FileJobTests();

    [Fact]
    public void ErpLauncherRunsTheHelperWithTheJobFileAndOpensThePartsItWritesBack()
    {
        // The helper program beside the program (its folder and name are hidden strings): a script that records its argument,
        // writes the machine and one part into the job file it is given, and ends with 0.
        string helper = FileUtils.JoinPaths(new[] { AppHost.GetInstallFolder(), ResourceStrings.GetString(1582501386), ResourceStrings.GetString(1582490089) }) + ResourceStrings.GetString(1582490083);
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 5f });
        var settings = AppSettings.GetSettings();
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "erp");
        machine.Validate();
        Directory.CreateDirectory(Path.GetDirectoryName(helper));
        File.WriteAllText(helper, "#!/bin/sh\necho \"$1\" > \"$0.arg\"\nf=\"${1#" + ResourceStrings.GetString(1582489868) + "}\"\nprintf '{\"MachineProfileId\":\"" + machine.Id
            + "\",\"PlatformName\":\"Plate 9\",\"Files\":[{\"Path\":\"" + stl + "\"}]}' > \"$f\"\n");
        Process.Start("chmod", "+x \"" + helper + "\"").WaitForExit();
        var (console, scene, deselect, thin, tool) = (AppStartup.consoleMode, AppSettings.vfo.ToList(), CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool);
        (CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool) = (new DeselectAllCommand(), new ImportThinSupportsCommand(), new RecentFilesTool());
        AppStartup.consoleMode = true;
        settings.Machines2.Add(machine);
        try
        {
            SceneJobTests.AppHostLayer(() =>
            {
                AxtraErpLauncher.ErpFilePath = null;
                AxtraErpLauncher.LaunchErpTool(false);

                // The helper got the job file in the data folder; the machine it named is selected, its part opened.
                Assert.Equal(ResourceStrings.GetString(1582489868) + AxtraErpLauncher.ErpFilePath, File.ReadAllText(helper + ".arg").Trim());
                Assert.StartsWith(AppStartup.GetDataFolder(), AxtraErpLauncher.ErpFilePath);
                Assert.Same(machine, AppSettings.GetSelectedMachine());
                Assert.Equal("Plate 9", AxtraErpLauncher.PlatformName);
                Assert.True(System.Threading.SpinWait.SpinUntil(() => AppSettings.vfo.Count > 0, 20000));
                var box = Assert.Single(AppSettings.vfo).GetSecondaryBox();
                Assert.Equal(new[] { 10f, 20f, 5f }, new[] { box.GetMax().X - box.GetMin().X, box.GetMax().Y - box.GetMin().Y, box.GetMax().Z - box.GetMin().Z });
            });
        }
        finally
        {
            settings.Machines2.Remove(machine);
            AppSettings.SetSelectedMachine(null);
            (AppStartup.consoleMode, CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool) = (console, deselect, thin, tool);
            AppSettings.vfo.Clear();
            AppSettings.vfo.AddRange(scene);
            File.Delete(AxtraErpLauncher.ErpFilePath);
            AxtraErpLauncher.ErpFilePath = AxtraErpLauncher.PlatformName = null;
            Directory.Delete(Path.GetDirectoryName(helper), true);
            File.Delete(stl);
        }
    }
}
