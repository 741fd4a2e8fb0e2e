using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// Bracing of the lattice support's columns (the lattice support tool), as the program joins it, and the move of a picked column as far
/// as the scene layer's move runs: the transform panel's move (TransformSelectionCommand under SceneState.pow) reaches
/// SceneState.BuildUndoCommands with the column's nodes.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class LatticeBraceJobTests
{
    // A 10 mm cube raised to z 40, one pick at (5, 5) from the lattice support tool, then its Enter: the cube's support lattice.
    private static SupportLattice Lattice(out ObjectGroup cube)
    {
        cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 40f }, new[] { 10f, 10f, 50f });
        AppHost.FindCommand(nameof(LatticeSupportCommand)).RaiseChanged();
        BraceLayerJobTests.Click(cube, 5f, 5f, 40f);
        SceneState.activeMode.RunEnterAction();
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        return cube.FindAttachedObject(EdgeLayer.Default);
    }

    [Fact]
    public void TheLatticeSupportsColumnsAreBracedToTheirNeighbours() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SupportLattice lattice = Lattice(out _);
        NodeLine[] columns = lattice.GetBeams().Where(b => b.EndKind == EndKind.Main).ToArray();
        // One pick at (5, 5) claims the four grid points within a cell (5.4 mm) of it: four columns from z 27 down to their feet.
        Assert.Equal(new[] { (0f, 0f), (0f, 5.4f), (5.4f, 0f), (5.4f, 5.4f) }, columns.Select(c => (c.StartNode.Position.X, c.StartNode.Position.Y)));
        // Each column is braced to its neighbour along Y, then along X, 5.4 mm away: a rising diagonal from z 5 (the lowest brace height)
        // and a falling one from half a brace below the top, one diagonal a step (the columns being closer than their four sizes).
        var pairs = new[] { (0, 1), (2, 3), (0, 2), (1, 3) };
        Assert.Equal(pairs.SelectMany(p => new[] { (columns[p.Item1], columns[p.Item2], 5f, 10.4f), (columns[p.Item1], columns[p.Item2], 25.875f, 20.475f) }),
            lattice.plates.Select(b => (b.StartBeam, b.EndBeam, BraceLayerJobTests.Height(b.StartBeam, b.RenderDisStart), BraceLayerJobTests.Height(b.EndBeam, b.EndOffset))));
        Assert.All(lattice.plates, brace => Assert.Equal(ConnectionKind.Diagonal, brace.EndStyle));
    });

    [Fact]
    public void ThePickedColumnMovesWithItsPartByTheTransformPanelAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SupportLattice lattice = Lattice(out ObjectGroup cube);
        // The pick of the fourth column (5.4, 5.4) as the pick command hands it to the lattice (SupportLattice.Select), with the ids
        // of its pick pass (the beams' render group).
        lattice.RebuildRenderGeometry();
        MeshModel beams = lattice.GetAllMeshes()[2];
        RenderTarget.WriteState(beams);
        NodeLine column = lattice.GetBeams().First(b => b.EndKind == EndKind.Main && b.StartNode.Position.X > 5f && b.StartNode.Position.Y > 5f);
        uint id = beams.GetPickMask() + (uint)lattice.GetBeams().TakeWhile(b => b != column).Sum(b => b.GetHandleSize());
        lattice.Select(id);
        Assert.Equal(new[] { column }, lattice.GetSelectedBeams());
        StructuralMember[] nodes = lattice.GetNodes().ToArray();
        Vector3[] before = nodes.Select(n => n.Position).ToArray();
        // The column's two ends are the lattice's active nodes, the ones a move of its sub-selection carries.
        Assert.Equal(new[] { column.StartNode, column.EndNode }.OrderBy(n => n.Position.Z), lattice.GetActiveNodes().OrderBy(n => n.Position.Z));
        int steps = SceneState.undoHistory.GetCount();

        AppHost.FindCommand(nameof(TransformSelectionCommand)).RaiseChanged();
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)Assert.IsType<ObjectTransformPanel>(window.GetActiveTool()).Owner).ToList();
        controls.OfType<NumericInputControl>().Single(f => f.GetLabel() == "moveStepX").SetWidth(2f);
        PrinterJobTests.Click(controls.OfType<ImageButton>().First(b => (string)((Button2)b).GetTag() == EncodedStringTable.LookupString(-2032607268)));

        // The part and the column's two ends move 2 mm along X (once: the move group's step takes them as already moved); the other columns stay.
        Assert.Equal(new[] { 2f, 0f, 40f, 12f, 10f, 50f }, SceneJobTests.Box(cube));
        Assert.Equal(nodes.Select((n, i) => n == column.StartNode || n == column.EndNode ? before[i] + new Vector3(2f, 0f, 0f) : before[i]), nodes.Select(n => n.Position));
        Assert.Equal(new[] { 7.4f, 7.4f }, new[] { column.StartNode.Position.X, column.EndNode.Position.X }.Select(x => (float)Math.Round(x, 3)));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        new UndoCommand().Run(new string[0]);
        Assert.Equal(before, nodes.Select(n => n.Position));
        Assert.Equal(new[] { 0f, 0f, 40f, 10f, 10f, 50f }, SceneJobTests.Box(cube));
    });
}
