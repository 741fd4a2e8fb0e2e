using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The shell detection of the support copy page (HoleDetectionJob) over the orientation optimizer's angle set.</summary>
[Collection(nameof(PrinterJobTests))]
public class MeshLeadJobTests
{
    [Fact]
    public void HoleDetectionFitsATurnedShellByTheOptimizersAngleSet() => WindowJobTests.WithMainWindow(window =>
    {
        // Two shells of one mesh: a 10 x 20 x 10 box and the same box turned a quarter about Z, 30 mm beside it.
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 10f }).Concat(BinaryStlBox.Corners(new[] { 40f, 0f, 0f }, new[] { 60f, 10f, 10f })).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(new[] { 0, 8 }.SelectMany(o => BinaryStlBox.Faces.Select(f => new Triangle2(f[0] + o, f[1] + o, f[2] + o, default(Vector3)))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var part = new ObjectGroup("shells");
        part.GetMeshes().Add(mesh);
        Tuple<int[], int> ids = mesh.FindHoleIds(null);
        System.Collections.Generic.List<LayerGrid> grids = null;
        new HoleDetectionJob((m, c, t, d) => { }, (cancelled, result, message) => grids = (System.Collections.Generic.List<LayerGrid>)result, HoleDetectionMode.Quick, part, mesh.GetTransformedVertices(), 10f, ids.Item1[0], ids.Item1, ids.Item2, -1).Start2(true);
        LayerGrid grid = Assert.Single(grids);
        // The fit (a quarter turn of the optimizer's set) moves the first box onto the second.
        Vector3[] moved = BinaryStlBox.Corners(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 10f }).Select(c => Vector3.Transform(new Vector3(c[0], c[1], c[2]), grid.Mode)).ToArray();
        Assert.Equal(new[] { 40f, 0f, 0f, 60f, 10f, 10f }, new[] { moved.Min(v => v.X), moved.Min(v => v.Y), moved.Min(v => v.Z), moved.Max(v => v.X), moved.Max(v => v.Y), moved.Max(v => v.Z) }.Select(v => (float)Math.Round(v, 3)));
    });
}
