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
        var panel = Assert.IsType<BoundingBoxPanel>(window.GetActiveTool());
        // The action row's last button: save.
        PrinterJobTests.Click(PrinterJobTests.Controls((Control)panel.Owner).OfType<ImageButton>().Last());
        Assert.Equal(new[] { 1f, 3f, 0f, 11f, 13f, 10f }, SceneJobTests.Box(cube));
        window.CloseActiveTool();
    });

    [Fact]
    public void TheZBleedPanelsSaveButtonLiftsTheDownwardFacesOfTheSelectedCubeByTheCorrectionAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(ZBleedCorrectionTool)).RaiseChanged();
        var panel = Assert.IsType<ParameterPage>(window.GetActiveTool());
        Control[] inputs = PrinterJobTests.Controls((Control)panel.Owner).ToArray();
        // A correction of 0.5 mm; the rest as the print profile's z-bleed defaults. Then the action row's last button: save.
        PrinterJobTests.Controls(inputs.Single(c => c.Name == "firstValueInput")).OfType<NumericUpDown>().Single().Value = 0.5m;
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Last());
        // The underside is lifted by the correction and the part moved back down onto its old lowest point: the top drops by it.
        Assert.Equal(new[] { 0f, 0f, 5f, 10f, 10f, 14.5f }, SceneJobTests.Box(cube));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        SceneState.undoHistory.Undo();
        Assert.Equal(new[] { 0f, 0f, 5f, 10f, 10f, 15f }, SceneJobTests.Box(cube));
        window.CloseActiveTool();
    });

    [Fact]
    public void TheExtrudeOpenHolesPanelsSaveButtonWallsTheOpenBottomOfTheSelectedCubeDownToThePlate() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // A cube from z 5 to 15 without its two bottom facets: one open loop of four edges at z 5.
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        MeshModel mesh = cube.GetMeshes()[0];
        mesh.SetTriangles(mesh.Triangles.Skip(2).ToArray());
        AppHost.FindCommand(nameof(ExtrudeOpenHolesCommand)).RaiseChanged();
        var panel = Assert.IsType<LineEditorPanel>(window.GetActiveTool());
        // The action row's last button: save.
        PrinterJobTests.Click(PrinterJobTests.Controls((Control)panel.Owner).OfType<ImageButton>().Last());
        // Eight wall facets and two cap facets join the cube's ten: the part reaches the plate.
        Assert.Equal(10 + 8 + 2, Assert.Single(cube.GetMeshes()).Triangles.Length);
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 15f }, SceneJobTests.Box(cube));
        window.CloseActiveTool();
    });
}
