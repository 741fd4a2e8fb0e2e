using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>
/// Support jobs a survey found no test reaching: the support array panel's type rows (with the BasicSupportGenerator ... TreeSupportGenerator
/// icons), the lattice roles a support connector's split and a part's move go through.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SupportGapJobTests
{
    [Fact]
    public void SupportArrayPlacesTheTypeWhoseRowIsChosenByItsShownName() => SceneJobTests.InShownWindow(view =>
    {
        object panels = AppHost.FindService("GetPanels");
        using var scene = new SupportEditJobTests();
        try
        {
            RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
            CommandRegistry.SupportArray.Execute();
            var panel = Assert.IsType<SupportPlacementTool>(AppHost.GetToolHost().PeekActiveTool());
            var controls = PrinterJobTests.Controls((Control)panel.node).ToList();
            var group = controls.OfType<EnumChoiceRadioGroup<ArrayPlaceSupportType>>().Single();
            // One row a support type, each with its icon (BasicSupportGenerator, ..., TreeSupportGenerator) and its name.
            Assert.Equal(new[] { "SupportBasic", "SupportSingle", "SupportLattice", "SupportTree", "CrossSupport", "SelectedSupports" },
                group.Controls.OfType<RadioButton>().Select(b => b.Text));
            Assert.Equal(6, group.Controls.OfType<PictureBox>().Count());
            group.Controls.OfType<RadioButton>().Single(b => b.Text == "SupportSingle").PerformClick();
            foreach (float x in new[] { 1f, 9f })
                EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 5f, 5f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
            PrinterJobTests.Click(controls.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
            // A single support at each picked point under the overhanging cube.
            Assert.Equal(2, cube.GetChildren().OfType<SupportSingleObject>().Count());
            Assert.Equal(2, cube.GetChildren().Count);
        }
        finally { AppSettings.ResetTool(); AppHost.Register("GetPanels", panels); }
    });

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
            CommandRegistry.SupportConnectorCommand.Execute();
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
            ToolbarClickJobTests4.ClickToolbar<MoveToHeightButton2>();

            // The part and the tips go up 2 mm to the machine's high table distance; the feet stay as they were, on the plate.
            Assert.Equal(SceneState.GetMachine().BuildTableDistanceHigh, SceneJobTests.Box(part)[2]);
            Assert.All(lattice.GetNodes().Where(n => n.Orientation == AxisMode.Tip), n => Assert.Equal(10f, n.Position.Z, 3));
            Assert.All(lattice.GetNodes().Where(n => n.Orientation == AxisMode.Base), n => Assert.Equal(0.5f, n.Position.Z, 3));
            Assert.Equal(0f, lattice.GetBounds().GetMin().Z);
        });
    }
}
