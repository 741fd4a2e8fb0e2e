using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.code;
using FCore.objects;
using FCore.pelleria;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class PrintCheckJobTests
{
    // Box faces (outward) without the bottom pair when open; inverted = facing into the box.
    private static IEnumerable<float[]> Box(float[] min, float[] max, bool open = false, bool inverted = false)
    {
        float[][] v = BinaryStlBox.Corners(min, max);
        return BinaryStlBox.Faces.Skip(open ? 2 : 0).Select(f => inverted ? new[] { f[0], f[2], f[1] } : f).Select(f => v[f[0]].Concat(v[f[1]]).Concat(v[f[2]]).ToArray());
    }

    // A cup upside down: a 20 x 20 x 10 box with a 16 x 16 x 8 hollow open at z 0.
    private static IEnumerable<float[]> Cup()
    {
        float[][] o = BinaryStlBox.Corners(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 10f }), i = BinaryStlBox.Corners(new[] { 2f, 2f, 0f }, new[] { 18f, 18f, 8f });
        var ring = Enumerable.Range(0, 4).SelectMany(k => new[] { o[k].Concat(i[(k + 1) % 4]).Concat(o[(k + 1) % 4]).ToArray(), o[k].Concat(i[k]).Concat(i[(k + 1) % 4]).ToArray() });
        return Box(o[0], o[6], true).Concat(Box(i[0], i[6], true, true)).Concat(ring);
    }

    // A 40 x 10 block whose top climbs from z 2 to z 5 along x (4.3 degrees).
    private static IEnumerable<float[]> Ramp()
    {
        float[][] v = BinaryStlBox.Corners(new[] { 0f, 0f, 0f }, new[] { 40f, 10f, 5f });
        v[4][2] = v[7][2] = 2f;
        return BinaryStlBox.Faces.Select(f => v[f[0]].Concat(v[f[1]]).Concat(v[f[2]]).ToArray());
    }

    // Writes the triangles as a binary STL and imports it as the console import does (welded).
    private static RenderContext Import(IEnumerable<float[]> triangles)
    {
        float[][] t = triangles.ToArray();
        string path = Path.Combine(Path.GetTempPath(), "checks-" + Path.GetRandomFileName() + ".stl");
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(new byte[80]);
            w.Write((uint)t.Length);
            foreach (float[] f in t) { w.Write(new byte[12]); foreach (float x in f) w.Write(x); w.Write((ushort)0); }
        }
        var importer = new ModelStlImporter(null, null, path);
        importer.Run(true);
        File.Delete(path);
        importer.importedObjects[0].TraceSelection(importer.meshTriangles[0]);
        return importer.importedObjects.Single();
    }

    // Runs the body with the settings in both layers, a default print profile and a 100 x 60 x 100 machine, then puts them back.
    private static void WithChecks(PelleRia settings, Action body)
    {
        PelleRia sceneBefore = SceneState.GetSettings();
        PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetSettings(settings);
        SceneState.SetSettings(settings);
        AppSettings.SetPrintProfile(new PrintProfile());
        AppSettings.SetSelectedMachine(new Machine { SizeX = 100f, SizeY = 60f, SizeZ = 100f });
        AppSettings.GetSelectedMachine().supportprofiles.Add(new SupportProfile());
        try { body(); }
        finally
        {
            AppSettings.SetSettings(null);
            SceneState.SetSettings(sceneBefore);
            AppSettings.SetPrintProfile(profile);
            AppSettings.SetSelectedMachine(null);
        }
    }

    // The print checks job (SupportGenerator2, as the live analysis overlay starts it) with only the shallow-part or the raster check on.
    private static SupportGenerator2 Run(RenderContext part, bool shallow = false, bool raster = false)
    {
        var checks = new SupportGenerator2(null, (c, e) => { }, new List<RenderContext> { part }, false, false, false, false, shallow, false, raster);
        checks.Run(true);
        return checks;
    }

    [Fact]
    public void ShallowSlicesMarkTheRampsTopInEveryLayerItClimbsThrough() => WithChecks(new PelleRia(), () =>
    {
        RenderContext part = Import(Ramp());
        List<ShallowPart> runs = Run(part, shallow: true).ShallowRunsByPart[part.Id];

        // The top's two triangles are cut in each of the 60 layers from z 2 to 5; a run starts at the contour's start, which falls
        // between them, so near z 2 and z 5 one piece is shorter than the 1 mm minimum length (6 layers each end): 2 x 60 - 12 quads.
        Assert.Equal(108, runs.Count);
        Assert.Equal(2f, runs.Min(q => q.A.Z), 3);
        Assert.Equal(5f, runs.Max(q => q.C.Z), 3);
        Assert.All(runs, q => Assert.Equal(q.A.X, q.B.X, 3));
    });

    [Fact]
    public void CriticalSurfaceMapMarksTheCupsRoofShrinkingAtTheCriticalAngle() => WithChecks(new PelleRia(), () =>
    {
        // Another sample mode left by the layer writer must not change the map (the renderer sets its own).
        PixelPacker.SetMode(AntiAliasSamples.X256);
        RenderContext part = Import(Cup());
        SupportGenerator2 checks = Run(part, raster: true);
        SliceHeader h = checks.RasterInfoByPart[part.Id];
        byte[] atlas = checks.RasterByPart[part.Id];
        // Marked pixels per layer tile (Offset tiles a row, Flags x Count pixels each).
        int[] marked = Enumerable.Range(0, h.Reserved).Select(l => Enumerable.Range(0, h.Count * h.Flags)
            .Count(i => atlas[((l / h.Offset) * h.Count + i / h.Flags) * h.Id + (l % h.Offset) * h.Flags + i % h.Flags] != 0)).ToArray();

        // 100 layers of 0.1 mm over the 10 mm cup, pixels 0.1 / tan 30 degrees: only the roof over the hollow (from z 8, one layer
        // copied down) is unsupported, and what rests on the walls grows one pixel a layer from each side.
        Assert.Equal(79, Array.FindIndex(marked, n => n > 0));
        Assert.Equal(89 * 89, marked[81]);
        Assert.Equal(87 * 87, marked[82]);
        Assert.Equal(53 * 53, marked[99]);
        var overlay = new SliceAnalysisOverlay(part);
        overlay.ApplySliceResult(checks);
        Assert.True(overlay.HasPreviewData());
    });

    [Fact]
    public void PrintChecksPageKeepsOnlyIslandsAtLeastTheIslandMinimumSize() => WindowJobTests.WithMainWindow(window => WithChecks(new PelleRia { IslandMinimumSize = 5f }, () =>
    {
        // A cube on the plate, a floating 0.4 mm wall (4 mm² a layer) and a floating 3 x 3 mm column (9 mm²), from z 5.
        RenderContext part = Import(Box(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).Concat(Box(new[] { 20f, 0f, 5f }, new[] { 20.4f, 10f, 10f }))
            .Concat(Box(new[] { 30f, 0f, 5f }, new[] { 33f, 3f, 10f })));
        AppSettings.LoadedModels.Add(part);
        try
        {
            new PrintChecksTool().Execute();
            // The page's minimum sizes are loaded from the settings; its Apply stores them and runs the checks on the loaded parts.
            var page = Assert.IsType<GenerationSettingsView>(AppHost.GetToolHost().PeekActiveTool());
            // A run that went well shows no message box at its end.
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
            {
                typeof(GenerationSettingsView).GetMethod("OnApply", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
                for (int i = 0; i < 100 && part.AnalysisOverlay == null; i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            }));

            Assert.Equal(5f, AppSettings.GetAppSettings().IslandMinimumSize);
            Assert.Equal(1, part.AnalysisOverlay.GetIslandCount());
        }
        finally
        {
            AppSettings.LoadedModels.Remove(part);
            AppSettings.SetActiveView(null);
        }
    }));
}
