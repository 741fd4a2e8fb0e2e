using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>The other command layer's web requests (AppSettings.BuildVersionQuery, ProjectActions) go to the set web service address.</summary>
[Collection(nameof(PrinterJobTests))]
public class WebAddressJobTests
{
    public WebAddressJobTests() => new SceneJobTests();

    // The console's AddMachine line (AddMachineCommand) with the id of a machine of the web service stand-in (serving it when
    // <served> is given; set as the web service address): what it printed, the requests the stand-in received (into <received>).
    private static string[] AddMachineFromConsole(Machine served, List<string> received)
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-web-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // Dates as plain text, which the program's reader takes too (its own format is a hidden string).
        if (served != null)
            File.WriteAllText(Path.Combine(folder, MachinePath + ".json"), System.Text.Json.JsonSerializer.Serialize(served, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
        var (before, router) = (VendorWebService.BaseUrl, AppStartup.GetCommandRouter());
        // The slice format check the added machine goes through (AppHost.GetSliceFormatRegistry), which the start sets up.
        AppStartup.SetCommandRouter(new CommandRouter());
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        VendorWebService.BaseUrl = server.Address;
        try
        {
            return (string[])typeof(MiscJobTests).GetMethod("RunFromConsole", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { new AddMachineCommand(), " MachineId=" + Id.ToString("N") });
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            AppStartup.SetCommandRouter(router);
            received.AddRange(server.Received);
            Directory.Delete(folder, true);
        }
    }

    // The argument check wants the table's separator (a hidden string) in the argument: the id's 32 digits hold it.
    private static readonly Guid Id = Guid.ParseExact(ResourceStrings.GetString(1582528055).PadRight(32, '0'), "N");

    // The path the program asks for: the download's path, the id and the "diameterSlider" flag (the query after it is not part of the name).
    private static readonly string MachinePath = ResourceStrings.GetString(1582504049) + Id + ResourceStrings.GetString(1582503959) + true;

    /// <summary>Runs <paramref name="test"/> on empty settings (the added machine's), restoring the settings and selection after.</summary>
    private static void OnEmptySettings(Action test)
    {
        var fields = new[] { "selectedMachine", "printProfile", "supportProfile", "settings" }.Select(n => typeof(AppSettings).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)).ToArray();
        object[] kept = fields.Select(f => f.GetValue(null)).ToArray();
        AppSettings.SetSettings(new FCore.code.PelleRia());
        try { test(); }
        finally { for (int i = 0; i < fields.Length; i++) fields[i].SetValue(null, kept[i]); }
    }

    // The console's AddMachine: ProjectActions.DownloadMachine fetches the machine of the typed id from the set web service, and the
    // command adds and selects it.
    [Fact]
    public void TheConsolesAddMachineAddsAndSelectsTheMachineTheSetWebServiceServesForTheId() => OnEmptySettings(() =>
    {
        var served = new Machine(MachineType.DLP, "served");
        served.EnsureDefaultProfiles();
        bool added = !ThemeConfig.SupportedFormats.Contains(served.SliceFormatId);
        if (added) ThemeConfig.SupportedFormats.Add(served.SliceFormatId);
        var received = new List<string>();
        try
        {
            string[] lines = AddMachineFromConsole(served, received);

            Assert.StartsWith("GET /" + MachinePath, Assert.Single(received));
            Machine machine = Assert.Single(AppSettings.GetSettings().Machines2);
            Assert.Equal((served.Id, "served"), (machine.Id, machine.Name));
            Assert.Same(machine, AppSettings.GetSelectedMachine());
            Assert.Equal(new[] { served.Id + ResourceStrings.GetString(1582503020) + "served" + ResourceStrings.GetString(1582373946), ResourceStrings.GetString(1582528115) + "Success" },
                lines.Skip(lines.Length - 2));
        }
        finally { if (added) ThemeConfig.SupportedFormats.Remove(served.SliceFormatId); }
    });

    // A machine the service does not have: the download's error (its 404) is printed under the settings' message, nothing is added.
    [Fact]
    public void AMachineTheWebServiceLacksIsReportedAndNothingIsAdded() => OnEmptySettings(() =>
    {
        var received = new List<string>();
        string[] lines = AddMachineFromConsole(null, received);

        Assert.Contains("404", Assert.Single(received));
        Assert.Empty(AppSettings.GetSettings().Machines2);
        Assert.Equal(ResourceStrings2.SettingsNotSavedAddOns(), lines[lines.Length - 3]);
        Assert.Contains("404", lines[lines.Length - 2]);
        Assert.Equal(ResourceStrings.GetString(1582528115) + "Error", lines.Last());
    });
}
