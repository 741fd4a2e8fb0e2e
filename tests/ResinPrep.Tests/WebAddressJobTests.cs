using System;
using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>The other command layer's web requests (AppSettings.BuildVersionQuery, ProjectActions) go to the set web service address.</summary>
[Collection(nameof(PrinterJobTests))]
public class WebAddressJobTests
{
    public WebAddressJobTests() => new SceneJobTests();

    // The console's AddMachine line (AddMachineCommand): ProjectActions.DownloadMachine fetches the machine of the typed id from the web
    // service stand-in, and the command adds and selects it.
    [Fact]
    public void TheConsolesAddMachineAddsAndSelectsTheMachineTheSetWebServiceServesForTheId()
    {
        // The argument check wants the table's separator (a hidden string) in the argument: the id's 32 digits hold it.
        Guid id = Guid.ParseExact(ResourceStrings.GetString(1582528055).PadRight(32, '0'), "N");
        var served = new Machine(MachineType.DLP, "served");
        served.EnsureDefaultProfiles();
        // The path the program asks for: the download's path, the id and the "pro" flag (the query after it is not part of the name).
        string path = ResourceStrings.GetString(1582504049) + id + ResourceStrings.GetString(1582503959) + true;
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-web-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // Dates as plain text, which the program's reader takes too (its own format is a hidden string).
        File.WriteAllText(Path.Combine(folder, path + ".json"), System.Text.Json.JsonSerializer.Serialize(served, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
        var fields = new[] { "selectedMachine", "printProfile", "supportProfile", "settings" }.Select(n => typeof(AppSettings).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)).ToArray();
        object[] kept = fields.Select(f => f.GetValue(null)).ToArray();
        var (before, router) = (VendorWebService.BaseUrl, AppStartup.GetCommandRouter());
        bool added = !ThemeConfig.SupportedFormats.Contains(served.SliceFormatId);
        if (added) ThemeConfig.SupportedFormats.Add(served.SliceFormatId);
        AppSettings.SetSettings(new FCore.code.PelleRia());
        // The slice format check the added machine goes through (AppHost.GetSliceFormatRegistry), which the start sets up.
        AppStartup.SetCommandRouter(new CommandRouter());
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        VendorWebService.BaseUrl = server.Address;
        try
        {
            string[] lines = (string[])typeof(MiscJobTests).GetMethod("RunFromConsole", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { new AddMachineCommand(), " MachineId=" + id.ToString("N") });

            Assert.StartsWith("GET /" + path, Assert.Single(server.Received));
            Machine machine = Assert.Single(AppSettings.GetSettings().Machines2);
            Assert.Equal((served.Id, "served"), (machine.Id, machine.Name));
            Assert.Same(machine, AppSettings.GetSelectedMachine());
            Assert.Equal(new[] { served.Id + ResourceStrings.GetString(1582503020) + "served" + ResourceStrings.GetString(1582373946), ResourceStrings.GetString(1582528115) + "Success" },
                lines.Skip(lines.Length - 2));
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            AppStartup.SetCommandRouter(router);
            if (added) ThemeConfig.SupportedFormats.Remove(served.SliceFormatId);
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(null, kept[i]);
            Directory.Delete(folder, true);
        }
    }
}
