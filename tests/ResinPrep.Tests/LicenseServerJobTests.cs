using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Licence activation against the licence server stand-in, which refuses every request: the licence command of the
/// AppStartup layer (LicenseNotice) in console mode sends the typed key through the start's licence controller
/// (LicenseManager.ActivateWithCode) to the set licence server address (RESINPREP_LICENSE_URL) and reports the refusal.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class LicenseServerJobTests
{
    // Stops the command where its failing branches end the program (AppStartup.Exit calls the SDK stop callback first).
    private sealed class ExitReached : Exception
    {
    }

    // Runs the licence command in the shown window's console mode with the typed line, the set address pointing at the
    // stand-in; returns the console lines the command wrote before its exit.
    private static string[] Activate(LicenseServerStandIn server, string typed)
    {
        string before = Environment.GetEnvironmentVariable("RESINPREP_LICENSE_URL");
        Environment.SetEnvironmentVariable("RESINPREP_LICENSE_URL", server.Address);
        Action<string> stop = ColorPalette.atms;
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        var written = new StringWriter();
        try
        {
            // The shown window's controller is the start's LicenseManager (made here with the address set); it holds no licence.
            WindowJobTests.WithShownWindow((window, form) =>
            {
                ColorPalette.atms = serial => throw new ExitReached();
                // On the console (WithShownWindow puts the mode back).
                AppStartup.consoleMode = true;
                Console.SetIn(new StringReader(typed));
                Console.SetOut(written);
                Assert.Throws<ExitReached>(() => AppHost.FindCommand(nameof(LicenseNotice)).RaiseChanged());
                Assert.False(AppStartup.GetAppController().HasLicense());
            });
        }
        finally
        {
            ColorPalette.atms = stop;
            Console.SetIn(input);
            Console.SetOut(output);
            Environment.SetEnvironmentVariable("RESINPREP_LICENSE_URL", before);
        }
        return written.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Where(l => !l.StartsWith("[" + nameof(LicenseServerStandIn))).ToArray();
    }

    [Fact]
    public void AConsoleActivationWithAMadeUpKeyReachesTheServerAndReportsItsRefusal()
    {
        using var server = new LicenseServerStandIn(PrinterJobTests.FreeTcpPort(), body => Cipher.Encrypt(body, ColorPalette.GetDownloadFolder()));
        server.Start();
        string[] lines = Activate(server, "MADE-UP-KEY-0000\n");
        Assert.StartsWith("request /", Assert.Single(server.Received));
        // The prompt, then the refusal line with the server's status and count; the exit follows.
        string refusal = EncodedStringTable.LookupString(-2032664119) + LicenseServerStandIn.Answer + EncodedStringTable.LookupString(-2032513257) + 0 + EncodedStringTable.LookupString(-2032664544);
        Assert.Equal(new[] { EncodedStringTable.LookupString(-2032664212), refusal }, lines);
    }

    [Fact]
    public void AConsoleActivationWithNoKeyTypedSendsNothingAndEnds()
    {
        using var server = new LicenseServerStandIn(PrinterJobTests.FreeTcpPort());
        server.Start();
        Assert.Equal(new[] { EncodedStringTable.LookupString(-2032664212), EncodedStringTable.LookupString(-2032664149) }, Activate(server, string.Empty));
        Assert.Empty(server.Received);
    }
}
