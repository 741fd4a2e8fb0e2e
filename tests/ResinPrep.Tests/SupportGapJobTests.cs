using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>Support jobs a survey found no test reaching: the support types' choice (and icons) on the support array panel, ...</summary>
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
}
