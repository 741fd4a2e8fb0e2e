using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ManualJobTests
{
    /// <summary>
    /// Runs the command with the template given (the stand-in table's has no placeholders) and returns the page it
    /// wrote and opened.
    /// </summary>
    private static string WrittenAndOpened(object command, string field, string template, string page, Action run)
    {
        // The desktop's opener (xdg-open) stands in as a script that notes what it was asked to open.
        string bin = Path.Combine(Path.GetTempPath(), "resinprep-manual-" + Guid.NewGuid().ToString("N")), opened = Path.Combine(bin, "opened.txt");
        Directory.CreateDirectory(bin);
        File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" > '" + opened + "'\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        var logo = ThemeConfig.GetLogoBitmap();
        ThemeConfig.SetLogoBitmap(new SkiaSharp.SKBitmap(8, 8));
        // The theme's defaults (its font draws the icons' labels) and the controller and logger the start sets after the key check
        // (the controller names the tags' brand).
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        var controller = AppStartup.GetAppController();
        AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
        if (AppStartup.GetErrorLogger() == null) AppStartup.SetErrorLogger(new DefaultErrorLogger());
        command.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(command, template);
        try
        {
            run();
            Assert.True(SpinWait.SpinUntil(() => File.Exists(opened), 20000));
            Assert.Equal(page, File.ReadAllText(opened).Trim());
            return File.ReadAllText(page);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
            ThemeConfig.SetLogoBitmap(logo);
            AppStartup.SetAppController(controller);
            Directory.Delete(bin, true);
            File.Delete(page);
        }
    }

    [Fact]
    public void ManualCommandBuildsTheManualFromTheHintsAndOpensIt()
    {
        var viewer = AppHost.FindCommand(nameof(ManualViewer));
        string html = WrittenAndOpened(viewer, "_template", EncodedStringTable.LookupString(-2032636874) + "\n" + EncodedStringTable.LookupString(-2032636921),
            AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032636030), viewer.Refresh), entry = EncodedStringTable.LookupString(-2032663315);

        // The mesh section holds one entry per expanded mesh command, each under its live title with its hint text.
        string mesh = Regex.Match(html, "id=\"Mesh\">.*?<h", RegexOptions.Singleline).Value;
        var meshCommands = AppHost.GetAllElements().Where(e => e.IsExpanded() && e.GetType().GetCustomAttributes(typeof(ZalvaRa.ToolbarHintAttribute), false)
            .Cast<ZalvaRa.ToolbarHintAttribute>().FirstOrDefault()?.Action == SettingsPage.Mesh).ToList();
        Assert.Contains(AppHost.FindCommand("SmoothMeshCommand"), meshCommands);
        Assert.Equal(meshCommands.Count, Regex.Matches(mesh, Regex.Escape(entry)).Count);
        Assert.Contains(entry + AppHost.FindCommand("SmoothMeshCommand").GetTag() + EncodedStringTable.LookupString(-2032513257), mesh);
        Assert.Contains("This command allows you to smooth the mesh.", mesh);
        // Settings hints come from the settings classes' properties: print profile, machine and general pages.
        Assert.Contains("Layer thickness", html);
        Assert.Contains("The build platform specifies the size of your machine", html);
        Assert.Contains("Language of the application.", html);
    }

    [Fact]
    public void HelpCommandWritesTheSettingsPagesHintsIntoThePage()
    {
        var help = new HelpGenerator();
        string html = WrittenAndOpened(help, "template", ResourceStrings.GetString(1582495658) + "\n" + ResourceStrings.GetString(1582493781),
            AppStartup.GetDataFolder() + ResourceStrings.GetString(1582495190), help.RaiseChanged);

        // The same settings hints as the manual's, each in its page's section.
        Assert.Contains("<b>Layer thickness</b> The layer thickness of your print in micron&#39;s", Regex.Match(html, "id=\"MachinePrintProfilesAdaptiveLayerHeight\">.*?</section>", RegexOptions.Singleline).Value);
        Assert.Contains("The build platform specifies the size of your machine", Regex.Match(html, "id=\"MachineBuildPlatform\">.*?</section>", RegexOptions.Singleline).Value);
        Assert.Contains("Language of the application.", Regex.Match(html, "id=\"General\">.*?</section>", RegexOptions.Singleline).Value);
    }
}
