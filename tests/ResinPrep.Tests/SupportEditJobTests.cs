using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SupportEditJobTests : System.IDisposable
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);
    private readonly Machine sceneMachine = SceneState.GetMachine();
    private readonly PrintProfile sceneProfile = SceneState.GetPrintProfile();
    private readonly ProfileRegistry sceneUndo = SceneState.undoHistory;
    /// <summary>A machine with the program's default support profile, selected in the scene layer.</summary>
    private readonly Machine machine = new Machine(MachineType.DLP, "m");

    public SupportEditJobTests()
    {
        if (SceneState.GetSettings() == null)
        {
            var settings = new FCore.code.PelleRia();
            settings.ApplyWhiteLabelDefaults();
            SceneState.SetSettings(settings);
        }
        if (AppStartup.GetDeviceMonitor() == null)
            AppStartup.SetDeviceMonitor(new ItemPairCollector());
        SceneState.SetMachine(machine);
        SceneState.SetPrintProfile(machine.printprofiles[0]);
        SceneState.RefreshSlicing();
        SceneState.SelectSupportProfile(machine.supportprofiles[0].SId);
        SceneState.undoHistory = new ProfileRegistry();
    }

    public void Dispose()
    {
        SceneState.stlObjects.Clear();
        SceneState.SetMachine(sceneMachine);
        SceneState.SetPrintProfile(sceneProfile);
        SceneState.undoHistory = sceneUndo;
    }

    /// <summary>A selected box part in the scene.</summary>
    internal static ObjectGroup Part(float[] min, float[] max, string name = "part")
    {
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(min, max).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var part = new ObjectGroup(name);
        part.GetMeshes().Add(mesh);
        part.ResetDisplay();
        part.Select(0u);
        SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
        return part;
    }

    internal static float[] Bounds(MeshModel mesh) => new[] { mesh.GetBounds().GetMin(), mesh.GetBounds().GetMax() }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)System.Math.Round(v, 3)).ToArray();

    [Fact]
    public void BasePlateCommandLaysAPlateUnderEachSelectedPartAsOneUndoStep()
    {
        ObjectGroup part = Part(new[] { 0f, 0f, 5f }, new[] { 10f, 20f, 15f }), other = Part(new[] { 30f, 0f, 5f }, new[] { 40f, 10f, 15f });
        new BasePlateSupport().RaiseChanged();

        FSupportBasePlateSetting s = machine.supportprofiles[0].SupportBasePlateSetting;
        float grow = s.Offset + s.ExtraOffset;
        Assert.Equal(new[] { -grow, -grow, 0f, 10f + grow, 20f + grow, s.Height }, Bounds(Assert.Single(Assert.IsType<SupportRaft>(Assert.Single(part.GetChildren())).GetMeshes())));
        Assert.Equal(new[] { 30f - grow, -grow, 0f, 40f + grow, 10f + grow, s.Height }, Bounds(Assert.Single(Assert.IsType<SupportRaft>(Assert.Single(other.GetChildren())).GetMeshes())));
        new UndoCommand().Run(new string[0]);
        Assert.Empty(part.GetChildren().Concat(other.GetChildren()));
    }

    [Fact]
    public void FeetConnectorCommandJoinsTheFeetOfThePartsGeneratedSupportsAsOneUndoStep()
    {
        ObjectGroup part = Part(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 15f });
        SupportProfile profile = machine.supportprofiles[0];
        profile.PointSampling = PointSampling.Grid;
        SceneState.GetSlicer().CreateZLayers(new System.Collections.Generic.List<ObjectGroup> { part }, SceneState.GetPrintProfile());
        new SupportGenerator(null, null, new System.Collections.Generic.List<ObjectGroup> { part }, profile).StartImmediate(true, true, true);
        SupportLattice lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
        // The underside's 5 x 5 grid (odd coordinates 1..9) stands on 25 feet.
        Assert.Equal(25, lattice.GetNodes().Count(n => n.Orientation == AxisMode.Base));
        int steps = SceneState.undoHistory.GetCount();
        new SupportFeetConnectorCommand().RaiseChanged();

        var connector = Assert.IsType<SupportFeetConnector>(part.GetChildren().Last());
        Assert.Equal(2, part.GetChildren().Count);
        FSupportFeetConnectorSettings s = profile.SupportFeetConnectorSettings;
        // Strips Width wide between the feet, Height tall on the plate.
        Assert.Equal(new[] { 1f - s.Width / 2, 1f - s.Width / 2, 0f, 9f + s.Width / 2, 9f + s.Width / 2, s.Height }, Bounds(Assert.Single(connector.GetMeshes())));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        new UndoCommand().Run(new string[0]);
        Assert.Same(lattice, Assert.Single(part.GetChildren()));
    }

    [Fact]
    public void FeetConnectorOfARaisedPartWithoutSupportsJoinsTheCornersOfItsBox()
    {
        ObjectGroup part = Part(new[] { 0f, 0f, 10f }, new[] { 10f, 20f, 15f });
        new SupportFeetConnectorCommand().RaiseChanged();

        // No feet and no part within the connector's height of the plate: the four corners of the part's box stand in, linked
        // along the box's three shortest sides (y = 0, x = 10, y = 20): strips a width wide whose ends reach a quarter width on.
        float w = machine.supportprofiles[0].SupportFeetConnectorSettings.Width;
        float[] box = Bounds(Assert.Single(Assert.IsType<SupportFeetConnector>(Assert.Single(part.GetChildren())).GetMeshes()));
        Assert.Equal(new[] { -w / 4, -w / 2, 0f, 10f + w / 2, 20f + w / 2 }, box.Take(5));
    }

    [Fact]
    public void SupportArrayPlacesSupportsAlongThePickedLineAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        object panels = AppHost.FindService("GetPanels");
        try
        {
            RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
            CommandRegistry.SupportArray.Execute();
            Assert.IsType<SketchTool>(AppSettings.ActiveMode);
            Assert.IsType<SupportPlacementTool>(AppHost.GetToolHost().PeekActiveTool());
            // Two clicks on the underside reach the panel as the view's pick does (DocumentLoadedArgs on the event bus).
            foreach (float x in new[] { 1f, 9f })
                EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 5f, 5f), Down, null, 0, default(Ray)));
            Assert.Equal(2, view.aabw.GetCount());
            CommandRegistry.Current.Confirm();

            // Basic supports (the panel's first type) along the line (its first direction), spaced to fit the picks (fit to length: 8 - 0.001).
            var supports = cube.GetChildren().Cast<SupportBasicObject>().ToList();
            Assert.Equal(new[] { 1f, 8.999f }, supports.Select(b => (float)System.Math.Round(b.Nodes()[0].Position().X, 3)));
            Assert.All(supports, b => Assert.Equal(5f + AppSettings.GetSupportProfile().SupportBasicSettings.TipContactDepth, b.Nodes()[0].Position().Z, 3));
            Assert.All(supports, b => Assert.Equal(new[] { 5f, 5f }, b.Nodes().Select(n => n.Position().Y)));
            // The picks are cleared with their undo steps: the supports are the one step left.
            Assert.Equal(0, view.aabw.GetCount());
            Assert.Equal(1, AppSettings.UndoStack.GetCount());
            AppSettings.UndoStack.Undo();
            Assert.Empty(cube.GetChildren());
        }
        finally { AppHost.Register("GetPanels", panels); }
    });
}
