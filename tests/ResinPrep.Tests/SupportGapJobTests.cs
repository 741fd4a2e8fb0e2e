using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>
/// The lattice roles a support connector's split and a part's move go through (AxisMode's tip and foot).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SupportGapJobTests
{
    [Fact]
    public void SupportConnectorSplittingATipBeamKeepsTheHalfAtTheTipATipBeam()
    {
        using var open = new SupportOpenJobTests();
        open.InWindow(() =>
        {
            // The generated grid under the box's underside at z 10: each support one tip beam from its base to its tip at z 8.
            SupportLattice lattice = open.SupportedPart(out ObjectGroup part);
            NodeLine tipBeam = lattice.GetBeams().First(b => b.EndKind == EndKind.Tip);
            StructuralMember foot = tipBeam.StartNode, tip = tipBeam.EndNode;
            AppHost.FindCommand(nameof(SupportConnectorCommand)).Execute();
            // A click on the part's underside, then one on the middle of the tip beam (the view's ScreenRequest with its id).
            MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, -1f), null, 0, default));
            MessageBus.GetInstance().Publish(new ScreenRequest(part, lattice, 0, (foot.Position + tip.Position) * 0.5f, tipBeam.Id));

            // The beam is split at a new joint: the half from the foot is a middle beam, the half from the tip stays a tip beam.
            Assert.DoesNotContain(tipBeam, lattice.GetBeams());
            Assert.Equal(EndKind.Middle, lattice.GetBeams().Single(b => b.StartNode == foot).EndKind);
            Assert.Equal(EndKind.Tip, lattice.GetBeams().Single(b => b.StartNode == tip).EndKind);
        });
    }

    [Fact]
    public void ASupportedPartMovedUpToTheHighTableDistanceKeepsItsSupportsFeetOnThePlate()
    {
        using var open = new SupportOpenJobTests();
        open.InWindow(() =>
        {
            // The generated grid under the box (its underside at z 8 after the run): tips at z 8, feet 1 mm high (centred at 0.5).
            SupportLattice lattice = open.SupportedPart(out ObjectGroup part);
            part.Select(0u);
            // The scene layer's high table distance command (the toolbar's is the AppHost layer's, on its parts: WindowToolsBJobTests).
            new MoveToHeightButton2().RaiseChanged();

            // The part and the tips go up 2 mm to the machine's high table distance; the feet stay as they were, on the plate.
            Assert.Equal(SceneState.GetMachine().BuildTableDistanceHigh, SceneJobTests.Box(part)[2]);
            Assert.All(lattice.GetNodes().Where(n => n.Orientation == AxisMode.Tip), n => Assert.Equal(10f, n.Position.Z, 3));
            Assert.All(lattice.GetNodes().Where(n => n.Orientation == AxisMode.Base), n => Assert.Equal(0.5f, n.Position.Z, 3));
            Assert.Equal(0f, lattice.GetBounds().GetMin().Z);
        });
    }
}
