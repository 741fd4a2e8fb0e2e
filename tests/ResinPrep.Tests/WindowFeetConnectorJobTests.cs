using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The support toolbar's support feet connector on the supported cube opened in the shown window.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowFeetConnectorJobTests
{
    [Fact]
    public void SupportFeetConnectorFromItsToolbarButtonJoinsTheFeetOfTheSupportedCubeOnThePlateAsOneUndoStep() => WindowSupportToolsJobTests.WithSupportedCube(cube =>
    {
        ChildItem supports = Assert.Single(cube.GetChildren());
        int steps = AppSettings.UndoStack.GetCount();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<SupportFeetConnectorCommand>));
        Assert.Equal(2, cube.GetChildren().Count);
        Mesh mesh = Assert.Single(Assert.IsType<SupportFeetConnector2>(cube.GetChildren()[1]).GetMeshes());
        Vector3[] corners = mesh.GetWorldVertices();
        int[][] facets = mesh.GetTriangles().Select(f => new[] { f.VertexIndices.X, f.VertexIndices.Y, f.VertexIndices.Z }).ToArray();
        // The profile's defaults (Minimal, height 1, width 1): a slab on the plate, 1 high, its top and bottom caps alike and two
        // walls on each outline corner (each one corner at 0 and one at 1); the feet the generated supports stand on reach the
        // cube's rim (x, y = -10 .. 10), the bars 1 wide.
        Assert.All(corners, v => Assert.True(v.Z == 0f || v.Z == 1f));
        int top = facets.Count(f => f.All(i => corners[i].Z == 1f)), bottom = facets.Count(f => f.All(i => corners[i].Z == 0f));
        int distinct = corners.Select(v => (v.X, v.Y, v.Z)).Distinct().Count();
        Assert.Equal(top, bottom);
        Assert.Equal(2 * top + distinct, facets.Length);
        float[] box = WindowSupportToolsJobTests.Box(cube.GetChildren()[1]);
        Assert.All(new[] { -10.5f, -10.5f, 0f, 10.5f, 10.5f, 1f }.Zip(box, (e, a) => e - a), d => Assert.InRange(d, -0.1f, 0.1f));
        // The bars join the feet into one piece: from the first facet, facets sharing a corner reach every corner.
        var pieces = facets.Select(f => f.Select(i => (corners[i].X, corners[i].Y, corners[i].Z)).ToArray()).ToArray();
        var reached = new HashSet<(float, float, float)>(pieces[0]);
        for (int count = 0; count != reached.Count; ) { count = reached.Count; foreach (var p in pieces) if (p.Any(reached.Contains)) reached.UnionWith(p); }
        Assert.Equal(distinct, reached.Count);
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Same(supports, Assert.Single(cube.GetChildren()));
    });
}
