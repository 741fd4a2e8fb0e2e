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
    private readonly GlApi gl = AppStartup.GetThemeManager();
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
        AppStartup.SetThemeManager(gl);
    }

    /// <summary>A selected box part in the scene.</summary>
    private static ObjectGroup Part(float[] min, float[] max)
    {
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(min, max).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var part = new ObjectGroup("part");
        part.GetMeshes().Add(mesh);
        part.ResetDisplay();
        part.Select(0u);
        SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
        return part;
    }

    private static float[] Bounds(MeshModel mesh) => new[] { mesh.GetBounds().GetMin(), mesh.GetBounds().GetMax() }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)System.Math.Round(v, 3)).ToArray();

    [Fact]
    public void BasePlateCommandLaysAPlateUnderTheSelectedPartAsOneUndoStep()
    {
        ObjectGroup part = Part(new[] { 0f, 0f, 5f }, new[] { 10f, 20f, 15f });
        new BasePlateSupport().RaiseChanged();
        var plate = Assert.IsType<SupportRaft>(Assert.Single(part.GetChildren()));
        FSupportBasePlateSetting s = machine.supportprofiles[0].SupportBasePlateSetting;
        float grow = s.Offset + s.ExtraOffset;
        Assert.Equal(new[] { -grow, -grow, 0f, 10f + grow, 20f + grow, s.Height }, Bounds(Assert.Single(plate.GetMeshes())));
        new UndoCommand().Run(new string[0]);
        Assert.Empty(part.GetChildren());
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
}
