using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The support column designer (ToolRegistration's panel, SupportColumnDesigner). The command stands behind the DordaNor
/// label and the DrabeTec licence (CommandRegistry.ApplyLicenseFilters takes it off the support toolbar without them): the
/// test begins behind that check, at the command, in the shown window.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class ColumnDesignerJobTests
{
    [Fact]
    public void TheDesignersColumnPageStandsAColumnFromNinetyPercentOfTheCubesHeightToThePlateAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        CommandRegistry.ToolRegistration.RaiseChanged();
        var designer = Assert.IsType<SupportColumnDesigner>(AppHost.GetToolHost().PeekActiveTool());
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)designer.node).ToList();
        // A click on the part (the view's pick) makes it the designer's model; then its column page (Tips).
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, 1f), null, 0, default(Ray)));
        controls.OfType<Style>().Single().SetPath(PlateFeature.Tips.ToString());
        var page = controls.OfType<System.Windows.Forms.TabPage>().Single(p => p.Name == PlateFeature.Tips.ToString());
        var buttons = PrinterJobTests.Controls(page).OfType<ImageButton>().ToList();
        // The edit button starts the column's edit mode, whose refresh builds the column from the top-centre square.
        PrinterJobTests.Click(buttons.Single(b => ((IImageItem)b).Heading() == ResourceStrings.GetString(1582389490)));
        PrinterJobTests.Click(buttons.Single(b => ((IImageItem)b).Heading() == ResourceStrings2.ApplyText()));
        var column = Assert.IsType<SupportPart>(Assert.Single(cube.GetChildren()));
        Assert.Equal(ResourceStrings.GetString(1582389414), column.ItemName);
        // At the page's defaults (tip top offset 1, size 1, thickness 1, scale 1, cylinder): from 0.99 below 90 % of the
        // height (9) straight down to the plate, round the cube's centre.
        Vector3[] points = column.GetChildren().First().GetWorldVertices();
        float Round(float v) => (float)System.Math.Round(v, 3);
        Assert.Equal(new[] { 0f, 8.01f, 5f, 5f }, new[] { Round(points.Min(p => p.Z)), Round(points.Max(p => p.Z)), Round((points.Min(p => p.X) + points.Max(p => p.X)) / 2f), Round((points.Min(p => p.Y) + points.Max(p => p.Y)) / 2f) });
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
        // Escape closes the designer (the tool host's close step).
        AppHost.GetToolHost().CloseActiveContext();
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
    });
}
