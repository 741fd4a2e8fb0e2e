using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// View enums whose members first-commit code reads under one name and sets under another: the transparent view (the view
/// style the part's draw tests as AttributeIcon/SupportEdit) and the hand cursor over a hovered panel of the 3D view (set as Hand, shown
/// for On).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class ViewEnumAuditJobTests
{
    [Fact]
    public void TransparentViewFromItsToolbarButtonDrawsThePartAtHalfOpacity() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            ToolbarClickJobTests4.ClickToolbar<TransparentViewMode>();
            RenderMeshJobTests.Frame(view);
            // RenderContext's draw in the transparent style: the part's meshes at half opacity (alpha 128 of 255).
            Assert.Equal(128, cube.GetMeshes().First().GetColor().Alpha);
        }
        finally
        {
            AppSettings.RenderStyle = CameraModeKind.Default;
            AppSettings.SetPrintProfile(profile);
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
    });

    [Fact]
    public void HoveringThe3DViewsToolPanelToggleShowsTheHandCursor() => SceneJobTests.InShownWindow(view =>
    {
        var surface = (System.Windows.Forms.Control)view.GetType().GetField("awForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
        LayoutElement toggle = view.GetPanels().OfType<ArrowToggleControl>().Single();
        // The view takes a move only 40 ms after the last one; panels are placed from the bottom of the view up.
        System.Threading.Thread.Sleep(60);
        typeof(System.Windows.Forms.Control).GetMethod("OnMouseMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(surface, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, (int)(toggle.x + toggle.width / 2), view.aadl() - (int)(toggle.y + toggle.height / 2), 0) });
        Assert.Same(System.Windows.Forms.Cursors.Hand, surface.Cursor);
    });
}
