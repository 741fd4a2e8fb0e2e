using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FCore.objects;
using Xunit;

public class FileJobTests
{
    public FileJobTests()
    {
        if (SceneState.GetSettings() == null)
        {
            var settings = new FCore.code.PelleRia();
            settings.ApplyWhiteLabelDefaults();
            SceneState.SetSettings(settings);
        }
        if (AppStartup.GetErrorLogger() == null)
            AppStartup.SetErrorLogger(new bct());
        if (ThemeConfig.GetTitleLabel() == null)
            ThemeConfig.ApplyDefaults();
        if (SceneState.GetMachine() == null)
            SceneState.SetMachine(new FCore.pelleria.Machine());
    }

    private static readonly float[] CubeMin = { 1, 2, 3 };
    private static readonly float[] CubeMax = { 11, 22, 33 };

    private static string WriteBinaryCube() => BinaryStlBox.Write(CubeMin, CubeMax);

    private static void AssertCubeBounds(Vector3 min, Vector3 max)
    {
        Assert.Equal(new[] { 1f, 2f, 3f }, new[] { min.X, min.Y, min.Z });
        Assert.Equal(new[] { 11f, 22f, 33f }, new[] { max.X, max.Y, max.Z });
    }

    [Fact]
    public void StlImporterReadsBinaryCube()
    {
        string path = WriteBinaryCube();
        try
        {
            var importer = new StlImporter(null, null, path);
            importer.Start2(true);

            Assert.Equal(36, Assert.Single(importer.MeshTriangles).Length);
            MeshModel mesh = Assert.Single(Assert.Single(importer.Objects).GetMeshes());
            Assert.Equal(12, mesh.Triangles.Length);
            AssertCubeBounds(mesh.GetBounds().GetMin(), mesh.GetBounds().GetMax());
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void ModelStlImporterReadsBinaryCube()
    {
        string path = WriteBinaryCube();
        try
        {
            var importer = new ModelStlImporter(null, null, path);
            importer.Run(true);
            importer.skipPlacement = true;
            importer.FinishImport();

            Assert.Equal(36, Assert.Single(importer.meshTriangles).Length);
            Mesh mesh = Assert.Single(Assert.Single(importer.importedObjects).qwm());
            Assert.Equal(12, mesh.GetTriangles().Length);
            AssertCubeBounds(mesh.spe().Min, mesh.spe().Max);
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void StlExporterWritesBinaryHeaderCountAndFacets()
    {
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(CubeMin, CubeMax).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var group = new FCore.objects.ObjectGroup("cube");
        group.GetMeshes().Add(mesh);
        string path = Path.Combine(Path.GetTempPath(), "out_" + Path.GetRandomFileName() + ".stl");
        try
        {
            var exporter = new StlExporter(null, null, path, new FCore.pelleria.FExportStlSettings(), false,
                new List<FCore.objects.ObjectGroup> { group }, new List<FCore.fobject.FLinkedCopy>());
            exporter.Run(true);

            byte[] bytes = File.ReadAllBytes(path);
            Assert.Equal(84 + 12 * 50, bytes.Length);
            byte[] header = new byte[80];
            byte[] title = Encoding.ASCII.GetBytes(ColorPalette.GetHeaderText());
            System.Array.Copy(title, header, System.Math.Min(80, title.Length));
            Assert.Equal(header, bytes.Take(80).ToArray());
            Assert.Equal(12u, System.BitConverter.ToUInt32(bytes, 80));
            Assert.Equal(-1f, System.BitConverter.ToSingle(bytes, 84 + 8));
            Assert.Equal(new[] { 1f, 2f, 3f }, new[] { System.BitConverter.ToSingle(bytes, 96), System.BitConverter.ToSingle(bytes, 100), System.BitConverter.ToSingle(bytes, 104) });
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void BinaryReadersTrustTheSmallerFacetCountAndStlImporterDropsFacetsWithoutAUsableNormal()
    {
        string path = WriteBinaryCube();
        try
        {
            byte[] bytes = File.ReadAllBytes(path);
            System.BitConverter.GetBytes(20u).CopyTo(bytes, 80);
            int facet = 84 + 50 * 5;
            System.BitConverter.GetBytes(float.NaN).CopyTo(bytes, facet);
            System.Array.Copy(bytes, facet + 12, bytes, facet + 24, 12);
            System.Array.Copy(bytes, facet + 12, bytes, facet + 36, 12);
            File.WriteAllBytes(path, bytes);

            var importer = new StlImporter(null, null, path);
            importer.Start2(true);
            Assert.Equal(33, Assert.Single(importer.MeshTriangles).Length);
            Assert.Equal(11, Assert.Single(Assert.Single(importer.Objects).GetMeshes()).Triangles.Length);

            var modelImporter = new ModelStlImporter(null, null, path);
            modelImporter.Run(true);
            Assert.Equal(36, Assert.Single(modelImporter.meshTriangles).Length);
        }
        finally { File.Delete(path); }
    }
}
