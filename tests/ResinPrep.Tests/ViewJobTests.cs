using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.code;
using FCore.objects;
using FCore.pelleria;
using SkiaSharp;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ViewJobTests
{
    // A cube on the plate, a cube floating beside it from z 5 (an island) and a pyramid hanging tip down to z 5 (a Z minimum).
    private static float[][] IslandModel()
    {
        var t = new List<float[]>();
        foreach (float[][] box in new[] { new[] { new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f } }, new[] { new[] { 20f, 0f, 5f }, new[] { 30f, 10f, 15f } } })
        {
            float[][] v = BinaryStlBox.Corners(box[0], box[1]);
            t.AddRange(BinaryStlBox.Faces.Select(f => v[f[0]].Concat(v[f[1]]).Concat(v[f[2]]).ToArray()));
        }
        float[] tip = { 42f, 2f, 5f };
        float[][] b = { new[] { 40f, 0f, 8f }, new[] { 44f, 0f, 8f }, new[] { 44f, 4f, 8f }, new[] { 40f, 4f, 8f } };
        t.Add(b[0].Concat(b[1]).Concat(b[2]).ToArray());
        t.Add(b[0].Concat(b[2]).Concat(b[3]).ToArray());
        for (int k = 0; k < 4; k++) t.Add(tip.Concat(b[(k + 1) % 4]).Concat(b[k]).ToArray());
        return t.ToArray();
    }

    // Writes the triangles as a binary STL, reads it with the program's STL importer and welds it as the import does in console mode.
    private static RenderContext Import(float[][] triangles)
    {
        string path = Path.Combine(Path.GetTempPath(), "view-" + Path.GetRandomFileName() + ".stl");
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(new byte[80]);
            w.Write((uint)triangles.Length);
            foreach (float[] t in triangles)
            {
                w.Write(new byte[12]);
                foreach (float x in t) w.Write(x);
                w.Write((ushort)0);
            }
        }
        var importer = new ModelStlImporter(null, null, path);
        importer.Run(true);
        File.Delete(path);
        importer.importedObjects[0].aqaa(importer.meshTriangles[0]);
        return importer.importedObjects.Single();
    }

    [Fact]
    public void PrintChecksFindTheFloatingCubeAsAnIslandTheHangingTipAsAZMinimumAndBothCubesAsLargeSections()
    {
        PelleRia before = AppSettings.GetSettings(), sceneBefore = SceneState.GetSettings();
        PrintProfile profile = AppSettings.GetPrintProfile();
        Machine machine = AppSettings.GetSelectedMachine();
        var settings = new PelleRia { ImportMeshReCalculateNormals = true };
        AppSettings.SetSettings(settings);
        SceneState.SetSettings(settings);
        AppSettings.SetPrintProfile(new PrintProfile());
        // On a 12 x 12 mm plate a 10 mm square section is large (its 40 mm outline passes 70 % of 2 x 24 mm).
        AppSettings.SetSelectedMachine(new Machine { SizeX = 12f, SizeY = 12f, SizeZ = 100f });
        AppSettings.GetSelectedMachine().supportprofiles.Add(new SupportProfile());
        RenderContext part = Import(IslandModel());
        AppSettings.LoadedModels.Add(part);
        try
        {
            var checks = new SupportGenerator2(null, (cancelled, error) => { }, new List<RenderContext> { part }, true, true, true, true, true, true, true);
            checks.Run(true);
            var overlay = new SliceAnalysisOverlay(part) { ForceDisplay = true };
            overlay.ApplySliceResult(checks);

            Assert.Equal(1, overlay.GetIslandCount());
            Assert.Equal(5.025, checks.ClustersByPart[part.Id].Single().Shapes.Min(c => c.Z), 3);
            Assert.Equal(0, overlay.GetCupCount());
            Assert.Equal(2, overlay.GetLargeCrossSectionCount());
            PlaneSpan minimum = Assert.Single(checks.RegionsByPart[part.Id]);
            Assert.Equal(5f, minimum.Start.Z, 3);
        }
        finally
        {
            AppSettings.LoadedModels.Remove(part);
            AppSettings.SetSettings(before);
            SceneState.SetSettings(sceneBefore);
            AppSettings.SetPrintProfile(profile);
            AppSettings.SetSelectedMachine(machine);
        }
    }

    private sealed class NoLicence : AppController
    {
    }

    [Fact]
    public void RegisteredCommandsAreFoundByTheirNameAndFillTheDefaultToolbars()
    {
        PelleRia before = AppSettings.GetSettings(), sceneBefore = SceneState.GetSettings();
        AppController controller = AppStartup.GetAppController();
        var groups = CommandRegistry.CommandGroups.ToDictionary(g => g, g => g.GetItems().Count);
        var settings = new PelleRia();
        AppSettings.SetSettings(settings);
        SceneState.SetSettings(settings);
        AppStartup.SetAppController(new NoLicence());
        // Icons are drawn with outline colours from the hidden string stand-in, which SKColor.Parse refuses: blank icons stand in for them.
        var icons = new Dictionary<Type, List<SKBitmap>>(TypeHelper.BitmapCache);
        foreach (Type type in typeof(CanvasBase).Assembly.GetTypes().Where(t => typeof(CanvasBase).IsAssignableFrom(t)))
            TypeHelper.BitmapCache[type] = new List<SKBitmap> { new SKBitmap(TypeHelper.GetIconSize(), TypeHelper.GetIconSize()) };
        try
        {
            CommandRegistry.RegisterCommands();

            Assert.Same(CommandRegistry.PrintChecksTool, CommandRegistry.FindCommandById(CommandRegistry.PrintChecksTool.Name()));
            Assert.Same(CommandRegistry.ShowCupsToggle, CommandRegistry.FindCommandById(CommandRegistry.ShowCupsToggle.Name()));
            Assert.Contains(settings.ToolBars, bar => bar.CommandsIds.Contains(CommandRegistry.IslandsViewCommand.GetCommandId()));
        }
        finally
        {
            TypeHelper.BitmapCache = icons;
            AppSettings.SetSettings(before);
            SceneState.SetSettings(sceneBefore);
            AppStartup.SetAppController(controller);
            CommandRegistry.CommandGroups.RemoveAll(g => !groups.ContainsKey(g));
            foreach (var g in groups) g.Key.GetItems().RemoveRange(g.Value, g.Key.GetItems().Count - g.Value);
        }
    }

    [Fact]
    public void TopViewPutsTheEyeAboveTheTargetAndAPickingRayHitsThePartTop()
    {
        PelleRia before = AppSettings.GetSettings(), sceneBefore = SceneState.GetSettings();
        Machine machine = AppSettings.GetSelectedMachine();
        Vector3 eye = AppSettings.PointerPosition, target = AppSettings.DragStartPosition, up = AppSettings.OriginPoint;
        LayoutMode mode = AppSettings.ViewMode;
        AppSettings.ViewMode = LayoutMode.Default;
        var settings = new PelleRia { ImportMeshReCalculateNormals = true };
        AppSettings.SetSettings(settings);
        SceneState.SetSettings(settings);
        AppSettings.SetSelectedMachine(new Machine { SizeX = 100f, SizeY = 60f, SizeZ = 100f });
        RenderContext part = Import(IslandModel());
        try
        {
            var control = new GlView(OpenTK.Graphics.GraphicsMode.Default) { Width = 800, Height = 600 };
            var view = new Container(control);
            AppSettings.DragStartPosition = new Vector3(25f, 5f, 10f);
            AppSettings.PointerPosition = new Vector3(-50f, 5f, 10f);

            view.SendCommand(Vector3.UnitZ);

            // The eye goes above the target at the same distance; the start-up view mode keeps the fixed plate view (1.5 machine widths, centred on 0).
            Assert.Equal(new Vector3(25f, 5f, 85f), AppSettings.PointerPosition);
            Assert.Equal(Vector3.UnitY, AppSettings.OriginPoint);
            Vector2 screen = view.ToScreenPoint(new Vector3(25f, 5f, 15f));
            Assert.Equal(800f * (25f / 75f + 1f) / 2f, screen.X, 2);
            Assert.Equal(600f * (5f / 56.25f + 1f) / 2f, screen.Y, 2);
            Vector3? hit = part.GetNearestPoint(view.UpdatePickRay(new SKPointI(533, 273), null, null));
            Assert.True(hit.HasValue);
            Assert.Equal(15f, hit.Value.Z, 3);
            Assert.Null(part.GetNearestPoint(view.UpdatePickRay(new SKPointI(700, 100), null, null)));
            control.Dispose();
        }
        finally
        {
            AppSettings.PointerPosition = eye;
            AppSettings.DragStartPosition = target;
            AppSettings.OriginPoint = up;
            AppSettings.ViewMode = mode;
            AppSettings.SetSettings(before);
            SceneState.SetSettings(sceneBefore);
            AppSettings.SetSelectedMachine(machine);
        }
    }

    [Fact]
    public void TopViewPictureIsPlateShapedWithThePartDrawnWhereItStands()
    {
        PelleRia sceneBefore = SceneState.GetSettings();
        Machine machine = SceneState.GetMachine();
        bool console = AppStartup.consoleMode;
        if (sceneBefore == null) SceneState.SetSettings(new PelleRia());
        SceneState.SetMachine(new Machine { SizeX = 100f, SizeY = 50f, SizeZ = 100f });
        AppStartup.consoleMode = true;
        string stl = BinaryStlBox.Write(new[] { 10f, 10f, 0f }, new[] { 20f, 20f, 10f });
        var importer = new StlImporter(null, null, stl) { SkipPlacement = true };
        importer.Start2(true);
        File.Delete(stl);
        importer.ProcessImports();
        ObjectGroup cube = importer.Objects.Single();
        SceneState.stlObjects.Add(cube);
        try
        {
            SKBitmap picture = new TopViewExporter().RenderFullView();

            Assert.Equal(1920, picture.Width);
            Assert.Equal(960, picture.Height);
            // The plate's 100 mm span 1920 px with the origin in the middle: the cube covers x 1152..1344 and y 96..288 (down), its label across the middle.
            Assert.True(picture.GetPixel(1160, 280).Red < 100);
            Assert.True(picture.GetPixel(1340, 100).Red < 100);
            Assert.Equal(SKColors.White, picture.GetPixel(1140, 280));
            Assert.Equal(SKColors.White, picture.GetPixel(1160, 300));
            Assert.Equal(SKColors.White, picture.GetPixel(100, 900));
        }
        finally
        {
            SceneState.stlObjects.Remove(cube);
            AppStartup.consoleMode = console;
            SceneState.SetMachine(machine);
            SceneState.SetSettings(sceneBefore);
        }
    }
}
