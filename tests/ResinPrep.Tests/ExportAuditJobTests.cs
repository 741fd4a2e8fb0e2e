using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The writers ConfigLoader.Save picks by extension (AMF, STLC, PLY, SLC) run on the scene cube, and what they wrote opened by ConfigLoader.Load.</summary>
[Collection(nameof(PrinterJobTests))]
public class ExportAuditJobTests
{
    // FileJobTests' set-up: settings, machine, error logger and theme, as the start leaves them.
    public ExportAuditJobTests() => new FileJobTests();

    /// <summary>
    /// The 10 x 20 x 30 mm cube from (1, 2, 3), opened as ConfigLoader does and on the platform, saved as the
    /// save-as command does (ConfigLoader.Save, its writer on its own thread; its end clears the running export).
    /// </summary>
    private static string Saved(string extension, bool withPad = false)
    {
        string path = Path.Combine(Path.GetTempPath(), "ex_" + Path.GetRandomFileName() + extension);
        ObjectGroup cube = FileJobTests.OpenedGroupCube();
        cube.IsShown = true;
        // A base pad under the part (its 4 mm box mesh from z 0 to 1, under the part's centre).
        if (withPad) cube.GetChildren().Add(new SupportPad(cube, new FSupportBaseConnectorSettings { Width = 4, Height = 1 }, "pad"));
        var running = typeof(ConfigLoader).GetField("activeExport", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        bool console = AppStartup.consoleMode;
        AppStartup.consoleMode = true;
        SceneState.stlObjects.Add(cube);
        try
        {
            ConfigLoader.Save(path, false, false);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => running.GetValue(null) == null, 20000));
        }
        finally { SceneState.stlObjects.Remove(cube); AppStartup.consoleMode = console; }
        return path;
    }

    /// <summary>Opens path as the open command does (ConfigLoader.Load, synchronous, parts where the file puts them); the file is then deleted.</summary>
    private static ImportOperation Opened(string path)
    {
        var (profile, console) = (SceneState.GetPrintProfile(), AppStartup.consoleMode);
        ImportOperation done = null;
        try
        {
            AppStartup.consoleMode = true;
            SceneState.SetPrintProfile(new FCore.pelleria.PrintProfile { LayerThickness = 100 });
            ConfigLoader.Load(path, false, true, true, true, i => done = i);
        }
        finally { SceneState.SetPrintProfile(profile); AppStartup.consoleMode = console; File.Delete(path); }
        return Assert.IsAssignableFrom<ImportOperation>(done);
    }

    private static float[] Box(BoundingBox2 b) => new[] { b.GetMin().X, b.GetMin().Y, b.GetMin().Z, b.GetMax().X, b.GetMax().Y, b.GetMax().Z };

    [Fact]
    public void AmfSavedFromTheSceneIsTheZippedCubeTheAmfOpenReads()
    {
        // ".amf" is written by ThreeMfExporter2 (AmfRoot in a zip entry) and read by AmfImporter.
        ImportOperation opened = Opened(Saved(".amf"));
        MeshModel mesh = Assert.Single(Assert.Single(opened.Objects).GetMeshes());
        Assert.Equal(new[] { 8f, 12f, 1f, 2f, 3f, 11f, 22f, 33f }, new float[] { mesh.GetVertices().Length, mesh.GetTriangles().Length }.Concat(Box(mesh.GetBounds())));
    }

    [Fact]
    public void StlcSavedFromTheSceneWithItsPadOpensAsOneMeshOfBoth()
    {
        // ".stlc": StlcBinaryExporter writes the counts, every corner of the part and its pad, then every triangle's indices
        // into one zip entry; StlcImporter reads them back as one mesh, the pad's 12 triangles still on its corners.
        ImportOperation opened = Opened(Saved(".stlc", true));
        Assert.IsType<StlcImporter>(opened);
        MeshModel mesh = Assert.Single(Assert.Single(opened.Objects).GetMeshes());
        Assert.Equal(new[] { 16f, 24f, 1f, 2f, 0f, 11f, 22f, 33f }, new float[] { mesh.GetVertices().Length, mesh.GetTriangles().Length }.Concat(Box(mesh.GetBounds())));
        Assert.Equal(12, mesh.GetTriangles().Count(t => new[] { 0, 1, 2 }.All(k => mesh.GetVertices()[t.Indices[k]].Z <= 1f)));
    }

    [Fact]
    public void SlcSavedFromTheSceneOpensAsOneContourPerLayerOfTheCube()
    {
        // ".slc": SlcExportTask slices the cube at the default 0.05 mm from z 0; the first layer with a contour is 3.0-3.05.
        var curves = Assert.IsType<CurvesDisplay>(Assert.Single(Assert.Single(Opened(Saved(".slc")).Objects).GetMeshes()));
        var layers = curves.GetLayers();
        Assert.Equal(new[] { 600f, 3.025f, 32.975f }, new[] { layers.Count, layers.Keys.First(), layers.Keys.Last() }, new FloatNear());
        Assert.All(layers.Values, layer => Assert.Single(layer));
        Assert.Equal(new[] { 1f, 2f, 11f, 22f }, Box(curves.GetBounds()).Where((v, i) => i % 3 != 2));
    }

    [Fact]
    public void PlySavedFromTheSceneWritesTheCubesCornersAndTrianglesBinary()
    {
        // ".ply": PlyExportTask with the saved (binary) setting. Its header lines are hidden strings, each ended by byte 10;
        // the element lines carry the counts. PlyFileImporter finds its header lines by hidden strings it cuts to 7 and 8
        // characters, so nothing reads this file back here.
        string path = Saved(".ply");
        byte[] b = File.ReadAllBytes(path);
        File.Delete(path);
        string[] header = System.Text.Encoding.ASCII.GetString(b).Split('\n').Take(10).ToArray();
        Assert.Equal(new[] { EncodedStringTable.LookupString(-2032618339) + "8", EncodedStringTable.LookupString(-2032618720) + "12" }, new[] { header[3], header[7] });
        int body = header.Sum(l => l.Length + 1);
        var machine = SceneState.GetMachine();
        float[] xyz = Enumerable.Range(0, 24).Select(i => System.BitConverter.ToSingle(b, body + 4 * i)).ToArray();
        Assert.Equal(new[] { 1f - machine.OriginX, 11f - machine.OriginX, 2f - machine.OriginY, 22f - machine.OriginY, 3f, 33f },
            new[] { 0, 1, 2 }.SelectMany(k => new[] { xyz.Where((v, i) => i % 3 == k).Min(), xyz.Where((v, i) => i % 3 == k).Max() }));
        // Each face: the byte 3, then three int indices into the 8 corners.
        int faces = body + 96;
        Assert.Equal(faces + 12 * 13, b.Length);
        Assert.All(Enumerable.Range(0, 12), f => Assert.Equal(3, b[faces + 13 * f]));
        Assert.All(Enumerable.Range(0, 36), i => Assert.InRange(System.BitConverter.ToInt32(b, faces + 13 * (i / 3) + 1 + 4 * (i % 3)), 0, 7));
    }

    [Fact]
    public void PlyHeaderPropertyLinesSplitOnTheSeparatorOfItsElementLines()
    {
        // PlyFileImporter's header: an element line (ParsedRecord) and its property lines (FormatDescriptor) split on the
        // separator the PLY writer puts between its values; the binary reader picks x, y and z and a face's count type from them.
        string sep = EncodedStringTable.LookupString(-2032513257);
        var element = new ParsedRecord(string.Join(sep, "element", "vertex", "8"));
        var x = new FormatDescriptor(string.Join(sep, "property", "float", "x"));
        var face = new FormatDescriptor(string.Join(sep, "property", EncodedStringTable.LookupString(-2032618497), "uchar", "int", "vertex_indices"));
        Assert.Equal(new[] { "vertex", "x", "float", "uchar", "int" }, new[] { element.Label, x.payload, x.kind, face.firstOperand, face.secondOperand });
    }

    [Fact]
    public void PlyImportUnitsScaleToMillimetres()
    {
        // The factor PlyFileImporter (ConfigLoader's PLY open, with the PLY import unit setting) multiplies each coordinate by.
        var units = new[] { FCore.pelleria.FUnit.Millimeters, FCore.pelleria.FUnit.Centimeters, FCore.pelleria.FUnit.Inches, FCore.pelleria.FUnit.Micro_inches };
        Assert.Equal(new[] { 1f, 10f, 25.4f, 0.0000254f }, units.Select(SceneState.GetUnitScale));
    }

    /// <summary>
    /// LaunchCommand's hand-back (ModelExporter, on its own thread) of the opened cube into a new job folder with its models
    /// folder; its callback's flag and the cube's model file (descriptor, a hidden name) come back. With the preview blocked a
    /// folder holds the name of the scene preview file, so the last step cannot write it. The folder separator is a hidden
    /// string too: its stand-in puts the job folder's entries side by side in one temp folder.
    /// </summary>
    private static (bool? failed, string info) HandedBack(bool previewBlocked)
    {
        string root = Path.Combine(Path.GetTempPath(), "mx_" + Path.GetRandomFileName()), dir = Path.Combine(root, "job"), S = FileSystemHelper.GetSeparator();
        Directory.CreateDirectory(dir + S + EncodedStringTable.LookupString(-2032617444) + S);
        if (previewBlocked) Directory.CreateDirectory(dir + S + EncodedStringTable.LookupString(-2032468572));
        var (scene, manifest, models, console) = (SceneState.stlObjects.ToList(), PrintSessionLoader.GetSettings(), PrintSessionLoader.GetModels(), AppStartup.consoleMode);
        bool? failed = null;
        try
        {
            AppStartup.consoleMode = true;
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.Add(FileJobTests.OpenedGroupCube());
            PrintSessionLoader.SetBaseDirectory(dir);
            PrintSessionLoader.SetSettings(new ProjectManifest { models = new System.Collections.Generic.List<string>(), modifications = new System.Collections.Generic.List<ChangeLogEntry>() });
            PrintSessionLoader.SetModels(null);
            var run = new System.Threading.Thread(() => new ModelExporter((f, message) => failed = f, null).Run(true)) { IsBackground = true };
            run.Start();
            Assert.True(run.Join(20000), "export still running");
            string info = dir + S + EncodedStringTable.LookupString(-2032617724) + S + "1" + S + EncodedStringTable.LookupString(-2032617703);
            return (failed, File.Exists(info) ? File.ReadAllText(info) : null);
        }
        finally
        {
            AppStartup.consoleMode = console;
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            PrintSessionLoader.SetBaseDirectory(null);
            PrintSessionLoader.SetSettings(manifest);
            PrintSessionLoader.SetModels(models);
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void ModelExportThatCannotWriteItsScenePreviewReportsAFailure()
    {
        // The manifest step's failure passes true to the callback; so must a later step's.
        Assert.Equal(true, HandedBack(true).failed);
    }

    [Fact]
    public void ModelExportOfAFreshlyOpenedCubeWritesItsVolumeAndSurface()
    {
        // The 10 x 20 x 30 mm cube as opened, its volume and surface not yet asked for by any panel or preview; no cube support.
        var model = System.Text.Json.JsonDocument.Parse(HandedBack(false).info).RootElement;
        Assert.Equal(new[] { 6000f, 2200f, 0f }, new[] { "volume_mm3", "surface_mm2", "supportRatio" }.Select(p => model.GetProperty(p).GetSingle()), new FloatNear());
    }

    private sealed class FloatNear : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float x, float y) => System.Math.Abs(x - y) < 1e-3f;
        public int GetHashCode(float v) => 0;
    }
}
