using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The window's multi sprue 2 entry (CommandRegistry.MultiSettingsCommand2) on a 20 mm cube opened as the start argument and selected
/// (AppSettings' part, box -10 -10 0 .. 10 10 20). The sprue group stands behind the Sprues licence (CommandRegistry.
/// ApplyLicenseFilters): the test grants that feature in its own call only. The group is in the window's menu (it has no toolbar).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class WindowMultiSprueJobTests
{
    [Fact]
    public void MultiSprue2FromTheWindowsSprueMenuBranchesTwoPicksOnTheOpenedCubesTopIntoOneSprueAsOneUndoStep() => WindowLongSprueJobTests.WithSprues(() =>
    {
        RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).Single();
        int steps = AppSettings.UndoStack.GetCount();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, WindowExportJobTests.ClickMenu<MultiSettingsCommand2>));
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        // Two picks on the top face, as the view's pick sends them, and the panel's confirm (Enter).
        foreach (float x in new[] { -5f, 5f })
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 0f, 20f), new Vector3(0f, 0f, 1f), null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        // Each pick's branch to its junction DistanceJunction above it, both joined DistanceJunction2 above their centre, and the
        // tapered end Length beyond.
        var sprue = Assert.IsType<SprueMultiTwoPart>(Assert.Single(cube.GetChildren()));
        FSprueMulti2Settings s = AppSettings.GetSettings().SprueMulti2Settings;
        float z = 20f + s.DistanceJunction, middle = z + s.DistanceJunction2;
        Assert.Equal(SprueJobTests.Sprue(5, new[] { SprueJobTests.At(SegmentKind.JustSprue, -5f, 0f, 20f), SprueJobTests.At(SegmentKind.JustSprue, 5f, 0f, 20f),
            SprueJobTests.At(SegmentKind.Junction, -5f, 0f, z), SprueJobTests.At(SegmentKind.Junction, 5f, 0f, z), SprueJobTests.At(SegmentKind.Middle, 0f, 0f, middle),
            SprueJobTests.At(SegmentKind.End, 0f, 0f, middle + s.Length) }),
            SprueJobTests.Sprue(sprue.Segments().Count, sprue.Nodes().Select(n => SprueJobTests.At(n.GetKind(), n.Position().X, n.Position().Y, n.Position().Z))));
        // Its meshes (beams and node parts) round the nodes at x -5 .. 5, z 20 .. 36.
        Assert.Equal(new[] { -6f, -2f, 19.5f, 6f, 2f, 36.5f }, new[] { sprue.ComputeBounds(null).Min, sprue.ComputeBounds(null).Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 3)));
        Assert.Equal(3616, sprue.GetMeshes().Sum(m => m.GetTriangles().Length));
        // One undo step (the picks' steps are taken off with the mode), which takes the sprue off.
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
        Assert.Equal(steps, AppSettings.UndoStack.GetCount());
    });
}
