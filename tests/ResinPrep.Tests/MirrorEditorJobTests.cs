using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The mirror supports tool's plane editor (MirrorSupportsPlanePanel), run from its command as the program joins it.</summary>
[Collection(nameof(PrinterJobTests))]
public class MirrorEditorJobTests
{
    [Fact]
    public void MirrorSupportsOnEnterAddsTheSelectedSupportsMirroredAcrossThePartsCentreAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        // Two single supports clicked on the cube's -X side (the single support tool's click, as the view's pick sends it).
        AppHost.FindCommand(nameof(AddSingleSupportCommand)).RaiseChanged();
        foreach (float y in new[] { 3f, 7f })
            MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, cube, new Vector3(0f, y, 5f), new Vector3(-1f, 0f, 0f), null, 0, default));
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
        Assert.Equal(6, lattice.GetNodes().Count);
        Vector3[] before = lattice.GetNodes().Select(n => n.Position).ToArray();
        // Each support selected by its column (a picked beam selects it and lights up the support it belongs to).
        foreach (NodeLine column in lattice.GetBeams().Where(b => b.EndKind == EndKind.Main).ToList())
            column.OnAttach(lattice);
        int steps = SceneState.undoHistory.GetCount();

        AppHost.FindCommand(nameof(MirrorSupportsCommand)).RaiseChanged();
        var editor = Assert.IsType<MirrorSupportsPlanePanel>(window.GetActiveTool());
        // The X button of the editor's direction buttons (X, Y, Z, Custom), then Enter on the tool.
        PrinterJobTests.Controls((System.Windows.Forms.Control)editor.Owner).OfType<System.Windows.Forms.RadioButton>().First().PerformClick();
        SceneState.activeMode.RunEnterAction();

        // The copies stand on the +X side, each node the mirror of an original across x = 5; tips on the face x = 10.
        float[][] Rounded(System.Collections.Generic.IEnumerable<Vector3> points) => points.Select(p => new[] { p.X, p.Y, p.Z }.Select(v => (float)System.Math.Round(v, 3)).ToArray()).OrderBy(p => p[0]).ThenBy(p => p[1]).ThenBy(p => p[2]).ToArray();
        Assert.Equal(Rounded(before.Select(p => new Vector3(10f - p.X, p.Y, p.Z))), Rounded(lattice.GetNodes().Skip(6).Select(n => n.Position)));
        Assert.Equal(new[] { 3f, 7f }, lattice.GetNodes().Skip(6).Where(n => System.Math.Abs(n.Position.X - 10f) < 0.001f).Select(n => n.Position.Y).OrderBy(y => y));
        Assert.Equal(8, lattice.GetBeams().Count);
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        SceneState.undoHistory.Undo();
        Assert.Equal(before, lattice.GetNodes().Select(n => n.Position));
        Assert.Equal(4, lattice.GetBeams().Count);
    });
}
