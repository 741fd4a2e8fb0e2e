using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Workflows run from their menus, the console start and the console's reports (issue 13), run as their users run them.</summary>
[Collection(nameof(PrinterJobTests))]
public class WorkflowAuditJobTests
{
    private sealed class InputEnded : Exception
    {
    }

    // Standard input of the console: the typed lines, then the end of the session (the console has no end of its own but its exit).
    private sealed class TypedLines : System.IO.StringReader
    {
        public TypedLines(params string[] lines) : base(string.Join(Environment.NewLine, lines)) { }

        public override string ReadLine() => base.ReadLine() ?? throw new InputEnded();
    }

    // The console start behind the licence checks as the test host has them (no expiry: VerifyLicense and CheckServerLicense let
    // the commands run, as they do for a licence that holds), in the shown window's state (registered commands, console mode).
    [Fact]
    public void TheConsoleStartRunsTheCommandsGivenAfterItsArgumentThenTheTypedOnes() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var (started, output, input, address) = (AppStartup.isStarted, Console.Out, Console.In, VendorWebService.BaseUrl);
        // The first start's language presets (ShowLanguageSelection) are asked of the web service: nothing answers here.
        VendorWebService.BaseUrl = "http://127.0.0.1:9/";
        var written = new System.IO.StringWriter();
        string list = CommandRegistry.ExtraCommand1.Name(), report = CommandRegistry.ExtraCommand13.Name();
        Console.SetIn(new TypedLines(report));
        Console.SetOut(written);
        try
        {
            // The program's console arguments after "--console" (RunConsole): a file name no command takes, the machine list.
            Assert.Throws<InputEnded>(() => AppStartup.Start3(new[] { "model.stl", list }));
        }
        finally
        {
            Console.SetOut(output);
            Console.SetIn(input);
            AppStartup.isStarted = started;
            VendorWebService.BaseUrl = address;
        }
        // A first start (no language chosen yet) sets English.
        Assert.Equal(FCore.pelleria.FCulture.en_GB, SceneState.GetSettings().fculture);
        string[] lines = written.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        // The start's machine (LoadMachineSettings) is listed by the argument's command, then the typed report runs (no parts).
        Assert.Equal(EncodedStringTable.LookupString(-2032523072) + "model.stl", lines[0]);
        Assert.Equal(new[] { ResourceStrings.GetString(1582528069) + list + ResourceStrings.GetString(1582527902),
            SceneState.GetMachine().Id + ResourceStrings.GetString(1582503020) + SceneState.GetMachine().Name, ResourceStrings.GetString(1582528115) + "Success",
            ResourceStrings.GetString(1582528069) + report + ResourceStrings.GetString(1582527902), ResourceStrings.GetString(1582528115) + "Success" },
            lines.SkipWhile(l => !l.StartsWith(ResourceStrings.GetString(1582528069))));
    });
}
