using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The window's sprue bar (CommandRegistry.SprueBarCommand2) on a 20 mm cube opened as the start argument and selected. The sprue
/// group stands behind the Sprues licence (CommandRegistry.ApplyLicenseFilters takes it off without it): the test grants that
/// feature in its own call only. The group's item is in the shown window's menu (the group has no toolbar).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class WindowSprueBarJobTests
{
    [Fact]
    public void SprueBarFromItsMenuItemJoinsTwoPicksOnTheOpenedCubeAlongABarAsOneUndoStep() => WindowLongSprueJobTests.WithSprues(() =>
    {
        RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).Single();
        int steps = AppSettings.UndoStack.GetCount();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, WindowExportJobTests.ClickMenu<SprueBarCommand2>));
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        // Two picks on the top face, as the view's pick sends them, and Enter (the mode's apply).
        foreach (float x in new[] { -5f, 5f })
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 0f, 20f), new Vector3(0f, 0f, 1f), null, 0, default(Ray)));
        CommandRunJobTests.Press(Keys.Enter);
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
        Assert.False(CommandRegistry.SprueCommand3.IsVisible());
        // Each pick's object link up to its junction a junction distance above it, the bar between the junctions and its end
        // a length past the first one: 4 links, 3008 facets.
        var bar = Assert.IsType<SprueBar>(Assert.Single(cube.GetChildren()));
        FSprueBarSettings s = AppSettings.GetSettings().SprueBarSettings;
        float z = 20f + s.DistanceJunction;
        Assert.Equal(SprueJobTests.Sprue(4, new[] { SprueJobTests.At(SegmentKind.Object, -5f, 0f, 20f), SprueJobTests.At(SegmentKind.Object, 5f, 0f, 20f), SprueJobTests.At(SegmentKind.Junction, -5f, 0f, z),
            SprueJobTests.At(SegmentKind.Junction, 5f, 0f, z), SprueJobTests.At(SegmentKind.Middle, -5f - s.Length, 0f, z) }),
            SprueJobTests.Sprue(bar.Segments().Count, bar.Nodes().Select(n => SprueJobTests.At(n.GetKind(), n.Position().X, n.Position().Y, n.Position().Z))));
        Assert.Equal(new[] { -19f, -2f, 19.5f, 6.5f, 2f, 28f }, WindowSupportToolsJobTests.Box(bar));
        Assert.Equal(3008, bar.GetMeshes().Sum(m => m.GetTriangles().Length));
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
    });
}
