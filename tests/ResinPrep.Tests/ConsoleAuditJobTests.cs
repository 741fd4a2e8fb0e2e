using System;
using System.Linq;
using Xunit;

/// <summary>Faults found in an audit of the console's commands (issue 13), run as the console runs them.</summary>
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
}
