using System;
using System.Linq;
using Xunit;

/// <summary>Faults in the console's commands, run as the console runs them.</summary>
[Collection(nameof(PrinterJobTests))]
public class ConsoleAuditJobTests
{
    // MiscJobTests' console run: the line typed with the command's name, the command in the registry's Extra group; what it printed.
    private static string[] RunFromConsole(CommandBase command, string arguments) => (string[])typeof(MiscJobTests)
        .GetMethod("RunFromConsole", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { command, arguments });

    // Key=value arguments need the table's separator, which the stand-in's text lacks: a typed argument is refused by the
    // command's own argument check, before the command does anything.
    [Fact]
    public void TheAddMachineCommandRunsFromTheConsole()
    {
        var add = new AddMachineCommand();
        Assert.Equal(ResourceStrings.GetString(1582528115) + "InvalidArguments", RunFromConsole(add, " MachineId=x").Last());
    }

    [Fact]
    public void AnArgumentARegistryCommandCannotReadIsNamedOnTheConsole()
    {
        var switchMachine = new SwitchMachineCommand();
        Assert.Equal(new[] { ResourceStrings.GetString(1582528069) + switchMachine.Name() + ResourceStrings.GetString(1582527902), ResourceStrings.GetString(1582528047) + "MachineId=x",
            ResourceStrings.GetString(1582528115) + "InvalidArguments" }, RunFromConsole(switchMachine, " MachineId=x"));
    }

    [Fact]
    public void AMachineTheConsoleAddsWithASliceFormatTheEditionLacksIsAddedWithTheRoutersNote()
    {
        var fields = new[] { "selectedMachine", "printProfile", "supportProfile", "settings" }.Select(n => typeof(AppSettings).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)).ToArray();
        object[] kept = fields.Select(f => f.GetValue(null)).ToArray();
        var (router, formats, console) = (AppStartup.GetCommandRouter(), ColorPalette.availableSliceFormats, AppStartup.consoleMode);
        AppStartup.SetCommandRouter(new CommandRouter());
        ColorPalette.availableSliceFormats = new System.Collections.Generic.List<FCore.pelleria.SliceFormat> { FCore.pelleria.SliceFormat.CWS };
        AppStartup.consoleMode = true;
        AppSettings.SetSettings(new FCore.code.PelleRia());
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "served") { SliceFormatId = FCore.pelleria.SliceFormat.CXDLP };
        machine.EnsureDefaultProfiles();
        int lines = AppHost.ConsoleLines.Count;
        try
        {
            // The download's end as AddMachineCommand.AddMachine hands it (its state's OnComplete with the downloaded machine).
            System.Type state = typeof(AddMachineCommand).GetNestedType("AddMachineState", System.Reflection.BindingFlags.NonPublic);
            state.GetMethod("OnComplete", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(System.Activator.CreateInstance(state), new object[] { false, machine, null });
            Assert.Same(machine, Assert.Single(AppSettings.GetSettings().Machines2));
            Assert.Same(machine, AppSettings.GetSelectedMachine());
            Assert.Equal(new[] { new CommandRouter().GetSliceFormatWarning(FCore.pelleria.SliceFormat.CXDLP) }, AppHost.ConsoleLines.Skip(lines));
        }
        finally
        {
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(null, kept[i]);
            (ColorPalette.availableSliceFormats, AppStartup.consoleMode) = (formats, console);
            AppStartup.SetCommandRouter(router);
        }
    }

    [Fact]
    public void TheDiagnosticsCommandWritesTheLicencesInfoOnTheConsoleLineByLine()
    {
        var controller = AppStartup.GetAppController();
        var licence = new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0);
        AppStartup.SetAppController(licence);
        try
        {
            string[] lines = RunFromConsole(new DiagnosticsCommand(), "");
            Assert.Equal(licence.GetInfoText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries), lines.Skip(1).Take(lines.Length - 2));
            Assert.Equal(ResourceStrings.GetString(1582528115) + "Success", lines.Last());
        }
        finally { AppStartup.SetAppController(controller); }
    }

    // The command's usage line (Commit, as the console prints it), and the name CommandBase's own usage shows: the command's id without the registry's suffix.
    private static string[] UsageOf(CommandBase command)
    {
        int lines = AppHost.ConsoleLines.Count;
        command.Commit();
        return AppHost.ConsoleLines.Skip(lines).ToArray();
    }

    private static string ConsoleName(CommandBase command) => command.Name().Replace(ResourceStrings.GetString(1582527902), string.Empty);

    [Fact]
    public void TheItemReportsUsageLineIsItsHelpText()
    {
        var report = new ItemReportTool();
        Assert.Equal(new[] { report.Description().Replace(ResourceStrings.GetString(1582527902), string.Empty) }, UsageOf(report));
    }

    [Fact]
    public void TheExitCommandsUsageLineIsItsNameAndDoesNotEndTheProgram()
    {
        // ExitCommand has no usage of its own: CommandBase's prints its name (its Execute would shut the program down).
        var exit = new ExitCommand();
        Assert.Equal(new[] { ConsoleName(exit) }, UsageOf(exit));
    }
}
