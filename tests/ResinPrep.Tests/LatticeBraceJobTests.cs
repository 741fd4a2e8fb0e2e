using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Bracing of the lattice support's columns (the lattice support tool), as the program joins it.</summary>
[Collection(nameof(PrinterJobTests))]
public class LatticeBraceJobTests
{
    [Fact]
    public void TheLatticeSupportsColumnsAreBracedToTheirNeighbours() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 40f }, new[] { 10f, 10f, 50f });
        AppHost.FindCommand(nameof(LatticeSupportCommand)).RaiseChanged();
        BraceLayerJobTests.Click(cube, 5f, 5f, 40f);
        SceneState.activeMode.RunEnterAction();
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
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
}
