using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// Slips on the paths of the window's host: a part picked in the object tree moves the gumball's pivot (the centre-on-table
/// command reads it); the bottom view from its button.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class HostSlipJobTests
{
    [Fact]
    public void CentreOnTableAfterAPickInTheObjectTreeCentresThePickedCube() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 40f, -30f, 5f }, new[] { 60f, -10f, 15f });
        // The tree lists the part on the scene's change message (rebuild), as after an import.
        EventBus.GetRegistry().Register(new ChangedMessage(true, false, false, false, false, false));
        Form main = (Form)(object)AppStartup.GetMainWindow().GetForm();
        TreeListPanel parts = PrinterJobTests.Controls(main).OfType<TreeListPanel>().Single(p => p.Nodes.OfType<StlTreeNode>().Any());
        var tree = PrinterJobTests.Controls(parts).OfType<BrightIdeasSoftware.TreeListView>().Single();
        // A click on the part's name in the tree selects it (StlTreeNode.Click), then the centre-on-table button.
        System.Drawing.Rectangle cell = tree.Items.Cast<ListViewItem>().Single().SubItems[0].Bounds;
        typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.Right - 4, cell.Top + cell.Height / 2, 0) });
        Assert.True(cube.IsMarked());
        ToolbarClickJobTests4.ClickToolbar<ToolbarCommand>();
        Assert.Equal(new[] { -10f, -10f, 0f, 10f, 10f, 10f },
            new[] { cube.GetPrimaryBox().Min, cube.GetPrimaryBox().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 3)));
    });

    [Fact]
    public void BottomViewFromItsToolbarButtonFitsThePlateSeenFromBelow() => SceneJobTests.InShownWindow(view =>
    {
        var (target, eye, up, zoom, orthoZoom, size) = (AppSettings.DragStartPosition, AppSettings.PointerPosition, AppSettings.OriginPoint, AppSettings.MinScale, AppSettings.MaxScale, SceneState.viewSize);
        // The eye 75 mm beside its target, zoomed in three times.
        (AppSettings.DragStartPosition, AppSettings.PointerPosition, AppSettings.MinScale) = (new Vector3(25f, 5f, 10f), new Vector3(-50f, 5f, 10f), 3f);
        try
        {
            ToolbarClickJobTests4.ClickToolbar<SwitchToBottomViewCommand>();
            FCore.pelleria.Machine machine = SceneState.GetMachine();
            Assert.Equal(LayoutMode.Bottom, SceneState.viewMode);
            // Zoom 1, the eye 3 largest machine sizes below a quarter of the machine's height over the plate's centre.
            Assert.Equal(1f, AppSettings.MinScale);
            Assert.Equal(new Vector3(0f, 0f, machine.SizeZ / 4f - 3f * Math.Max(machine.SizeX, Math.Max(machine.SizeY, machine.SizeZ))), AppSettings.PointerPosition);
            // Looking up along Z, the view's up is -Y.
            Assert.Equal(-Vector3.UnitY, AppSettings.OriginPoint);
        }
        finally
        {
            (AppSettings.DragStartPosition, AppSettings.PointerPosition, AppSettings.OriginPoint) = (target, eye, up);
            (AppSettings.MinScale, AppSettings.MaxScale, SceneState.viewSize) = (zoom, orthoZoom, size);
        }
    });
}
