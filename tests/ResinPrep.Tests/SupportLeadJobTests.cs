using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Supports and sprues as the program builds, saves and opens them.</summary>
[Collection(nameof(PrinterJobTests))]
public class SupportLeadJobTests : System.IDisposable
{
    // SupportJobTests' set-up: a machine with the program's default profiles selected in both layers, put back at the end.
    private readonly SupportJobTests supports = new SupportJobTests();

    public void Dispose() => supports.Dispose();

    [Fact]
    public void AutoSupportOfACubeAwayFromTheOriginGivesMeshesWithNoVertexAtTheOrigin() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 20f, 20f, 5f }, new[] { 30f, 30f, 15f }));
        new AutoSupportJob(null, null, new List<RenderContext> { cube }, AppSettings.GetSupportProfile(), false).fvk(true, true, true);
        // The support lattice's mesh holds its nodes', columns' and braces' copies of the shared primitives: each copy is counted
        // as the vertices it fills, so every vertex stands under the cube (none left over at (0, 0, 0)), and the feet (cones from
        // the plate) are among them.
        Vector3[] vertices = cube.GetChildren().OfType<ChildItem>().SelectMany(c => c.GetChildren()).OfType<Mesh>().SelectMany(m => m.GetVertices()).ToArray();
        Assert.All(vertices, v => Assert.InRange(v.X, 15f, 35f));
        Assert.Equal(0f, vertices.Min(v => v.Z), 3);
    });
}
