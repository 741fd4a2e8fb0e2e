using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.pelleria;
using Xunit;

/// <summary>Service jobs run from the program against the web service stand-in.</summary>
[Collection(nameof(PrinterJobTests))]
public class ServiceAuditJobTests
{
    [Fact]
    public void TheMachinesPagesUpdateWithMergeChosenAddsOnlyTheOldProfilesTheDownloadLacks() => WindowJobTests.WithShownWindow((window, main) =>
    {
        // The start's machine has a profile of its own; the service offers a newer machine of its type without it.
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-mupd-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "machine", "GetMachineSolution"));
        Machine mine = SceneState.GetMachine();
        Machine served = mine.CloneMachine();
        mine.printprofiles.Add(new PrintProfile(mine) { PName = "Mine only" });
        ThemeConfig.SupportedFormats.Add(served.SliceFormatId);
        File.WriteAllText(Path.Combine(folder, "machine", "GetMachineSolution", mine.TypeId + ".json"),
            System.Text.Json.JsonSerializer.Serialize(served, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
        File.WriteAllText(Path.Combine(folder, "machine", "GetMachineSolutions.json"), "[{\"TypeId\":\"" + mine.TypeId + "\",\"LastUpdate\":\""
            + mine.LastUpdated.AddDays(1).ToString("s") + "\",\"LastUpdateComment\":\"new pixels\"}]");
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        // The list is fetched afresh (an earlier job may have left one loaded, which the second click would take for this one).
        SceneState.machineListLoaded = SceneState.machineUpdateAvailable = false;
        string before = VendorWebService.BaseUrl;
        VendorWebService.BaseUrl = server.Address;
        string[] choices = null;
        int clicks = 0;
        try
        {
            // Check for updates, then Update on the machine; in the merge window the user picks Merge for the print profiles.
            ServiceOpenJobTests.Logged(() => PrinterJobTests.Modal(() => new ConfigurationPanelCommand().OpenPanel(EncodedStringTable.LookupString(-2032513212), null), (tick, buttons, form) =>
            {
                if (!PrinterJobTests.Controls(form).OfType<FolderTreeView>().Any())
                {
                    var radios = PrinterJobTests.Controls(form).OfType<RadioButton>().ToList();
                    choices = radios.Select(r => r.Text).ToArray();
                    radios.First(r => r.Text == nameof(FCore.fui.Configuration.Dialogs.MachineUpdateOptions.MergeOptions.Merge)).PerformClick();
                    PrinterJobTests.Click(buttons.Single(b => b.Heading() == "OK"));
                    return false;
                }
                if (tick < 2 || clicks == 2 || (clicks == 1 && !SceneState.machineListLoaded)) return !SceneState.GetSettings().Machines2.Contains(mine);
                foreach (ListViewItem item in PrinterJobTests.Controls(form).OfType<TileListView>().Single().Items) item.Selected = item.Tag == mine;
                string button = clicks++ == 0 ? ResourceStrings2.PrinterUpdatesLabel() : ResourceStrings2.UpdateAvailableLabel();
                form.BeginInvoke(new Action(() => PrinterJobTests.Click(buttons.Single(b => b.Heading() == button))));
                return false;
            }));

            // Each of the three choices once, for print and for support profiles.
            Assert.Equal(2, choices.Count(c => c == nameof(FCore.fui.Configuration.Dialogs.MachineUpdateOptions.MergeOptions.Merge)));
            Assert.Equal(6, choices.Length);
            Machine updated = SceneState.GetMachine();
            Assert.NotSame(mine, updated);
            Assert.Equal(served.printprofiles.Select(p => p.PName).Concat(new[] { "Mine only" }), updated.printprofiles.Select(p => p.PName));
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            ThemeConfig.SupportedFormats.Remove(served.SliceFormatId);
            SceneState.machineListLoaded = SceneState.machineUpdateAvailable = false;
            SceneState.machineListDtos = null;
            Directory.Delete(folder, true);
        }
    });
}
