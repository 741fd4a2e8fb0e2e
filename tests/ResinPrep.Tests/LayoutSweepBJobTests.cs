using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class LayoutSweepBJobTests
{
    [Fact]
    public void TheAlignToPixelPanelsSaveButtonSnapsTheSelectedCubesCornerToTenPixels() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // 0.1 mm pixels; the panel's defaults: the X min / Y min / Z min corner onto a multiple of 10 pixels (1 mm).
        SceneState.SetMachine(new FCore.pelleria.Machine { SizeX = 100, SizeY = 60, PixelsX = 1000, PixelsY = 600 });
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 1.23f, 2.64f, 0f }, new[] { 11.23f, 12.64f, 10f });
        AppHost.FindCommand(nameof(AlignToPixelCommand)).RaiseChanged();
        var panel = Assert.IsType<BoundingBoxPanel>(window.maf());
        // The action row's last button: save.
        PrinterJobTests.Click(PrinterJobTests.Controls((Control)panel.Owner).OfType<ImageButton>().Last());
        Assert.Equal(new[] { 1f, 3f, 0f, 11f, 13f, 10f }, SceneJobTests.Box(cube));
        window.maj();
    });
}
