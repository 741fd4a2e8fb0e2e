using System.Linq;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class MachineStartTests
{
    [Fact]
    public void WithNoMachineTheStartAddsTheSampleMachineAndSelectsItsFirstProfile()
    {
        bool console = AppStartup.consoleMode;
        var previous = SceneState.GetSettings();
        AppStartup.consoleMode = true;
        SceneState.SetSettings(new FCore.code.PelleRia());
        try
        {
            AppStartup.LoadMachineSettings();

            var machine = Assert.Single(SceneState.GetSettings().Machines2);
            Assert.Equal("Sample Machine", machine.Name);
            Assert.Same(machine, SceneState.GetMachine());
            Assert.NotEmpty(machine.printprofiles);
            Assert.Same(machine.printprofiles.First(), SceneState.GetPrintProfile());
        }
        finally
        {
            AppStartup.consoleMode = console;
            SceneState.SetSettings(previous);
        }
    }
}
