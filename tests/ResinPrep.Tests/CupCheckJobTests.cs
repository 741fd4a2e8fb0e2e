using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FCore.code;
using FCore.objects;
using Xunit;

/// <summary>The cups check of the print checks (the page's run; ShowCupsToggle shows what it finds): hollows closed below.</summary>
[Collection(nameof(PrinterJobTests))]
public class CupCheckJobTests
{
    private static object Checks(string name, params object[] args) => typeof(PrintCheckJobTests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

    // The print checks page's Apply on the loaded parts (its progress is shown past the first part); each part's overlay holds its analysis.
    private static void RunPage(params RenderContext[] parts)
    {
        AppSettings.LoadedModels.AddRange(parts);
        foreach (RenderContext part in parts) part.SetMarked(true);
        try
        {
            new PrintChecksTool().Execute();
            var page = Assert.IsType<GenerationSettingsView>(AppHost.GetToolHost().PeekActiveTool());
            // The page's run is over when its button is back to Apply (the finish step, after every part's overlay is filled); a run that went well shows no message box.
            PropertyInfo running = typeof(SettingsPanelBase).GetProperty("ggg", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
            {
                typeof(GenerationSettingsView).GetMethod("OnApply", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
                for (int i = 0; i < 100 && (bool)running.GetValue(page); i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            }));
        }
        finally { AppSettings.LoadedModels.Clear(); AppSettings.SetActiveView(null); }
    }

    [Fact]
    public void PrintChecksPageFindsTheUpsideDownCupsHollowAsOneCupAndNoneInASolidCube() => WindowJobTests.WithMainWindow(window => Checks("WithChecks", new PelleRia(), (Action)(() =>
    {
        // The cup: 20 x 20 x 10 with a 16 x 16 x 8 hollow open at z 0, which the plate closes (the default 100 mm² minimum).
        var parts = new[] { (RenderContext)Checks("Import", Checks("Cup")), (RenderContext)Checks("Import", Checks("Box", new[] { 30f, 0f, 0f }, new[] { 40f, 10f, 10f }, false, false)) };
        RunPage(parts);
        SliceAnalysisOverlay cup = parts[0].AnalysisOverlay;
        Assert.Equal(1, cup.GetCupCount());
        // Drawn as the hollow's outline in each 0.05 mm layer up to its roof.
        var outlines = (List<List<Vector3>>)typeof(SliceAnalysisOverlay).GetField("cups", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cup);
        List<Vector3> points = outlines.SelectMany(p => p).ToList();
        Assert.Equal(160, outlines.Count);
        Assert.Equal(new[] { 2f, 18f, 2f, 18f }, new[] { points.Min(p => p.X), points.Max(p => p.X), points.Min(p => p.Y), points.Max(p => p.Y) });
        Assert.Equal(7.975f, points.Max(p => p.Z), 3);

        Assert.Equal(0, parts[1].AnalysisOverlay.GetCupCount());
    })));

    [Fact]
    public void APlateHoleUnderTheHollowDrainsItSoItIsNoCup() => Checks("WithChecks", new PelleRia(), (Action)(() =>
    {
        RenderContext cup = (RenderContext)Checks("Import", Checks("Cup"));
        Func<int> cups = () =>
        {
            var checks = new SupportGenerator2(null, (c, e) => { }, new List<RenderContext> { cup }, true, false, false, false, false, false, false);
            checks.Run(true);
            return checks.ShellsByPart[cup.Id].Count;
        };
        Assert.Equal(1, cups());
        // The platform's outlines (a perforated plate's sliced holes) with one 2 mm hole under the middle of the hollow: the first
        // layer's hollow drains there, and each one above it through the one below.
        AppSettings.Machine().PlatformStlFileName = "plate";
        AppSettings.Machine().PlatformDraw = true;
        var plate = new Layer2("plate");
        plate.SetPlainGroups(new List<List<Point2D>> { new List<Point2D> { new Point2D(9, 9), new Point2D(11, 9), new Point2D(11, 11), new Point2D(9, 11) } });
        AppSettings.PlatformLayers["plate"] = plate;
        try { Assert.Equal(0, cups()); }
        finally { AppSettings.PlatformLayers.TryRemove("plate", out _); }
    }));
}
