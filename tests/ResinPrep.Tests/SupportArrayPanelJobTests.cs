using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>The support array panel, opened from its command in the shown window, places the type chosen on its own radio group.</summary>
[Collection(nameof(PrinterJobTests))]
public class SupportArrayPanelJobTests
{
    [Fact]
    public void SupportArrayWithTreeChosenOnItsPanelJoinsThePickedLineIntoOneTree() => SceneJobTests.InShownWindow(view =>
    {
        object panels = AppHost.FindService("GetPanels");
        // The machine with the program's default support profile, as the support edit jobs use it.
        using var scene = new SupportEditJobTests();
        try
        {
            RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
            CommandRegistry.SupportArray.Execute();
            var panel = Assert.IsType<SupportPlacementTool>(AppHost.GetToolHost().PeekActiveTool());
            var controls = PrinterJobTests.Controls((Control)panel.node).ToList();
            var group = controls.OfType<EnumChoiceRadioGroup<ArrayPlaceSupportType>>().Single();
            // One row a support type, each with its icon (BasicSupportGenerator, ..., TreeSupportGenerator) and its name; the tree row is chosen by its name.
            Assert.Equal(new[] { "SupportBasic", "SupportSingle", "SupportLattice", "SupportTree", "CrossSupport", "SelectedSupports" },
                group.Controls.OfType<RadioButton>().Select(b => b.Text));
            Assert.Equal(6, group.Controls.OfType<PictureBox>().Count());
            group.Controls.OfType<RadioButton>().Single(b => b.Text == "SupportTree").PerformClick();
            foreach (float x in new[] { 1f, 9f })
                EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 5f, 5f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
            // The panel's place button (its secondary item).
            PrinterJobTests.Click(controls.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));

            // Both hits (1 and 8.999, spaced to fit the picks) are the tips of one tree: the panel's default is 3 tips a tree.
            var tree = Assert.IsType<SupportTreeBuilder>(Assert.Single(cube.GetChildren()));
            Assert.Equal(new[] { 1f, 8.999f }, tree.Nodes().Where(n => n.GetKind() == SegmentKind.SupportTreeSp).Select(n => (float)System.Math.Round(n.Position().X, 3)).OrderBy(x => x));
            Assert.Equal(1, AppSettings.UndoStack.GetCount());
        }
        finally { AppSettings.ResetTool(); AppHost.Register("GetPanels", panels); }
    });
}
