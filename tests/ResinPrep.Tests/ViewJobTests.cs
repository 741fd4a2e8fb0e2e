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
    internal static float[][] IslandModel()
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
    internal static RenderContext Import(float[][] triangles)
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
        importer.importedObjects[0].TraceSelection(importer.meshTriangles[0]);
        return importer.importedObjects.Single();
    }

    [Fact]
    public void PrintChecksFindTheFloatingCubeAsAnIslandTheHangingTipAsAZMinimumAndBothCubesAsLargeSections()
    {
        PelleRia sceneBefore = SceneState.GetSettings();
        PrintProfile profile = AppSettings.GetPrintProfile();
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
            AppSettings.SetSettings(null);
            SceneState.SetSettings(sceneBefore);
            AppSettings.SetPrintProfile(profile);
            AppSettings.SetSelectedMachine(null);
        }
    }

    // Runs the body in the main window with the island model loaded on a 100 x 60 x 100 machine of the loaded-parts layer, then puts all back.
    private static void WithLoadedIslandModel(PelleRia settings, Action<RenderContext> body) => WithMainWindow(window =>
    {
        AppSettings.SetSettings(settings);
        SceneState.SetSettings(settings);
        PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(new PrintProfile());
        AppSettings.SetSelectedMachine(new Machine { SizeX = 100f, SizeY = 60f, SizeZ = 100f });
        AppSettings.GetSelectedMachine().supportprofiles.Add(new SupportProfile());
        RenderContext part = Import(IslandModel());
        AppSettings.LoadedModels.Add(part);
        try
        {
            body(part);
        }
        finally
        {
            AppSettings.LoadedModels.Remove(part);
            AppSettings.SetActiveView(null);
            AppSettings.SetSettings(null);
            AppSettings.SetPrintProfile(profile);
            AppSettings.SetSelectedMachine(null);
        }
    });

    [Fact]
    public void PrintChecksPageRunsTheChecksOnTheLoadedPartsAndCountsTheIsland()
    {
        WithLoadedIslandModel(new PelleRia { ImportMeshReCalculateNormals = true }, part =>
        {
            new PrintChecksTool().Execute();
            // The page's Apply button runs the checks; their end (on the window's thread) gives each part its analysis overlay.
            var page = Assert.IsType<GenerationSettingsView>(AppHost.GetToolHost().PeekActiveTool());
            // A run that went well shows no message box at its end.
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
            {
                typeof(GenerationSettingsView).GetMethod("OnApply", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
                for (int i = 0; i < 100 && part.AnalysisOverlay == null; i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            }));

            Assert.Equal(1, part.AnalysisOverlay.GetIslandCount());
        });
    }

    [Fact]
    public void LiveIntersectionToggleSwitchedBackOnRunsThePartsPrintChecksAgain()
    {
        WithLoadedIslandModel(new PelleRia { ImportMeshReCalculateNormals = true, ShowIslands = true, DrawCriticalArea = true }, part =>
        {
            // The overlay runs only while the critical surface preview (shown, from DrawCriticalArea) and live intersection are on.
            CriticalSurfacePreview analysis = CommandRegistry.ViewCommand27;
            LiveIntersectionCommand live = CommandRegistry.ViewCommand29;
            CommandRegistry.ViewCommand27 = new CriticalSurfacePreview();
            CommandRegistry.ViewCommand29 = new LiveIntersectionCommand();
            try
            {
                CommandRegistry.ViewCommand29.Execute();
                Assert.False(CommandRegistry.AutoAnalyzeCommand.IsChecked());
                Assert.False(part.SliceAnalysis.IsSlicing);

                CommandRegistry.ViewCommand29.Execute();
                Assert.True(CommandRegistry.AutoAnalyzeCommand.IsChecked());
                for (int i = 0; i < 100 && part.SliceAnalysis.IsSlicing; i++) System.Threading.Thread.Sleep(50);
                Assert.False(part.SliceAnalysis.IsSlicing);
                Assert.Equal(1, part.SliceAnalysis.GetIslandCount());
            }
            finally
            {
                CommandRegistry.ViewCommand27 = analysis;
                CommandRegistry.ViewCommand29 = live;
            }
        });
    }

    private sealed class NoLicence : AppController
    {
    }

    [Fact]
    public void RegisteredCommandsAreFoundByTheirNameAndFillTheDefaultToolbars()
    {
        PelleRia sceneBefore = SceneState.GetSettings();
        AppController controller = AppStartup.GetAppController();
        Action restoreGroups = SaveCommandGroups();
        var settings = new PelleRia();
        AppSettings.SetSettings(settings);
        SceneState.SetSettings(settings);
        AppStartup.SetAppController(new NoLicence());
        try
        {
            CommandRegistry.RegisterCommands();

            Assert.Same(CommandRegistry.PrintChecksTool, CommandRegistry.FindCommandById(CommandRegistry.PrintChecksTool.Name()));
            Assert.Same(CommandRegistry.ShowCupsToggle, CommandRegistry.FindCommandById(CommandRegistry.ShowCupsToggle.Name()));
            Assert.Contains(settings.ToolBars, bar => bar.CommandsIds.Contains(CommandRegistry.IslandsViewCommand.GetCommandId()));
        }
        finally
        {
            AppSettings.SetSettings(null);
            SceneState.SetSettings(sceneBefore);
            AppStartup.SetAppController(controller);
            restoreGroups();
        }
    }

    // Runs the body with the window's 3D view (a Container over a GlView under Xvfb) as the main window's viewport, on a
    // 100 x 60 x 100 machine of the scene, and puts the view state back after.
    private static void WithWindowView(Action<Container> body)
    {
        Vector3 eye = AppSettings.PointerPosition, target = AppSettings.DragStartPosition, up = AppSettings.OriginPoint;
        LayoutMode mode = AppSettings.ViewMode;
        CameraModeKind style = AppSettings.RenderStyle;
        float minScale = AppSettings.MinScale, maxScale = AppSettings.MaxScale;
        Machine machine = SceneState.GetMachine();
        PelleRia sceneBefore = SceneState.GetSettings();
        DialogFactory dialogs = AppStartup.dialogFactory;
        AppStartup.dialogFactory = new DefaultFactory();
        SceneState.SetSettings(new PelleRia { ImportMeshReCalculateNormals = true });
        SceneState.SetMachine(new Machine { SizeX = 100f, SizeY = 60f, SizeZ = 100f });
        FinalizerGate.Enter();
        var control = new GlView(OpenTK.Graphics.GraphicsMode.Default) { Width = 800, Height = 600 };
        var window = (DocumentManager)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(DocumentManager));
        var host = (ToolHostController)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ToolHostController));
        host.workspace = new Container(control);
        typeof(DocumentManager).GetField("host", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(window, host);
        // The scene layer's view of the same size, which the camera presets fit to the plate (ModelView.FitToBounds).
        var sceneControl = new GlViewport(OpenTK.Graphics.GraphicsMode.Default) { Width = 800, Height = 600 };
        typeof(DocumentManager).GetField("view", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(window, new ModelView(sceneControl));
        float viewSize = SceneState.viewSize;
        AppStartup.SetMainWindow(window);
        try
        {
            body(host.workspace);
        }
        finally
        {
            control.Dispose();
            sceneControl.Dispose();
            SceneState.viewSize = viewSize;
            AppStartup.SetMainWindow(null);
            AppStartup.dialogFactory = dialogs;
            AppSettings.PointerPosition = eye;
            AppSettings.DragStartPosition = target;
            AppSettings.OriginPoint = up;
            AppSettings.ViewMode = mode;
            AppSettings.RenderStyle = style;
            AppSettings.MinScale = minScale;
            AppSettings.MaxScale = maxScale;
            SceneState.SetMachine(machine);
            SceneState.SetSettings(sceneBefore);
            FinalizerGate.Exit();
        }
    }

    [Fact]
    public void TopViewCommandFitsThePlateSeenFromAboveAndAPickingRayHitsThePartTop()
    {
        WithWindowView(view =>
        {
            RenderContext part = Import(IslandModel());
            AppSettings.DragStartPosition = new Vector3(25f, 5f, 10f);
            AppSettings.PointerPosition = new Vector3(-50f, 5f, 10f);
            // The start-up view is the plate seen from above, centred on the eye's x and y.
            AppSettings.ViewMode = LayoutMode.Default;
            view.UpdateCamera();
            Assert.Equal(400f + 75f / 150f * 800f, view.ToScreenPoint(new Vector3(25f, 5f, 15f)).X, 2);

            AppSettings.MinScale = 3f;
            new SwitchToTopView().Execute();
            view.UpdateCamera();

            // The view fits the plate (zoom 1): the eye 3 machine sizes above a quarter of the machine's height over the plate's
            // centre; the top view centres its 1.5 machine widths on the eye.
            Assert.Equal(LayoutMode.Top, AppSettings.ViewMode);
            Assert.Equal(1f, AppSettings.MinScale);
            Assert.Equal(new Vector3(0f, 0f, 325f), AppSettings.PointerPosition);
            Assert.Equal(Vector3.UnitY, AppSettings.OriginPoint);
            Vector2 screen = view.ToScreenPoint(new Vector3(15f, 7.5f, 15f));
            Assert.Equal(400f + 15f / 150f * 800f, screen.X, 2);
            Assert.Equal(300f + 7.5f / 112.5f * 600f, screen.Y, 2);
            // The floating cube's top (x 20 to 30, z 15) under the pixel of (25, 5) (pixel rows run top-down).
            Vector3? hit = part.GetNearestPoint(view.UpdatePickRay(new SKPointI(533, 273), null, null));
            Assert.True(hit.HasValue);
            Assert.Equal(15f, hit.Value.Z, 3);
            Assert.Null(part.GetNearestPoint(view.UpdatePickRay(new SKPointI(700, 100), null, null)));
        });
    }

    [Fact]
    public void IsometricFrontAndPerspectiveCommandsGiveTheViewItsCamera()
    {
        WithWindowView(view =>
        {
            // The isometric view is the free orthographic camera: 2 machine widths (200 x 150) seen from (-300, -180, 100).
            new IsometricViewCommand().Execute();
            Assert.Equal(LayoutMode.Orthographic, AppSettings.ViewMode);
            view.UpdateCamera();
            Assert.Equal(Matrix4.CreateOrthographic(200f, 150f, -100f, 10000f), AppSettings.GetExtraTransform());
            Assert.Equal(Matrix4.LookAt(new Vector3(-300f, -180f, 100f), Vector3.Zero2, Vector3.UnitZ), AppSettings.GetBaseTransform());
            Assert.Equal(400f, view.ToScreenPoint(Vector3.Zero2).X, 2);
            Assert.Equal(300f, view.ToScreenPoint(Vector3.Zero2).Y, 2);

            // The front view looks along +Y from 3 machine sizes in front of a quarter of the machine's height, fitting the plate.
            new FrontViewCommand().Execute();
            view.UpdateCamera();
            Assert.Equal(LayoutMode.Front, AppSettings.ViewMode);
            Assert.Equal(new Vector3(0f, -300f, 25f), AppSettings.PointerPosition);
            Vector2 front = view.ToScreenPoint(new Vector3(15f, 20f, 32.5f));
            Assert.Equal(480f, front.X, 2);
            Assert.Equal(340f, front.Y, 2);

            // Perspective: 36 degrees from (0, -180, 100) (3 machine depths back at the machine's height) towards the origin.
            new PerspectiveViewCommand().Execute();
            Assert.Equal(LayoutMode.Perspective, AppSettings.ViewMode);
            view.UpdateCamera();
            Assert.Equal(Matrix4.CreatePerspectiveFieldOfView(0.62831855f, 800f / 600f, 1f, 10000f), AppSettings.GetExtraTransform());
            Assert.Equal(new Vector3(0f, -180f, 100f), AppSettings.PointerPosition);
            Assert.Equal(400f, view.ToScreenPoint(Vector3.Zero2).X, 2);
            Assert.Equal(300f, view.ToScreenPoint(Vector3.Zero2).Y, 2);
            Assert.True(view.ToScreenPoint(new Vector3(0f, 0f, 10f)).Y > 300f);
        });
    }

    [Fact]
    public void TransparentViewModeSetsTheStyleBothMeshDrawingsRead()
    {
        WithWindowView(view =>
        {
            AppSettings.RenderStyle = CameraModeKind.Default;

            new TransparentViewMode().Execute();

            // The window's meshes (Mesh) hand AppSettings.RenderStyle to the shader, the scene layer's (MeshModel) SceneState.cameraMode.
            Assert.Equal(CameraModeKind.Transparent, AppSettings.RenderStyle);
            Assert.Equal(CameraModeKind.Transparent, SceneState.cameraMode);
        });
    }

    [Fact]
    public void CrossSectionAndPixelGridTogglesSetWhatTheViewDrawsBy()
    {
        bool labels = SceneOverlay.labelsBuilt;
        WithWindowView(view =>
        {
            // The model view draws the cross-section (on at start) by DrawCrossSection; the scene overlay rebuilds its grid labels when labelsBuilt is false.
            var crossSection = new CrossSectionToggleTool();
            crossSection.Execute();
            Assert.False(SceneState.GetSettings().DrawCrossSection);
            Assert.True(crossSection.IsVisible());
            crossSection.Execute();
            Assert.True(SceneState.GetSettings().DrawCrossSection);
            Assert.False(crossSection.IsVisible());
            SceneOverlay.labelsBuilt = true;
            new PixelGridCommand().Execute();
            Assert.True(SceneState.GetSettings().ShowPixelGrid);
            Assert.False(SceneOverlay.labelsBuilt);
        });
        SceneOverlay.labelsBuilt = labels;
    }

    private static void WithMainWindow(Action<DocumentManager> body) => WindowJobTests.WithMainWindow(body);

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


    [Fact]
    public void NoSupportZoneModeTurnsThePickedFacesIntoTheZonePlanAndEndsAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        var command = new NoSupportZoneCommand();
        command.Execute();
        // The running mode shows its name in the view and holds the command pressed (its stop action releases it).
        Assert.IsType<GenerationRequest>(AppSettings.ActiveMode);
        Assert.True(view.HasMessage() && command.IsVisible());
        SceneJobTests.PickFaces(cube, 0, 1, 5);
        // The mode's apply (its start action) plans the zone from the marks and ends the mode.
        CommandRegistry.Current.Confirm();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.False(command.IsVisible());
        SupportPlan plan = cube.Overlay.GetPlan();
        Assert.False(plan.IsSupport());
        Assert.Equal(new[] { 0, 1, 5 }, plan.GetFaceIndices().OrderBy(i => i));
        // The mode's end takes the pick steps off the stack (the view's CloseMenus): the plan is the one step left.
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Null(cube.Overlay.GetPlan());
    });

    [Fact]
    public void RemoveFacesModeEndedByItsPanelsMainButtonTakesTheMarkedFacesOutAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        new RemoveFacesCommand().Execute();
        var panel = Assert.IsType<XtraFaceChange>(AppHost.GetToolHost().PeekActiveTool());
        Assert.IsType<GenerationRequest>(AppSettings.ActiveMode);
        SceneJobTests.PickFaces(cube, 0, 1, 5);
        typeof(SettingsPanelBase).GetMethod("OnMainControlChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
        // The button cancels the mode (CloseActiveContext); its end closes the panel and runs the panel's ProcessUndoRedo.
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
        Assert.Equal(9, cube.GetMeshList().First().GetTriangleCount());
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Equal(12, cube.GetMeshList().First().GetTriangleCount());
    });

    [Fact]
    public void VolumeSupportModeAppliedOnThePickedFacesAddsTheVolumeAndReleasesItsCommand() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        var command = new GenerateSupportCommand();
        command.Execute();
        Assert.True(AppSettings.ActiveMode is GenerationRequest && command.IsVisible());
        SceneJobTests.PickFaces(cube, 0, 1);
        // The apply runs the mode's start action (GenerateSupport) and then ends the mode, whose stop action releases the command.
        CommandRegistry.Current.Confirm();
        Assert.IsType<SupportVolumeFeature>(Assert.Single(cube.GetChildren()));
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.False(command.IsVisible());
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
    });

    // Registering fills CommandRegistry's static toolbars and lists them in CommandGroups: both are put back as they were.
    internal static Action SaveCommandGroups()
    {
        var toolbars = typeof(CommandRegistry).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
            .Where(f => f.FieldType == typeof(ToolbarSettings)).Select(f => (ToolbarSettings)f.GetValue(null)).Where(t => t != null)
            .Distinct().ToDictionary(t => t, t => t.GetItems().ToList());
        var groups = CommandRegistry.CommandGroups.ToList();
        return () =>
        {
            foreach (var toolbar in toolbars) { toolbar.Key.GetItems().Clear(); toolbar.Key.GetItems().AddRange(toolbar.Value); }
            CommandRegistry.CommandGroups.Clear();
            CommandRegistry.CommandGroups.AddRange(groups);
        };
    }
}
