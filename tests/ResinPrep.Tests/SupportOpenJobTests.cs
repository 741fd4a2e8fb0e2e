using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SupportOpenJobTests : System.IDisposable
{
    private readonly Machine sceneMachine = SceneState.GetMachine();
    private readonly ProfileRegistry sceneUndo = SceneState.undoHistory;
    private readonly Machine machine = new Machine(MachineType.DLP, "m");

    public void Dispose()
    {
        SceneState.stlObjects.Clear();
        SceneState.SetMachine(sceneMachine);
        SceneState.undoHistory = sceneUndo;
    }

    /// <summary>The shown window, with a scene machine that has the default support profile.</summary>
    private void InWindow(System.Action body) => SceneJobTests.InShownWindow(view =>
    {
        SceneState.SetMachine(machine);
        SceneState.SelectSupportProfile(machine.supportprofiles[0].SId);
        body();
    });

    [Fact]
    public void SupportConnectorJoinsTwoPickedSupportNodesWithABeamAsOneUndoStep() => InWindow(() =>
    {
        ObjectGroup part = SupportEditJobTests.Part(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 15f });
        machine.supportprofiles[0].PointSampling = PointSampling.Grid;
        SceneState.GetSlicer().CreateZLayers(new List<ObjectGroup> { part }, SceneState.GetPrintProfile());
        new SupportGenerator(null, null, new List<ObjectGroup> { part }, machine.supportprofiles[0]).StartImmediate(true, true, true);
        SupportLattice lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
        StructuralMember[] tips = lattice.GetNodes().Where(n => n.Orientation == AxisMode.Tip).Take(2).ToArray();
        int beams = lattice.GetBeams().Count, steps = SceneState.undoHistory.GetCount();

        DisplayMode2 mode = SceneState.displayMode;
        new SupportConnectorCommand().Execute();
        Assert.IsType<RepeatPlaceTool>(SceneState.activeMode);
        // It first runs the view's support intersection mode (AppHost.lpi).
        Assert.Equal(DisplayMode2.IntersectMode, SceneState.displayMode);
        SceneState.displayMode = mode;
        AppHost.lpi.SetReadOnly(false);
        // Two clicks on the lattice's nodes reach the tool as the view's pick does (ScreenRequest with the node's id).
        foreach (StructuralMember tip in tips)
            MessageBus.GetInstance().Publish(new ScreenRequest(part, lattice, 0, tip.Position, tip.Id));

        NodeLine beam = lattice.GetBeams().Last();
        Assert.Equal(beams + 1, lattice.GetBeams().Count);
        Assert.Equal(EndKind.Standard, beam.EndKind);
        Assert.Equal(tips, new[] { beam.StartNode, beam.EndNode });
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        new UndoCommand().Run(new string[0]);
        Assert.Equal(beams, lattice.GetBeams().Count);
    });
}
