using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// Moving a picked column of a part's lattice support, as far as the scene layer's move runs: the transform panel's move
/// (TransformSelectionCommand under SceneState.pow) reaches SceneState.BuildUndoCommands with the column's nodes.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SupportMoveBraceJobTests
{
    [Fact]
    public void ThePickedColumnMovesWithItsPartByTheTransformPanelAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 40f }, new[] { 10f, 10f, 50f });
        AppHost.FindCommand(nameof(LatticeSupportCommand)).RaiseChanged();
        BraceLayerJobTests.Click(cube, 5f, 5f, 40f);
        SceneState.activeMode.RunEnterAction();
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
        // The pick of the fourth column (5.4, 5.4) as the pick command hands it to the lattice (SupportLattice.Select), with the ids
        // of its pick pass (the beams' render group).
        lattice.RebuildRenderGeometry();
        MeshModel beams = lattice.xgx()[2];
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
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)Assert.IsType<ObjectTransformPanel>(window.maf()).Owner).ToList();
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
