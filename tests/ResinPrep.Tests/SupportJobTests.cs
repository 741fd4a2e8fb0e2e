using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SupportJobTests : System.IDisposable
{
    /// <summary>A GL device with no window: every call does nothing and gives zero, so the support meshes can be built without a context.</summary>
    private sealed class NoGl : System.Runtime.Remoting.Proxies.RealProxy
    {
        public NoGl() : base(typeof(GlApi)) { }

        public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
        {
            var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
            System.Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            object result = type != typeof(void) && type.IsValueType ? System.Activator.CreateInstance(type) : null;
            return new System.Runtime.Remoting.Messaging.ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
        }
    }

    private readonly Machine sceneMachine = SceneState.GetMachine(), appMachine = AppSettings.GetSelectedMachine();
    private readonly PrintProfile sceneProfile = SceneState.GetPrintProfile();
    private readonly UndoRedoHistory appUndo = AppSettings.UndoStack;
    private readonly ProfileRegistry sceneUndo = SceneState.undoHistory;
    /// <summary>A machine with the program's default profiles, selected in both layers.</summary>
    private readonly Machine machine = new Machine(MachineType.DLP, "m");
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    public SupportJobTests()
    {
        if (SceneState.GetSettings() == null)
        {
            var settings = new FCore.code.PelleRia();
            settings.ApplyWhiteLabelDefaults();
            SceneState.SetSettings(settings);
        }
        if (AppStartup.GetErrorLogger() == null)
            AppStartup.SetErrorLogger(new DefaultErrorLogger());
        if (ThemeConfig.GetTitleLabel() == null)
            ThemeConfig.ApplyDefaults();
        SceneState.undoHistory = new ProfileRegistry();
        if (Drawing2.Cone == null)
        {
            if (AppStartup.GetThemeManager() == null)
                AppStartup.SetThemeManager((GlApi)new NoGl().GetTransparentProxy());
            Drawing2.Initialize();
        }
        SceneState.SetMachine(machine);
        SceneState.SetPrintProfile(machine.printprofiles[0]);
        SceneState.RefreshSlicing();
        SceneState.SelectSupportProfile(machine.supportprofiles[0].SId);
        AppSettings.SetSelectedMachine(machine);
        AppSettings.SelectSupportProfile(machine.supportprofiles[0].SId);
        AppSettings.UndoStack = new UndoRedoHistory();
    }

    public void Dispose()
    {
        SceneState.SetMachine(sceneMachine);
        SceneState.SetPrintProfile(sceneProfile);
        AppSettings.SetSelectedMachine(appMachine);
        AppSettings.UndoStack = appUndo;
        SceneState.undoHistory = sceneUndo;
    }

    private static RenderContext ImportBox(float[] min, float[] max)
    {
        string path = BinaryStlBox.Write(min, max);
        var importer = new ModelStlImporter(null, null, path);
        importer.Run(true);
        importer.skipPlacement = true;
        importer.FinishImport();
        File.Delete(path);
        return importer.importedObjects.Single();
    }

    private static void AssertAt(float x, float y, float z, Vector3 position) =>
        Assert.Equal(new[] { x, y, z }, new[] { position.X, position.Y, position.Z }.Select(v => (float)System.Math.Round(v, 3)).ToArray());

    [Fact]
    public void AutoSupportJobSupportsTheUndersideOfARaisedCubeFromThePlate() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f });
        machine.supportprofiles[0].PointSampling = PointSampling.Grid;
        bool? failed = null;
        new AutoSupportJob(null, (f, m) => failed = f, new List<RenderContext> { cube }, machine.supportprofiles[0], false).RunSynchronously(true, true, true);

        Assert.False(failed);
        Assert.Equal(8f, cube.GetPrimaryBox().GetMin().Z, 3);
        Mesh lattice = Assert.Single(Assert.Single(cube.GetChildren()).GetChildren());
        Assert.Equal(0f, lattice.ComputeBounds(null).Min.Z, 3);
        Assert.Equal(8f, lattice.ComputeBounds(null).Max.Z, 3);
        // One tip per contact: the 5 x 5 grid of the underside (odd coordinates) and the crease points every 2 along its rim.
        var tips = lattice.GetVertices().Where(v => System.Math.Abs(v.Z - 8f) < 1e-3f).Select(v => ((int)System.Math.Round(v.X), (int)System.Math.Round(v.Y))).Distinct().ToList();
        Assert.Equal(45, tips.Count);
        Assert.Equal(25, tips.Count(t => t.Item1 % 2 == 1 && t.Item2 % 2 == 1));
        Assert.All(tips.Where(t => t.Item1 % 2 == 0 || t.Item2 % 2 == 0), t => Assert.True(t.Item1 % 10 == 0 || t.Item2 % 10 == 0));
    });

    [Fact]
    public void AutoSupportJobLeavesTheModelsNoSupportZoneUnsupported() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f });
        machine.supportprofiles[0].PointSampling = PointSampling.Grid;
        // The no-support zone command's step (NoSupportZoneCommand.GenerateNoSupportZones) for face 0: the underside's half below y = x (its points on the diagonal are sampled from face 1).
        cube.Overlay = new SupportData();
        new SupportPlanChange(cube, new SupportPlan(false, "zone", new List<int> { 0 }, cube)).Start();
        new AutoSupportJob(null, null, new List<RenderContext> { cube }, machine.supportprofiles[0], false).RunSynchronously(true, true, true);

        var tips = Assert.Single(Assert.Single(cube.GetChildren()).GetChildren()).GetVertices().Where(v => System.Math.Abs(v.Z - 8f) < 1e-3f)
            .Select(v => ((int)System.Math.Round(v.X), (int)System.Math.Round(v.Y))).Distinct().ToList();
        Assert.NotEmpty(tips);
        Assert.All(tips, t => Assert.True(t.Item2 >= t.Item1));
    });

    [Fact]
    public void PowerLatticeRunWithoutALicenceBuildsSplitScaffoldingInstead() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f });
        SupportProfile profile = machine.supportprofiles[0];
        profile.PointSampling = PointSampling.Grid;
        var controller = AppStartup.GetAppController();
        AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
        bool? failed = null;
        try
        {
            Assert.False(PowerLatticeCommand.HasLicense());
            new AutoSupportJob(null, (f, m) => failed = f, new List<RenderContext> { cube }, profile, true).RunSynchronously(true, true, true);
        }
        finally
        {
            AppStartup.SetAppController(controller);
        }

        Assert.False(failed);
        Assert.Equal(SupportStructureType.SplitScaffolding, profile.SupportStructureType);
        Assert.Equal(45 * 17, Assert.Single(Assert.Single(cube.GetChildren()).GetChildren()).GetVertices().Count(v => System.Math.Abs(v.Z - 8f) < 1e-3f));
    });

    [Fact]
    public void SingleSupportPlacesTipJointAndFootUnderTheClickedPoint()
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 15f });
        // The single-support tool's click (SupportTool2.MakeLiveSettings) builds this support and pushes this command;
        // the push's end step needs the project document and main window, so the command runs here by itself.
        new ModelCommand(cube, new SupportSingleObject(cube, new Vector3(5f, 5f, 10f), Down, true, AppSettings.GetSupportProfile().SupportSingleSetting)).Execute();

        var support = Assert.IsType<SupportSingleObject>(Assert.Single(cube.GetChildren()));
        FSupportSingleSettings settings = machine.supportprofiles[0].SupportSingleSetting;
        Assert.Equal(new[] { SegmentKind.Tip, SegmentKind.Joint, SegmentKind.Base }, support.Nodes().Select(n => n.GetKind()).ToArray());
        AssertAt(5f, 5f, 10f + settings.TipContactDepth, support.Nodes()[0].Position());
        AssertAt(5f, 5f, 10f - settings.TopBeamLength, support.Nodes()[1].Position());
        AssertAt(5f, 5f, settings.FootHeight / 2f, support.Nodes()[2].Position());
    }

    [Fact]
    public void TreeSupportJoinsTwoPicksThroughTheirJunctionsToOneFoot()
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 25f });
        var tree = new SupportTreeBuilder("tree", cube, AppSettings.GetSupportProfile().SupportTreeSetting, new List<Vector3> { new Vector3(3f, 5f, 20f), new Vector3(7f, 5f, 20f) }, new List<Vector3> { Down, Down });
        new ModelCommand(cube, tree).Execute();

        FSupportTreeSettings s = machine.supportprofiles[0].SupportTreeSetting;
        // The lowest tip (20) is below the full tree height, so both gaps shrink by 20 / that height.
        float rate = 20f / (s.DistanceObject + s.DistanceJunction + 4 * s.FootHeight);
        Assert.Same(tree, Assert.Single(cube.GetChildren()));
        Assert.Equal(6, tree.Nodes().Count);
        Assert.Equal(5, tree.Segments().Count);
        var tips = tree.Nodes().Where(n => n.GetKind() == SegmentKind.SupportTreeSp).ToList();
        AssertAt(3f, 5f, 20f + s.TipContactDepth, tips[0].Position());
        AssertAt(7f, 5f, 20f + s.TipContactDepth, tips[1].Position());
        AssertAt(3f, 5f, (float)System.Math.Round(20f - rate * s.DistanceObject, 3), tree.Nodes().First(n => n.GetKind() == SegmentKind.SupportTreeJ).Position());
        AssertAt(5f, 5f, (float)System.Math.Round(20f - rate * (s.DistanceObject + s.DistanceJunction), 3), tree.Nodes().Single(n => n.GetKind() == SegmentKind.SupportTreeBranch).Position());
        AssertAt(5f, 5f, s.FootHeight / 2f, tree.Nodes().Single(n => n.GetKind() == SegmentKind.SupportTreeUe).Position());
    }

    [Fact]
    public void LatticeSupportStandsFourGridPostsOnConeFeetUnderOnePick()
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 25f });
        var lattice = new SupportLatticeBuilder("lattice", new List<Vector3> { new Vector3(5f, 5f, 20f) }, new List<Vector3> { Down }, cube, AppSettings.GetSupportProfile().SupportLatticeSetting);
        new ModelCommand(cube, lattice).Execute();

        FSupportLatticeSettings s = machine.supportprofiles[0].SupportLatticeSetting;
        Assert.Same(lattice, Assert.Single(cube.GetChildren()));
        AssertAt(5f, 5f, 20f + s.TipContactDepth, lattice.Nodes()[0].Position());
        AssertAt(5f, 5f, 20f + s.TipContactDepth - 6 * s.DiameterTop, lattice.Nodes()[1].Position());
        // Grid columns within one step of the pick (x, y in 0 and GridSize), at the level two steps below the tip.
        var posts = lattice.Nodes().Where(n => n.GetKind() == SegmentKind.Other).Skip(1).Select(n => n.Position()).ToList();
        var feet = lattice.Nodes().Where(n => n.GetKind() == SegmentKind.Cone).Select(n => n.Position()).ToList();
        Assert.Equal(4, posts.Count);
        Assert.Equal(4, feet.Count);
        Assert.All(posts, p => Assert.Equal(s.GridSizeZ, p.Z, 3));
        Assert.All(feet, p => Assert.Equal(s.FootHeight / 2f, p.Z, 3));
        Assert.Equal(new[] { 0f, s.GridSizeX }, posts.Select(p => p.X).Distinct().OrderBy(x => x).ToArray());
        Assert.Equal(posts.Select(p => (p.X, p.Y)).OrderBy(p => p).ToArray(), feet.Select(p => (p.X, p.Y)).OrderBy(p => p).ToArray());
    }

    [Fact]
    public void CrossSupportGivesEachPickATipJointAndFootOnThePlate()
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 25f });
        var settings = (FSupportCrossSettings)AppSettings.GetSupportProfile().SupportCrossSettings.Clone();
        var cross = new SupportCrossBuilder(cube, new List<Vector3> { new Vector3(3f, 5f, 20f), new Vector3(7f, 5f, 20f) }, new List<Vector3> { Down, Down }, true, settings);
        new ModelCommand(cube, cross).Execute();

        Assert.Same(cross, Assert.Single(cube.GetChildren()));
        Assert.Equal(new[] { SegmentKind.Tip, SegmentKind.Joint, SegmentKind.Foot, SegmentKind.Tip, SegmentKind.Joint, SegmentKind.Foot }, cross.Nodes().Select(n => n.GetKind()).ToArray());
        Assert.Equal(4, cross.Segments().Count);
        AssertAt(7f, 5f, 20f + settings.TipContactDepth, cross.Nodes()[3].Position());
        AssertAt(7f, 5f, 20f - 2f * settings.Thickness, cross.Nodes()[4].Position());
        AssertAt(7f, 5f, 0f, cross.Nodes()[5].Position());
    }

    [Fact]
    public void MagicsThinSupportFileIsAttachedToTheModelItsNameNames()
    {
        string folder = Path.Combine(Path.GetTempPath(), "magics-" + Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        string model = Path.Combine(folder, "part_1.stl"), support = Path.Combine(folder, "part_s_1.stl");
        File.Move(BinaryStlBox.Write(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f }), model);
        File.Move(BinaryStlBox.Write(new[] { 4f, 4f, 0f }, new[] { 6f, 6f, 5f }), support);
        var part = new ModelStlImporter(null, null, model);
        part.Run(true);
        RenderContext parent = part.importedObjects.Single();
        AppSettings.LoadedModels.Add(parent);
        try
        {
            // The open step of the thin-support import (FileWorkflow.OpenFile with the command's suffix and thickness);
            // its queue goes to the undo history, whose end step needs the project document and main window, so it runs here.
            var importer = new ModelStlImporter(null, null, support, "_s", 1f) { skipPlacement = true };
            importer.Run(true);
            importer.FinishImport();
            importer.QueueImportedObject(importer.importedObjects.Single());
            importer.commandQueue.Execute();

            ChildItem attached = Assert.Single(parent.GetChildren());
            Assert.Equal("part_s_1.stl", attached.Name);
            Mesh mesh = Assert.Single(attached.GetChildren());
            Assert.Equal(12, mesh.GetTriangles().Length);
            Assert.Equal(new[] { 4f, 4f, 0f, 6f, 6f, 5f }, new[] { mesh.GetBounds().Min.X, mesh.GetBounds().Min.Y, mesh.GetBounds().Min.Z, mesh.GetBounds().Max.X, mesh.GetBounds().Max.Y, mesh.GetBounds().Max.Z });
        }
        finally
        {
            AppSettings.LoadedModels.Remove(parent);
            Directory.Delete(folder, true);
        }
    }

    /// <summary>A 10 x 10 x 0.2 plate tilted about X by the angle, its lowest corner 10 above the plate, as a scene part.</summary>
    private static ObjectGroup TiltedPlate(double degrees)
    {
        double a = degrees * System.Math.PI / 180;
        Vector3[] corners = BinaryStlBox.Corners(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 0.2f })
            .Select(c => new Vector3(c[0], (float)(c[1] * System.Math.Cos(a) - c[2] * System.Math.Sin(a)), (float)(c[1] * System.Math.Sin(a) + c[2] * System.Math.Cos(a)))).ToArray();
        float lowest = corners.Min(c => c.Z);
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(corners.Select(c => new Vector3(c.X, c.Y, c.Z - lowest + 10f)).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.FinishBuild(0, 0, false);
        var part = new ObjectGroup("plate");
        part.GetMeshes().Add(mesh);
        part.SetPrimaryBounds(new BoundingBox2(mesh.GetBounds().GetMin(), mesh.GetBounds().GetMax()));
        part.SetSecondaryBounds(new BoundingBox2(mesh.GetBounds().GetMin(), mesh.GetBounds().GetMax()));
        return part;
    }

    /// <summary>Runs the support generator's analysis and placement (the support command's first two passes) on the part where it is.</summary>
    private ObjectGroup Analyse(ObjectGroup part)
    {
        SupportProfile profile = machine.supportprofiles[0];
        profile.PlaceAboveBase = false;
        profile.PointSampling = PointSampling.Grid;
        SceneState.GetSlicer().CreateZLayers(new List<ObjectGroup> { part }, SceneState.GetPrintProfile());
        new SupportGenerator(null, null, new List<ObjectGroup> { part }, profile).StartImmediate(true, true, false);
        return part;
    }

    [Fact]
    public void UndersidesTiltedLessThanTheCriticalAngleAreCriticalUpToTheNonCriticalAngleNonCriticalAndSteeperOnesGetNoSurfaceSupport()
    {
        // Profile angles 30 and 60 from the horizontal: an underside tilted 20 is critical, 50 non-critical, 80 needs no surface support.
        bool[][] surfaces = new[] { 20.0, 50, 80 }.Select(angle => Analyse(TiltedPlate(angle)).PartSupports.GetOperations().OfType<PointFillElement>().Select(p => p.IsActive()).ToArray()).ToArray();

        Assert.Equal(new[] { new[] { true }, new[] { false }, new bool[0] }, surfaces);
    }

    [Fact]
    public void ContactsCloserThanATipDiameterKeepOnlyOne()
    {
        List<Node> nodes = Analyse(TiltedPlate(0)).PartSupports.GetObjects();
        float tip = machine.supportprofiles[0].SupportLatticeSplitSetting.DiameterTop;

        List<Node> kept = nodes.Where(n => n.IsValid).ToList();
        // The surface grid and the rim's crease points: 5 of them fall within a tip diameter of another and are dropped.
        Assert.Equal(new[] { 50, 45 }, new[] { nodes.Count, kept.Count });
        Assert.All(nodes, n => Assert.Equal(10f, n.Position.Z, 3));
        Assert.All(nodes.Where(n => !n.IsValid), n => Assert.Equal(ColorIndex.TooClose, n.ColorCode));
        Assert.All(nodes.Where(n => !n.IsValid), n => Assert.Contains(kept, k => (k.Position - n.Position).Length() < tip));
        Assert.All(kept, k => Assert.DoesNotContain(kept, o => o != k && (o.Position - k.Position).Length() < tip));
    }

    [Fact]
    public void ContactsOutsideASupportRegionOrInsideANoSupportRegionAreMasked()
    {
        foreach (bool supportRegion in new[] { false, true })
        {
            // The region commands' apply step: the marked faces (here face 0, half the underside) become the part's support surface.
            ObjectGroup part = TiltedPlate(0);
            part.SupportParams = new SupportObjectSet();
            SceneState.undoHistory.RunStep(new SettingsBinding(part, new SupportSurface(supportRegion, "region", new List<int> { 0 }, part)), false);
            List<Node> nodes = Analyse(part).PartSupports.GetObjects();

            Assert.Contains(nodes, n => n.ColorCode == ColorIndex.Masked);
            Assert.Contains(nodes, n => n.IsValid);
            Assert.All(nodes.Where(n => n.IsValid), n => Assert.True(supportRegion ? n.ElementIds.All(id => id == 0) : !n.ElementIds.Contains(0)));
        }
    }

    [Fact]
    public void AutoSupportJobWithBasePlateFeetLaysAPlateUnderTheModel() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f });
        SupportProfile profile = machine.supportprofiles[0];
        profile.SupportFootType = SupportFootType.BasePlate;
        new AutoSupportJob(null, null, new List<RenderContext> { cube }, profile, false).RunSynchronously(true, true, true);

        Assert.Equal(2, cube.GetChildren().Count);
        BoundingBox plate = Assert.Single(cube.GetChildren()[1].GetChildren()).ComputeBounds(null);
        float grow = profile.SupportBasePlateSetting.Offset;
        Assert.Equal(new[] { -grow, -grow, 0f, 10f + grow, 10f + grow, profile.SupportBasePlateSetting.Height },
            new[] { plate.Min.X, plate.Min.Y, plate.Min.Z, plate.Max.X, plate.Max.Y, plate.Max.Z });
    });

    /// <summary>A flat plate part 10 above the plate added to the scene, with the single-support tool's click (AddSingleSupportCommand) at the middle of its underside.</summary>
    private static ObjectGroup AddPartWithASingleSupport()
    {
        ObjectGroup part = TiltedPlate(0);
        SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
        System.Action click = () => new AddSingleSupportCommand().BuildSupportAt(new SliceInfo(0, 0, 0, part, new Vector3(5f, 5f, 10f), Down, null, 0, default));
        // The click runs in the main window, whose tool editor it reads its settings through (one made for it empties the scene list at its end).
        if (AppStartup.GetMainWindow() != null)
            click();
        else
        {
            WithMainWindow(click);
            SceneState.stlObjects.Add(part);
        }
        return part;
    }

    [Fact]
    public void SingleSupportToolClickBuildsIntoThePartsLatticeAsOneUndoStep()
    {
        ObjectGroup part = AddPartWithASingleSupport();
        try
        {

            var lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
            FSupportSingleSettings settings = machine.supportprofiles[0].SupportSingleSetting;
            Assert.Equal(3, lattice.GetNodes().Count);
            Assert.Equal(2, lattice.GetBeams().Count);
            AssertAt(5f, 5f, 10f, lattice.GetNodes()[0].Position);
            AssertAt(5f, 5f, 10f - settings.TopBeamLength, lattice.GetNodes()[1].Position);
            AssertAt(5f, 5f, settings.FootHeight / 2f, lattice.GetNodes()[2].Position);
            new UndoCommand().Run(new string[0]);
            Assert.Empty(part.GetChildren());
        }
        finally
        {
            SceneState.stlObjects.Remove(part);
        }
    }

    [Fact]
    public void SingleSupportWithACustomAngleOfZeroHangsItsJointStraightDown()
    {
        // The profile's "use custom angle" ticked with its default angle 0 (vertical): the joint lies under the tip.
        FSupportSingleSettings settings = machine.supportprofiles[0].SupportSingleSetting;
        settings.UseCustomAngle = true;
        settings.CustomAngle = 0f;
        ObjectGroup part = AddPartWithASingleSupport();
        try
        {
            var lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
            AssertAt(5f, 5f, 10f - settings.TopBeamLength, lattice.GetNodes()[1].Position);
        }
        finally
        {
            SceneState.stlObjects.Remove(part);
        }
    }

    [Fact]
    public void DeleteSupportsCommandTakesTheSelectedPartsSupportsOffAfterTheConfirmAndUndoPutsThemBack()
    {
        ObjectGroup part = AddPartWithASingleSupport();
        bool console = AppStartup.consoleMode;
        TextReader input = System.Console.In;
        try
        {
            AttachedObjectGroup support = Assert.Single(part.GetChildren());
            part.IsShown = true;
            AppStartup.consoleMode = true;
            System.Console.SetIn(new StringReader("n\ny\n"));
            new DeleteSupportsCommand().Refresh();
            Assert.Same(support, Assert.Single(part.GetChildren()));

            new DeleteSupportsCommand().Refresh();
            Assert.Empty(part.GetChildren());
            new UndoCommand().Run(new string[0]);
            Assert.Same(support, Assert.Single(part.GetChildren()));
        }
        finally
        {
            System.Console.SetIn(input);
            AppStartup.consoleMode = console;
            SceneState.stlObjects.Remove(part);
        }
    }

    /// <summary>Runs the body with the main window WindowJobTests builds (the place tools keep their picks in it); the tool is put back to none after.</summary>
    private static void WithMainWindow(System.Action body)
    {
        GlApi gl = AppStartup.GetThemeManager();
        try
        {
            // The view's set-up when its GL surface is ready, on the recording GL device.
            AppStartup.SetThemeManager(new GlCallRecorder());
            WindowJobTests.WithMainWindow(w => { w.SceneView.OnViewReady(null, System.EventArgs.Empty); body(); });
        }
        finally
        {
            SceneState.activeMode = new EmptyCommand();
            AppStartup.SetThemeManager(gl);
        }
    }

    /// <summary>
    /// A pick of the place tool the support command sets (RepeatPlaceTool's click step: the point goes to the view's picks through
    /// the undo history); setting the tool itself needs the shown window's panels, so the tests pick and confirm (Enter) by hand.
    /// </summary>
    private static void Pick(ObjectGroup part, Vector3 at, Vector3 normal) =>
        SceneState.undoHistory.RunStep(new ItemSelection(new HelperTip(part, at, normal)), false);

    [Fact]
    public void InternalPropsToolJoinsItsTwoPicksWithOneBeamAsOneUndoStep() => WithMainWindow(() =>
    {
        ObjectGroup part = TiltedPlate(0);
        SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
        Pick(part, new Vector3(5f, 5f, 10f), Down);
        Pick(part, new Vector3(5f, 5f, 10.2f), new Vector3(0f, 0f, 1f));
        new InternalPropsCommand().BuildInternalProp();

        var lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
        float depth = machine.supportprofiles[0].SupportInternalPropSettings.TipContactDepth;
        Assert.Single(lattice.GetBeams());
        Assert.Equal(2, lattice.GetNodes().Count);
        AssertAt(5f, 5f, 10f + depth, lattice.GetNodes()[0].Position);
        AssertAt(5f, 5f, 10.2f - depth, lattice.GetNodes()[1].Position);
        new UndoCommand().Run(new string[0]);
        Assert.Empty(part.GetChildren());
    });

    [Fact]
    public void InternalSupportToolHangsTheLowerPicksFromAHubUnderTheHighestPick() => WithMainWindow(() =>
    {
        ObjectGroup part = TiltedPlate(0);
        SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
        Vector3 up = new Vector3(0f, 0f, 1f);
        Pick(part, new Vector3(3f, 5f, 10f), up);
        Pick(part, new Vector3(5f, 5f, 20f), Down);
        Pick(part, new Vector3(7f, 5f, 10f), up);
        new InternalSupportTool().qby();

        var lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
        float depth = machine.supportprofiles[0].SupportInternalSetting.TipContactDepth;
        Assert.Equal(3, lattice.GetBeams().Count);
        // The highest pick's tip, the hub above the others' middle by their longest gap (4), and the others' tips.
        Assert.Equal(4, lattice.GetNodes().Count);
        AssertAt(5f, 5f, 20f + depth, lattice.GetNodes()[0].Position);
        AssertAt(5f, 5f, 14f, lattice.GetNodes()[1].Position);
        AssertAt(3f, 5f, 10f - depth, lattice.GetNodes()[2].Position);
        AssertAt(7f, 5f, 10f - depth, lattice.GetNodes()[3].Position);
    });

    [Fact]
    public void RegionCommandsStoreTheFacesPickedInTheViewAsTheSurfaceThatMasksTheSupportJobsContacts() => WithMainWindow(() =>
    {
        foreach (bool supportRegion in new[] { false, true })
        {
            ObjectGroup part = TiltedPlate(0);
            SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
            // The face pick of the command's selection tool: face 0, half the underside, in the view's selection layer.
            AppStartup.GetMainWindow().SceneView.scaleLayer.SetTriangles(new List<Triangle6> { part.GetMeshes()[0].CreateFace(0, part.Id) }, true);
            // The tool's OK; its last step, back to no tool, needs the shown window's panels (recorded, as the window test's start).
            Record.Exception(() => { if (supportRegion) new SupportRegionCommand().ApplySupportRegions(); else new NoSupportRegionCommand().ApplyRegionMarkers(); });

            var surface = Assert.IsType<SupportSurface>(part.SupportParams.GetSupportSettings());
            Assert.Equal(new[] { 0 }, surface.GetElementIds());
            Assert.Equal(supportRegion, surface.GetIsFlipped());
            List<Node> nodes = Analyse(part).PartSupports.GetObjects();
            Assert.Contains(nodes, n => n.IsValid);
            Assert.All(nodes.Where(n => n.IsValid), n => Assert.True(supportRegion ? n.ElementIds.All(id => id == 0) : !n.ElementIds.Contains(0)));
            SceneState.stlObjects.Remove(part);
        }
    });

    [Fact]
    public void SupportConnectorJoinsAPointOnThePartToThePickedSupportJointWithATipBeamAsOneUndoStep() => WithMainWindow(() =>
    {
        ObjectGroup part = AddPartWithASingleSupport();
        var lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
        StructuralMember joint = lattice.GetNodes()[1];
        Pick(part, new Vector3(2f, 5f, 10f), Down);
        // A pick on a support carries the picked member's id (the tool's ScreenRequest step).
        SceneState.undoHistory.RunStep(new ItemSelection(new HelperTip(part, joint.Position, default(Vector3), null, joint.Id)), false);
        new SupportConnectorCommand().ConnectSelected();

        Assert.Equal(4, lattice.GetNodes().Count);
        Assert.Equal(3, lattice.GetBeams().Count);
        AssertAt(2f, 5f, 10f, lattice.GetNodes()[3].Position);
        new UndoCommand().Run(new string[0]);
        Assert.Equal(3, lattice.GetNodes().Count);
        Assert.Equal(2, lattice.GetBeams().Count);
    });

    [Fact]
    public void AutoSupportJobWithFeetConnectorLinksTheLatticesFeetOnThePlate() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = ImportBox(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f });
        SupportProfile profile = machine.supportprofiles[0];
        profile.PointSampling = PointSampling.Grid;
        profile.SupportFootType = SupportFootType.FeetConnector;
        new AutoSupportJob(null, null, new List<RenderContext> { cube }, profile, false).RunSynchronously(true, true, true);

        Assert.Equal(2, cube.GetChildren().Count);
        Mesh connector = Assert.Single(cube.GetChildren()[1].GetChildren());
        Assert.Equal(new[] { 0f, profile.SupportFeetConnectorSettings.Height }, new[] { connector.ComputeBounds(null).Min.Z, connector.ComputeBounds(null).Max.Z });
        // Strips between the feet run under the middle of the underside too, not only round the rim (four corners of the part's box).
        Assert.Contains(connector.GetVertices(), v => v.X > 2f && v.X < 8f && v.Y > 2f && v.Y < 8f);
    });

    [Fact]
    public void TriangulatingASquareRingForTheFeetConnectorsCapsFillsTheRingAndLeavesTheHoleOpen()
    {
        List<Vector2> Ring(float a, float b) => new List<Vector2> { new Vector2(a, a), new Vector2(b, a), new Vector2(b, b), new Vector2(a, b) };
        List<Vector2> hole = Ring(3f, 7f);
        hole.Reverse();
        List<Triangle6> caps = MeshBuilder2.BuildTriangles(new List<List<Vector2>> { Ring(0f, 10f), hole }, 1f, false, 5000f);

        Assert.Equal(8, caps.Count);
        Assert.All(caps, t => Assert.Equal(1f, t.VertexA.Z));
        // The eight triangles cover the ring's area (100 - 16) and none lies in the hole.
        Assert.Equal(84f, caps.Sum(t => System.Math.Abs((t.VertexB.X - t.VertexA.X) * (t.VertexC.Y - t.VertexA.Y) - (t.VertexC.X - t.VertexA.X) * (t.VertexB.Y - t.VertexA.Y)) / 2f), 3);
    }

    [Fact]
    public void SupportProfileCommandSelectsTheProfileTheNextSupportIsBuiltWithAndTheInfoCommandNamesIt()
    {
        var other = new SupportProfile(machine.Id) { SName = "fine" };
        machine.supportprofiles.Add(other);
        other.SupportSingleSetting.TopBeamLength = 3f;
        bool console = AppStartup.consoleMode;
        TextWriter output = System.Console.Out;
        var log = new StringWriter();
        ObjectGroup part = null;
        try
        {
            // The console argument (SupportProfileId=id) is read with a separator from the hidden strings: the command's step after it takes the id.
            Assert.Equal(CommandResult.Success, new SupportProfileCommand2().ApplyProfile(new CommandArgs2 { value = other.SId }));
            Assert.Equal(CommandResult.Error, new SupportProfileCommand2().ApplyProfile(new CommandArgs2 { value = System.Guid.NewGuid() }));
            Assert.Same(other, SceneState.GetSupportProfile());
            AppStartup.consoleMode = true;
            System.Console.SetOut(log);
            Assert.Equal(CommandResult.Success, new SupportInfoCommand().Run(new string[0]));
            Assert.StartsWith(other.SId + "", log.ToString());
            Assert.EndsWith("fine", log.ToString().TrimEnd());

            part = AddPartWithASingleSupport();
            AssertAt(5f, 5f, 7f, Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren())).GetNodes()[1].Position);
        }
        finally
        {
            System.Console.SetOut(output);
            AppStartup.consoleMode = console;
            SceneState.stlObjects.Remove(part);
        }
    }

    [Fact]
    public void LiveSupportCommandTurnsTheInternalToolsJoinPreviewOnAndOff() => WithMainWindow(() =>
    {
        ObjectGroup part = TiltedPlate(0);
        Pick(part, new Vector3(3f, 5f, 10f), new Vector3(0f, 0f, 1f));
        Pick(part, new Vector3(7f, 5f, 10f), new Vector3(0f, 0f, 1f));
        var lines = (ColoredLineBuffer)typeof(ModelView).GetField("nodeLines", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AppStartup.GetMainWindow().SceneView);
        var hover = new ItemSlot(part, new Vector3(5f, 5f, 20f), Down, 0, null);
        SceneState.GetSettings().LiveSupportHelp = false;
        var command = new LiveSupportCommand();

        command.RaiseChanged();
        Assert.True(SceneState.GetSettings().LiveSupportHelp);
        InternalSupportTool.DrawJoinPreview(hover);
        // From the hub the three points meet at: to the two picks and to the hovered point above them.
        Assert.Equal(3, lines.GetPickId());
        lines.Reset();
        command.RaiseChanged();
        Assert.False(SceneState.GetSettings().LiveSupportHelp);
        InternalSupportTool.DrawJoinPreview(hover);
        Assert.Equal(0, lines.GetPickId());
    });


    [Fact]
    public void SingleSupportModePlacesOneSupportAtTheClickedPointAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        var command = new SupportTool2();
        command.Execute();
        Assert.IsType<CallbackItem>(AppSettings.ActiveMode);
        // The command stays pressed and the tool panel shows the single-support settings.
        Assert.True(command.IsVisible());
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        // A click on the part's underside reaches the mode as the view's pick does (DocumentLoadedArgs on the event bus).
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(5f, 5f, 5f), Down, null, 0, default(Ray)));
        var support = Assert.IsType<SupportSingleObject>(Assert.Single(cube.GetChildren()));
        AssertAt(5f, 5f, 5f + AppSettings.GetSupportProfile().SupportSingleSetting.TipContactDepth, support.Nodes()[0].Position());
        // The mode has no apply (not confirmable): the host's close (Escape) ends it: its stop action releases the command, the panel closes.
        AppHost.GetToolHost().CloseActiveContext();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.False(command.IsVisible());
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
    });

    [Fact]
    public void CrossSupportModeShowsItsSettingsAndItsApplyPlacesTheCrossOnThePicksAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        var command = new CrossSupport2();
        command.Execute();
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        // Two points picked on the underside, as the view keeps its picks.
        foreach (float x in new[] { 3f, 7f })
            ((dynamic)AppHost.ajpy()).pdd.aabw.alvv(new ItemModel(cube, new Vector3(x, 5f, 5f), Down));
        CommandRegistry.Current.Confirm();
        var cross = Assert.IsType<SupportCrossBuilder>(Assert.Single(cube.GetChildren()));
        Assert.Equal(6, cross.Nodes().Count);
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.False(command.IsVisible());
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
    });

    [Fact]
    public void ThickTriangleCloneIsAThickTriangleWithTheSameCorners()
    {
        var brace = new ThickTriangle(SkiaSharp.SKColors.Gray, new Vector3(0f, 0f, 0f), new Vector3(4f, 0f, 0f), new Vector3(0f, 4f, 0f), 2f);
        Assert.Equal(brace.GetVertices(), brace.CloneTriangle().GetVertices());
    }
}
