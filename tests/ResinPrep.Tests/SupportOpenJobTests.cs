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
    internal void InWindow(System.Action body) => SceneJobTests.InShownWindow(view =>
    {
        SceneState.SetMachine(machine);
        SceneState.SelectSupportProfile(machine.supportprofiles[0].SId);
        DisplayMode2 mode = SceneState.displayMode;
        try { body(); }
        finally
        {
            // The support connector's place tool stays on after its two picks; its start switches the support intersection mode on (AppHost.lpi).
            SceneState.ResetTool();
            SceneState.displayMode = mode;
            AppHost.lpi.SetReadOnly(false);
        }
    });

    /// <summary>A box part (0..10, 10..15) with its generated supports (a grid of tips under its underside).</summary>
    internal SupportLattice SupportedPart(out ObjectGroup part)
    {
        part = SupportEditJobTests.Part(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 15f });
        machine.supportprofiles[0].PointSampling = PointSampling.Grid;
        SceneState.GetSlicer().CreateZLayers(new List<ObjectGroup> { part }, SceneState.GetPrintProfile());
        new SupportGenerator(null, null, new List<ObjectGroup> { part }, machine.supportprofiles[0]).StartImmediate(true, true, true);
        return Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
    }

    [Fact]
    public void SupportConnectorJoinsTwoPickedSupportNodesWithABeamAsOneUndoStep() => InWindow(() =>
    {
        SupportLattice lattice = SupportedPart(out ObjectGroup part);
        StructuralMember[] tips = lattice.GetNodes().Where(n => n.Orientation == AxisMode.Tip).Take(2).ToArray();
        int beams = lattice.GetBeams().Count, steps = SceneState.undoHistory.GetCount();

        // The scene layer's support connector as AppHost finds it (the window's slot is SupportConnectorCommand2: WindowSupportConnectorJobTests).
        AppHost.FindCommand(nameof(SupportConnectorCommand)).Execute();
        Assert.IsType<RepeatPlaceTool>(SceneState.activeMode);
        Assert.Equal(DisplayMode2.IntersectMode, SceneState.displayMode);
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

    [Fact]
    public void SupportConnectorWithTwoPicksOnThePartAloneBuildsAnInternalSupportBetweenThem() => InWindow(() =>
    {
        ObjectGroup part = SupportEditJobTests.Part(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(SupportConnectorCommand)).Execute();
        foreach (var (z, nz) in new[] { (10f, -1f), (20f, 1f) })
            MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(5f, 5f, z), new Vector3(0f, 0f, nz), null, 0, default));

        var lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
        // The internal support's tips a contact depth into the part at each pick, joined through one hub: 3 nodes, 2 beams.
        float depth = machine.supportprofiles[0].SupportInternalSetting.TipContactDepth;
        Assert.Equal(new[] { 20f - depth, 10f + depth }, lattice.GetNodes().Where(n => n.Orientation == AxisMode.PointA).Select(n => n.Position.Z));
        Assert.Equal(3, lattice.GetNodes().Count);
        Assert.Equal(2, lattice.GetBeams().Count);
        new UndoCommand().Run(new string[0]);
        Assert.Empty(part.GetChildren());
    });

    [Fact]
    public void SupportConnectorFromThePartToASupportNodeAddsATipThereWithATipBeam() => InWindow(() =>
    {
        SupportLattice lattice = SupportedPart(out ObjectGroup part);
        StructuralMember node = lattice.GetNodes().First(n => n.Orientation == AxisMode.Tip);
        int nodes = lattice.GetNodes().Count;
        AppHost.FindCommand(nameof(SupportConnectorCommand)).Execute();
        MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(10f, 5f, 12f), new Vector3(1f, 0f, 0f), null, 0, default));
        MessageBus.GetInstance().Publish(new ScreenRequest(part, lattice, 0, node.Position, node.Id));

        // The free pick becomes a tip, joined to the picked node by a tip beam.
        StructuralMember tip = lattice.GetNodes().Last();
        Assert.Equal(nodes + 1, lattice.GetNodes().Count);
        Assert.Equal((AxisMode.Tip, 10f, 5f, 12f), (tip.Orientation, tip.Position.X, tip.Position.Y, tip.Position.Z));
        NodeLine beam = lattice.GetBeams().Last();
        Assert.Equal((EndKind.Tip, tip, node), (beam.EndKind, beam.StartNode, beam.EndNode));
    });

    [Fact]
    public void SupportConnectorFromANodeToABeamSplitsTheBeamAtThePickAndJoinsTheNodeToTheSplit() => InWindow(() =>
    {
        SupportLattice lattice = SupportedPart(out ObjectGroup part);
        NodeLine post = lattice.GetBeams().OrderByDescending(b => (b.StartNode.Position - b.EndNode.Position).Length()).First();
        StructuralMember node = lattice.GetNodes().First(n => n.Orientation == AxisMode.Tip && n != post.StartNode && n != post.EndNode);
        Vector3 middle = (post.StartNode.Position + post.EndNode.Position) / 2f;
        int nodes = lattice.GetNodes().Count, beams = lattice.GetBeams().Count;
        AppHost.FindCommand(nameof(SupportConnectorCommand)).Execute();
        MessageBus.GetInstance().Publish(new ScreenRequest(part, lattice, 0, node.Position, node.Id));
        MessageBus.GetInstance().Publish(new ScreenRequest(part, lattice, 0, middle, post.Id));

        // The post is swapped for its two halves at a new joint, and the node joins the joint.
        Assert.DoesNotContain(post, lattice.GetBeams());
        Assert.Equal((nodes + 1, beams + 2), (lattice.GetNodes().Count, lattice.GetBeams().Count));
        StructuralMember joint = Assert.Single(lattice.GetNodes(), n => n.Orientation == AxisMode.Joint && (n.Position - middle).Length() < 1e-4f);
        Assert.Equal(2, lattice.GetBeams().Count(b => b.EndNode == joint && (b.StartNode == post.StartNode || b.StartNode == post.EndNode)));
        Assert.Contains(lattice.GetBeams(), b => b.EndKind == EndKind.Standard && b.StartNode == node && b.EndNode == joint);
    });

    [Fact]
    public void ZBleedOnASupportedPartAsksToClearItsSupportsFirstAndAYesTakesThemOffBeforeTheChange() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        cube.SetMarked(true);
        foreach (float x in new[] { 3f, 7f })
            ((dynamic)AppHost.ajpy()).pdd.aabw.alvv(new ItemModel(cube, new Vector3(x, 5f, 5f), new Vector3(0f, 0f, -1f)));
        new CrossSupport2().BuildCrossSupports();
        CommandRegistry.MeshCommand6.Execute();
        var panel = Assert.IsType<MeasurementPanel>(AppHost.GetToolHost().PeekActiveTool());
        System.Windows.Forms.Control[] inputs = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        ((IFloatItem)inputs.OfType<UnitInputBox>().First()).Ratio(0.5f);
        // Declined: the supports stay and the part is not changed; accepted: they come off (one step), then the change. The question is the
        // clear-supports one.
        foreach (var answer in new[] { System.Windows.Forms.DialogResult.No, System.Windows.Forms.DialogResult.Yes })
        {
            Assert.Equal(new[] { ResourceStrings2.kut() + ResourceStrings.GetString(1582503830) },
                LoggerCallJobTests.AnsweredInBox(answer, () => PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()))));
            Assert.Equal(answer == System.Windows.Forms.DialogResult.No ? 1 : 0, cube.GetChildren().Count);
            Assert.Equal(answer == System.Windows.Forms.DialogResult.No ? 15f : 14.5f, (float)System.Math.Round(cube.GetPrimaryBox().Max.Z, 3));
        }
        Assert.Equal(3, AppSettings.UndoStack.GetCount());
    });
}
