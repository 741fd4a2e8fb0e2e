using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ManualJobTests
{
    [Fact]
    public void ManualCommandBuildsTheManualFromTheHintsAndOpensIt()
    {
        // The desktop's opener (xdg-open) stands in as a script that notes what it was asked to open.
        string bin = Path.Combine(Path.GetTempPath(), "resinprep-manual-" + Guid.NewGuid().ToString("N")), opened = Path.Combine(bin, "opened.txt");
        Directory.CreateDirectory(bin);
        File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" > '" + opened + "'\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH"), manual = AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032636030);
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        var logo = ThemeConfig.GetLogoBitmap();
        ThemeConfig.SetLogoBitmap(new SkiaSharp.SKBitmap(8, 8));
        // Icons are drawn with outline colours from the hidden string stand-in, which SKColor.Parse refuses: blank icons stand in for them.
        var icons = IconCache.Cache;
        IconCache.Cache = typeof(IconDrawer).Assembly.GetTypes().Where(t => typeof(IconDrawer).IsAssignableFrom(t)).ToDictionary(t => t, t => new[] { 16 }.Select(n => new SkiaSharp.SKBitmap(n, n)).ToList());
        // The controller and logger the start sets after the key check (the controller names the tags' brand).
        var controller = AppStartup.GetAppController();
        AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
        if (AppStartup.GetErrorLogger() == null) AppStartup.SetErrorLogger(new bct());
        var viewer = AppHost.FindCommand(nameof(ManualViewer));
        // The stand-in table's template has no placeholders: give it the summary and details ones the builder fills.
        typeof(ManualViewer).GetField("_template", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(viewer, EncodedStringTable.LookupString(-2032636874) + "\n" + EncodedStringTable.LookupString(-2032636921));
        try
        {
            viewer.Refresh();

            Assert.True(SpinWait.SpinUntil(() => File.Exists(opened), 20000));
            Assert.Equal(manual, File.ReadAllText(opened).Trim());
            string html = File.ReadAllText(manual), entry = EncodedStringTable.LookupString(-2032663315);
            // The mesh section holds one entry per expanded mesh command, each under its live title with its hint text.
            string mesh = Regex.Match(html, "id=\"Mesh\">.*?<h", RegexOptions.Singleline).Value;
            var meshCommands = AppHost.GetAllElements().Where(e => e.IsExpanded() && e.GetType().GetCustomAttributes(typeof(ZalvaRa.ToolbarHintAttribute), false)
                .Cast<ZalvaRa.ToolbarHintAttribute>().FirstOrDefault()?.Action == SettingsPage.Mesh).ToList();
            Assert.Contains(AppHost.FindCommand("SmoothMeshCommand"), meshCommands);
            Assert.Equal(meshCommands.Count, Regex.Matches(mesh, Regex.Escape(entry)).Count);
            Assert.Contains(entry + AppHost.FindCommand("SmoothMeshCommand").GetTag() + EncodedStringTable.LookupString(-2032513257), mesh);
            Assert.Contains("This command allows you to smooth the mesh.", mesh);
            // Settings hints come from the settings classes' properties: print profile and machine pages.
            Assert.Contains("Layer thickness", html);
            Assert.Contains("The build platform specifies the size of your machine", html);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
            ThemeConfig.SetLogoBitmap(logo);
            IconCache.Cache = icons;
            AppStartup.SetAppController(controller);
            Directory.Delete(bin, true);
            File.Delete(manual);
        }
    }
}
