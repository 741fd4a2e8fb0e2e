using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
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
            AppStartup.SetErrorLogger(new DefaultErrorLogger());
        if (ThemeConfig.GetTitleLabel() == null)
            ThemeConfig.ApplyDefaults();
        if (SceneState.GetMachine() == null)
            SceneState.SetMachine(new FCore.pelleria.Machine());
        if (AppStartup.GetDeviceMonitor() == null)
            AppStartup.SetDeviceMonitor(new ItemPairCollector());
    }

    private static readonly float[] CubeMin = { 1, 2, 3 };
    private static readonly float[] CubeMax = { 11, 22, 33 };

    private static string WriteBinaryCube() => BinaryStlBox.Write(CubeMin, CubeMax);

    private static void AssertCubeBounds(Vector3 min, Vector3 max)
    {
        Assert.Equal(new[] { 1f, 2f, 3f }, new[] { min.X, min.Y, min.Z });
        Assert.Equal(new[] { 11f, 22f, 33f }, new[] { max.X, max.Y, max.Z });
    }

    private static float[][] CubeCorners => BinaryStlBox.Corners(CubeMin, CubeMax);

    private static string Temp(string ext) => Path.Combine(Path.GetTempPath(), "in_" + Path.GetRandomFileName() + ext);

    private static string WriteZip(string ext, string entry, string text)
    {
        string path = Temp(ext);
        using (var zip = new System.IO.Compression.ZipArchive(File.Create(path), System.IO.Compression.ZipArchiveMode.Create))
        using (var w = new StreamWriter(zip.CreateEntry(entry).Open()))
            w.Write(text);
        return path;
    }

    private static string F(float v) => v.ToString(System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Runs an ImportOperation the way ConfigLoader starts it and asserts the cube came in whole.</summary>
    private static void AssertImportsCube(ImportOperation importer, string path)
    {
        try
        {
            importer.Start2(true);
            Assert.Equal(36, Assert.Single(importer.MeshTriangles).Length);
            MeshModel mesh = Assert.Single(Assert.Single(importer.Objects).GetMeshes());
            Assert.Equal(12, mesh.Triangles.Length);
            AssertCubeBounds(mesh.GetBounds().GetMin(), mesh.GetBounds().GetMax());
        }
        finally { File.Delete(path); }
    }

    /// <summary>The binary cube's facets rewritten as an ASCII STL (same normals, corners and order).</summary>
    private static string WriteAsciiCube()
    {
        string bin = WriteBinaryCube(), path = Temp(".stl");
        byte[] b = File.ReadAllBytes(bin);
        File.Delete(bin);
        var text = new StringBuilder("solid cube\n");
        for (int o = 84; o < b.Length; o += 50)
        {
            var v = Enumerable.Range(0, 12).Select(i => F(System.BitConverter.ToSingle(b, o + 4 * i))).ToArray();
            text.Append($"  facet normal {v[0]} {v[1]} {v[2]}\n    outer loop\n");
            for (int k = 3; k < 12; k += 3) text.Append($"      vertex {v[k]} {v[k + 1]} {v[k + 2]}\n");
            text.Append("    endloop\n  endfacet\n");
        }
        File.WriteAllText(path, text.Append("endsolid cube\n").ToString());
        return path;
    }

    [Fact]
    public void BothStlImportersReadAsciiCube()
    {
        string path = WriteAsciiCube();
        var model = new ModelStlImporter(null, null, path);
        model.Run(true);
        Vector3 last = Assert.Single(model.meshTriangles)[35];
        Assert.Equal(new[] { 36f, 1f, 22f, 33f }, new[] { model.meshTriangles[0].Length, last.X, last.Y, last.Z });
        AssertImportsCube(new StlImporter(null, null, path), path);
    }

    [Fact]
    public void ModelStlImportersNonStreamingAsciiReaderReadsCube()
    {
        // As the print request import of the model importer's layer (ExocadImporter.2.cs, kept out of the build) reads each listed STL.
        string path = WriteAsciiCube();
        var model = new ModelStlImporter(null, null, path);
        using (Stream stream = File.OpenRead(path))
        {
            Assert.True(model.IsAsciiStream(stream));
            using (var reader = new StreamReader(stream, Encoding.ASCII, true)) model.ReadAsciiFacets(reader);
        }
        File.Delete(path);
        Vector3[] corners = Assert.Single(model.meshTriangles);
        Assert.Equal(new[] { 36f, 1f, 11f, 3f, 33f }, new[] { corners.Length, corners.Min(c => c.X), corners.Max(c => c.X), corners.Min(c => c.Z), corners.Max(c => c.Z) });
    }

    [Fact]
    public void PlyFileImporterReadsBinaryFacesWhoseCountIsAnInt()
    {
        // ConfigLoader's PLY open. Its header lines are hidden strings, so the elements its header reader builds from "element vertex 8",
        // "property float x" (y, z), "element face 12" and "property list int int vertex_indices" are handed to it.
        string path = Temp(".ply"), sep = EncodedStringTable.LookupString(-2032513257);
        var importer = new PlyFileImporter(null, null, path, FCore.pelleria.FUnit.Millimeters);
        var vertex = new ParsedRecord(string.Join(sep, "element", "vertex", "8"));
        vertex.Entries.AddRange(new[] { "x", "y", "z" }.Select(c => new FormatDescriptor(string.Join(sep, "property", "float", c))));
        var face = new ParsedRecord(string.Join(sep, "element", "face", "12"));
        face.Entries.Add(new FormatDescriptor(string.Join(sep, "property", EncodedStringTable.LookupString(-2032618497), "int", "int", "vertex_indices")));
        importer.GetGroups().AddRange(new[] { vertex, face });
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(Encoding.ASCII.GetBytes("ply\n" + EncodedStringTable.LookupString(-2032618639) + "\nend_header\n"));
            foreach (float v in CubeCorners.SelectMany(c => c)) w.Write(v);
            foreach (int[] f in BinaryStlBox.Faces) { w.Write(3); foreach (int i in f) w.Write(i); }
        }
        AssertImportsCube(importer, path);
    }

    [Fact]
    public void JsonMachineProfileOfProjectionType2MirrorsTheImageAlongY()
    {
        string path = Temp(".json");
        var profile = (ProjectFileRecord)Filled(typeof(ProjectFileRecord));
        profile.printerinfo.projecttype.currentvalue = 2;
        File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(profile));
        try
        {
            // The JSON reader MachineSettingsHelper.LoadMachineFile loads with, and its twin of the other code layer.
            FCore.pelleria.Machine a = new MachineJsonImporter().LoadMachine(path, out _, out _), b = new JsonMachineReader().FindMachine(path, out _, out _);
            Assert.Equal(new[] { false, true, false, true }, new[] { a.FlipX, a.FlipY, b.FlipX, b.FlipY });
        }
        finally { File.Delete(path); }
    }

    /// <summary>A new value of the type with every string empty, every list holding one filled item and every other object filled.</summary>
    private static object Filled(System.Type type)
    {
        if (type == typeof(string)) return string.Empty;
        object value = System.Activator.CreateInstance(type);
        if (value is System.Collections.IList list) list.Add(Filled(type.GetGenericArguments()[0]));
        else foreach (var p in type.GetProperties().Where(p => p.CanWrite && !p.PropertyType.IsValueType)) p.SetValue(value, Filled(p.PropertyType));
        return value;
    }

    [Fact]
    public void ObjFileImporterReadsCube()
    {
        string path = Temp(".obj");
        File.WriteAllLines(path, new[] { "# cube" }.Concat(CubeCorners.Select(c => $"v {F(c[0])} {F(c[1])} {F(c[2])}"))
            .Concat(BinaryStlBox.Faces.Select(f => $"f {f[0] + 1}/1 {f[1] + 1}/1 {f[2] + 1}/1")));
        AssertImportsCube(new ObjFileImporter(null, null, path), path);
    }

    [Fact]
    public void ObjFileImporterReadsCubeWithNumbersSetApartByThreeSpaces()
    {
        string path = Temp(".obj");
        File.WriteAllLines(path, CubeCorners.Select(c => $"v {F(c[0])}   {F(c[1])}   {F(c[2])}")
            .Concat(BinaryStlBox.Faces.Select(f => $"f {f[0] + 1}   {f[1] + 1}   {f[2] + 1}")));
        AssertImportsCube(new ObjFileImporter(null, null, path), path);
    }

    [Fact]
    public void AmfImporterReadsCube()
    {
        string path = WriteZip(".amf", "cube.amf", CubeAmf("", "<volume>"));
        AssertImportsCube(new AmfImporter(null, null, path, true), path);
    }

    [Fact]
    public void AmfImporterWithoutSlicingColorsTheVolumeWithItsMaterial()
    {
        string path = WriteZip(".amf", "cube.amf", CubeAmf("<material id=\"1\"><color><r>1</r><g>0</g><b>0</b><a>1</a></color></material>", "<volume materialid=\"1\">"));
        var importer = new AmfImporter(null, null, path, false);
        try
        {
            importer.Start2(true);
            Assert.Equal(new SkiaSharp.SKColor(255, 0, 0, 255), Assert.Single(Assert.Single(importer.Objects).GetMeshes()).GetColor());
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void AmfModelImporterWithoutMergingColorsTheVolumeWithItsMaterial()
    {
        string path = WriteZip(".amf", "cube.amf", CubeAmf("<material id=\"1\"><color><r>1</r><g>0</g><b>0</b><a>1</a></color></material>", "<volume materialid=\"1\">"));
        var importer = new AmfModelImporter(null, null, path, false);
        try
        {
            importer.ExportModels();
            Assert.Equal(new SkiaSharp.SKColor(255, 0, 0, 255), Assert.Single(Assert.Single(importer.importedObjects).GetMeshes()).GetColor());
        }
        finally { File.Delete(path); }
    }

    private static string CubeAmf(string material, string volume) =>
        "<amf unit=\"millimeter\">" + material + "<object id=\"0\"><mesh><vertices>"
        + string.Concat(CubeCorners.Select(c => $"<vertex><coordinates><x>{F(c[0])}</x><y>{F(c[1])}</y><z>{F(c[2])}</z></coordinates></vertex>"))
        + "</vertices>" + volume + string.Concat(BinaryStlBox.Faces.Select(f => $"<triangle><v1>{f[0]}</v1><v2>{f[1]}</v2><v3>{f[2]}</v3></triangle>"))
        + "</volume></mesh></object></amf>";

    [Fact]
    public void ThreeMfImporterReadsCube()
    {
        string xml = "<model unit=\"millimeter\" xmlns=\"http://schemas.microsoft.com/3dmanufacturing/core/2015/02\"><resources><object id=\"1\" type=\"model\"><mesh><vertices>"
            + string.Concat(CubeCorners.Select(c => $"<vertex x=\"{F(c[0])}\" y=\"{F(c[1])}\" z=\"{F(c[2])}\"/>"))
            + "</vertices><triangles>" + string.Concat(BinaryStlBox.Faces.Select(f => $"<triangle v1=\"{f[0]}\" v2=\"{f[1]}\" v3=\"{f[2]}\"/>"))
            + "</triangles></mesh></object></resources><build><item objectid=\"1\"/></build></model>";
        string path = WriteZip(".3mf", "3D/3dmodel.model", xml);
        AssertImportsCube(new ThreeMfImporter(null, null, path), path);
    }

    /// <summary>The single model the open command's STL importer reads from the file at path (the file is then deleted).</summary>
    internal static RenderContext OpenedStl(string path)
    {
        var importer = new ModelStlImporter(null, null, path);
        importer.Run(true);
        importer.skipPlacement = true;
        importer.FinishImport();
        File.Delete(path);
        return Assert.Single(importer.importedObjects);
    }

    /// <summary>Puts the binary cube, opened by the open command's STL importer, into the scene for the action and takes it out again.</summary>
    private static void WithSceneCube(System.Action action) => WithInScene(OpenedStl(WriteBinaryCube()), null, action);

    /// <summary>Puts the model into the scene, on the given machine (or the selected one, else the scene's), for the action and takes it out again.</summary>
    internal static void WithInScene(RenderContext model, FCore.pelleria.Machine use, System.Action action)
    {
        var machine = AppSettings.GetSelectedMachine();
        AppSettings.SetSelectedMachine(use ?? machine ?? SceneState.GetMachine());
        AppSettings.LoadedModels.Add(model);
        try { action(); }
        finally { AppSettings.LoadedModels.Remove(model); AppSettings.SetSelectedMachine(machine); }
    }

    internal static void RunExport(BackgroundTask task)
    {
        string error = "not finished";
        task.callback = (failed, message) => error = message;
        task.Run(true);
        Assert.Null(error);
    }

    [Fact]
    public void ObjExporterWritesTheSceneCubeAndObjFileImporterReadsItBack()
    {
        string path = Temp(".obj");
        WithSceneCube(() => RunExport(new ObjExporter(null, null, path, false)));
        string[] lines = File.ReadAllLines(path);
        Assert.Equal(new[] { 8, 12 }, new[] { lines.Count(l => l.StartsWith("v ")), lines.Count(l => l.StartsWith("f ")) });
        AssertImportsCube(new ObjFileImporter(null, null, path), path);
    }

    [Fact]
    public void ObjExportAndTheOpenCommandsObjImportUsePointDecimalsUnderACommaCulture()
    {
        string path = Temp(".obj");
        var (culture, machine) = (System.Threading.Thread.CurrentThread.CurrentCulture, AppSettings.GetSelectedMachine());
        try
        {
            // The machine origin moves x by half a millimetre, so the corners get decimals.
            AppSettings.SetSelectedMachine(new FCore.pelleria.Machine { OriginX = 0.5f });
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            WithSceneCube(() => RunExport(new ObjExporter(null, null, path, false)));
            string[] lines = File.ReadAllLines(path);
            Assert.Contains("v 0.5 2 3", lines);
            Assert.Contains("v 10.5 22 33", lines);
            // The open command's reader (FileWorkflow.OpenFile) knows the lines by its hidden-string tags: the stand-ins are written.
            File.WriteAllLines(path, lines.Where(l => l.StartsWith("v ") || l.StartsWith("f ")).Select(l => ResourceStrings.GetString(l[0] == 'v' ? 1582411188 : 1582411141) + l.Substring(1)));
            var importer = new ObjImporter(null, null, path);
            importer.Run(true);
            Vector3[] corners = Assert.Single(importer.meshTriangles);
            Assert.Equal(new[] { 36f, 0.5f, 10.5f }, new[] { corners.Length, corners.Min(c => c.X), corners.Max(c => c.X) });
        }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; AppSettings.SetSelectedMachine(machine); File.Delete(path); }
    }

    [Fact]
    public void AmfExporterWritesTheSceneCubeAndAmfImporterReadsItBack()
    {
        string path = Temp(".amf");
        WithSceneCube(() => RunExport(new AmfExporter(null, null, path, false)));
        AssertImportsCube(new AmfImporter(null, null, path, true), path);
    }


    [Fact]
    public void PlyExporterWritesTheSceneCubeAsAsciiPly()
    {
        string path = Temp(".ply");
        WithSceneCube(() => RunExport(new PlyExporter(null, null, path, new FCore.pelleria.FExportPlySettings { Binary = false }, false)));
        string[] lines = File.ReadAllLines(path);
        File.Delete(path);
        Assert.Equal(new[] { "ply", "format ascii 1.0" }, lines.Take(2));
        Assert.Equal(new[] { "element vertex 8", "element face 12" }, lines.Where(l => l.StartsWith("element")));
        string[] data = lines.SkipWhile(l => l != "end_header").Skip(1).ToArray();
        Assert.Equal(new[] { 8, 12 }, new[] { data.Count(l => l.Split(' ').Length == 3), data.Count(l => l.StartsWith("3 ")) });
        Assert.Contains("11 22 33", data);
    }

    [Fact]
    public void PlyExporterWritesTheSceneCubeAsBinaryPlyWithLineFeedHeaderLines()
    {
        string path = Temp(".ply");
        WithSceneCube(() => RunExport(new PlyExporter(null, null, path, new FCore.pelleria.FExportPlySettings { Binary = true }, false)));
        byte[] b = File.ReadAllBytes(path);
        File.Delete(path);
        // PLY readers take the header lines up to end_header by '\n'; the body follows right after.
        string[] header = System.Text.Encoding.ASCII.GetString(b).Split('\n').TakeWhile(l => l != "end_header").ToArray();
        Assert.Equal(new[] { "ply", "format binary_little_endian 1.0" }, header.Take(2));
        Assert.Equal(new[] { "element vertex 8", "element face 12" }, header.Where(l => l.StartsWith("element")));
        int body = header.Sum(l => l.Length + 1) + "end_header".Length + 1;
        Assert.Equal(body + 8 * 12 + 12 * 13, b.Length);
    }

    [Fact]
    public void StlcExporterWritesTheSceneCubeAndCompressedStlImporterReadsItBack()
    {
        string path = Temp(".stlc");
        WithSceneCube(() => RunExport(new StlcExporter(null, null, path, false)));
        try
        {
            var importer = new CompressedStlImporter(null, null, path);
            importer.Run(true);
            Mesh mesh = Assert.Single(Assert.Single(importer.importedObjects).GetMeshList());
            Assert.Equal(new[] { 8, 12 }, new[] { mesh.GetVertices().Length, mesh.GetTriangles().Length });
            AssertCubeBounds(mesh.GetBounds().Min, mesh.GetBounds().Max);
        }
        finally { File.Delete(path); }
    }

    /// <summary>The binary cube (1, 2, 3)-(11, 22, 33) opened as ConfigLoader does: import, then its parts applied without placement.</summary>
    internal static ObjectGroup OpenedGroupCube()
    {
        string stl = WriteBinaryCube();
        var importer = new StlImporter(null, null, stl);
        importer.Start2(true);
        importer.SkipPlacement = true;
        importer.ProcessImports();
        File.Delete(stl);
        return Assert.Single(importer.Objects);
    }

    /// <summary>Opens the binary cube as ConfigLoader does (import, then its parts applied without placement) and puts it in the scene for the action.</summary>
    private static void WithSceneGroupCube(System.Action<ObjectGroup> action)
    {
        ObjectGroup cube = OpenedGroupCube();
        SceneState.stlObjects.Add(cube);
        try { action(cube); }
        finally { SceneState.stlObjects.Remove(cube); }
    }

    [Fact]
    public void ThreeMfExporterWritesTheSceneCubeAndThreeMfImporterReadsItBack()
    {
        string path = Temp(".3mf");
        WithSceneGroupCube(cube => RunExport(new ThreeMfExporter(null, null, path, false)));
        AssertImportsCube(new ThreeMfImporter(null, null, path), path);
    }

    [Fact]
    public void ProjectSavedFromTheSceneOpensWithTheSameCubeInTheSamePlace()
    {
        string path = Temp(ThemeConfig.GetMissingText());
        WithSceneGroupCube(cube => RunExport(new ProjectFile(null, null, path, false)));
        try
        {
            var loader = new ProjectFileLoader(null, null, path);
            loader.Start2(true);
            MeshModel mesh = Assert.Single(Assert.Single(loader.Objects).GetMeshes());
            Assert.Equal(12, mesh.GetTriangles().Length);
            AssertCubeBounds(mesh.TransformPoint(mesh.GetBounds().GetMin()), mesh.TransformPoint(mesh.GetBounds().GetMax()));
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void SlcExporterWritesTheSceneCubeAndSliceFileImporterReadsItBack()
    {
        string path = Temp(".slc");
        WithSceneCube(() => RunExport(new SlcExporter(null, null, path, new FCore.pelleria.FExportSlcSettings(), false)));
        var profile = SceneState.GetPrintProfile();
        SceneState.SetPrintProfile(new FCore.pelleria.PrintProfile { LayerThickness = 100 });
        var importer = new SliceFileImporter(null, null, path, false, 0.05f, false, false, 0, false, false);
        try { importer.Start2(true); }
        finally { SceneState.SetPrintProfile(profile); File.Delete(path); }
        ObjectGroup slices = Assert.Single(importer.Objects);
        var curves = Assert.IsType<CurvesDisplay>(Assert.Single(slices.GetMeshes()));
        var b = curves.GetBounds();
        Assert.Equal(3.025f, curves.GetLayers().Keys.First(), 3);
        Assert.All(curves.GetLayers().Values, layer => Assert.Single(layer));
        Assert.Equal(new[] { 1f, 2f, 11f, 22f }, new[] { b.GetMin().X, b.GetMin().Y, b.GetMax().X, b.GetMax().Y });
    }


    /// <summary>Opens path as the program does (ConfigLoader.Load, synchronous, parts left where the file puts them).</summary>
    private static ImportOperation Open(string path)
    {
        var profile = SceneState.GetPrintProfile();
        bool console = AppStartup.consoleMode;
        ImportOperation done = null;
        try
        {
            SceneState.SetPrintProfile(new FCore.pelleria.PrintProfile { LayerThickness = 100 });
            AppStartup.consoleMode = true;
            ConfigLoader.Load(path, false, true, true, true, i => done = i);
        }
        finally { SceneState.SetPrintProfile(profile); AppStartup.consoleMode = console; }
        return Assert.IsAssignableFrom<ImportOperation>(done);
    }

    [Fact]
    public void OpensWhileAnImportRunsWaitAndRunAfterItButAFailedImportDropsThem()
    {
        string running = WriteBinaryCube(), waiting = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 }), dropped = WriteBinaryCube();
        var (console, recent) = (AppStartup.consoleMode, SceneState.GetSettings().RecentFiles?.ToList());
        ImportOperation opened = null, never = null;
        try
        {
            AppStartup.consoleMode = true;
            var first = new StlImporter(ConfigLoader.CompleteLoad, null, running) { SkipPlacement = true };
            SceneState.SetActiveWorkspace(first);
            ConfigLoader.Load(waiting, false, false, true, true, i => opened = i);
            Assert.Null(opened);
            Assert.Single(ConfigLoader.pendingLoads);
            first.Start2(true);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => opened != null && SceneState.GetActiveWorkspace() == null, 20000));
            Assert.Equal(waiting, opened.GetFilePath());
            Assert.Single(opened.Objects);

            SceneState.SetActiveWorkspace(first);
            ConfigLoader.Load(dropped, false, false, true, true, i => never = i);
            ConfigLoader.CompleteLoad(true, first, "failed");
            Assert.Empty(ConfigLoader.pendingLoads);
            Assert.Empty(ConfigLoader.loadCallbacks);
            Assert.Null(SceneState.GetActiveWorkspace());
            Assert.Null(never);
        }
        finally
        {
            (AppStartup.consoleMode, SceneState.GetSettings().RecentFiles) = (console, recent);
            SceneState.SetActiveWorkspace(null);
            foreach (string f in new[] { running, waiting, dropped }) File.Delete(f);
        }
    }

    [Fact]
    public void SlcOpenedWithTheMeshSettingBecomesAMeshPartAndKeepsItsContoursWhenAsked()
    {
        string path = Temp(".slc");
        WithSceneCube(() => RunExport(new SlcExporter(null, null, path, new FCore.pelleria.FExportSlcSettings(), false)));
        var (settings, recent) = (SceneState.GetSettings().ImportSlcSettings, SceneState.GetSettings().RecentFiles?.ToList());
        SceneState.GetSettings().ImportSlcSettings = new FCore.pelleria.FImportSlcSettings { ImportSLC = false, KeepSLCFile = true, ReduceMesh = false };
        ImportOperation import;
        try { import = Open(path); }
        finally { (SceneState.GetSettings().ImportSlcSettings, SceneState.GetSettings().RecentFiles) = (settings, recent); File.Delete(path); }
        Assert.Equal(2, import.Objects.Count);
        MeshModel mesh = Assert.Single(import.Objects[0].GetMeshes());
        var b = mesh.GetBounds();
        // The lowest slab starts half a layer below the first contour (3.025, the middle of the cube's first 0.05 mm layer).
        Assert.Equal(new[] { 1f, 2f, 2.975f, 11f, 22f }, new[] { b.GetMin().X, b.GetMin().Y, b.GetMin().Z, b.GetMax().X, b.GetMax().Y });
        var contours = Assert.IsType<CurvesDisplay>(Assert.Single(import.Objects[1].GetMeshes()));
        // The top slab ends at the last contour (32.975: the cube reaches z 33, lifted off the plate).
        Assert.Equal(32.975, contours.GetLayers().Keys.Last(), 3);
        Assert.Equal(contours.GetLayers().Keys.Last(), b.GetMax().Z, 3);
        Assert.StartsWith(import.Objects[1].Label, import.Objects[0].Label);
    }

    [Fact]
    public void BinaryCliImportersSkipHatchesAndReadShortLayersAndPolylines()
    {
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new FCore.code.PelleRia());
        // A long layer with a long polyline and a long hatch, then a short layer with a short polyline and a short hatch,
        // behind the header marker each importer looks for.
        MemoryStream Cli(string header)
        {
            var bytes = new MemoryStream();
            var w = new BinaryWriter(bytes);
            w.Write(Encoding.ASCII.GetBytes(header));
            w.Write((ushort)127); w.Write(0f);
            w.Write((ushort)130); w.Write(1); w.Write(0); w.Write(4);
            foreach (float v in new[] { 0f, 0f, 1f, 0f, 1f, 1f, 0f, 0f }) w.Write(v);
            w.Write((ushort)132); w.Write(1); w.Write(1);
            foreach (float v in new[] { 0f, 0f, 1f, 1f }) w.Write(v);
            w.Write((ushort)128); w.Write((ushort)1);
            w.Write((ushort)129); w.Write((ushort)1); w.Write((ushort)0); w.Write((ushort)4);
            foreach (ushort v in new ushort[] { 0, 0, 2, 0, 2, 2, 0, 0 }) w.Write(v);
            w.Write((ushort)131); w.Write((ushort)1); w.Write((ushort)1);
            foreach (ushort v in new ushort[] { 0, 0, 2, 2 }) w.Write(v);
            return new MemoryStream(bytes.ToArray());
        }
        // The stand-in string table gives CliImporter's marker as its key; the open's CliFileImporter ends its header at $$ENDHEADER.
        var importer = new CliImporter(null, null, "part.cli", false, 0.05f, false, false, 80, false);
        importer.ParseStream(Cli(ResourceStrings.GetString(1582409069)));
        var fileImporter = new CliFileImporter(null, null, "part.cli", false, 0.05f, false, false, 80, false);
        fileImporter.ParseCliData(Cli("$$HEADERSTART\n$$BINARY\n$$ENDHEADER"));
        foreach (var layers in new[] { ((CurveGroup)importer.importedObjects.Single().GetMeshes().Single()).GetLayers(), ((CurvesDisplay)fileImporter.Objects.Single().GetLayers().Single()).GetLayers() })
        {
            Assert.Equal(new[] { 0f, 1f }, layers.Keys);
            Assert.Equal(new[] { 1f, 2f }, layers.Values.Select(l => l.Single().Max(p => p.X)));
        }
    }

    /// <summary>The user's part in the file dialogs: every dialog is confirmed with the given files.</summary>
    private sealed class ChosenFiles : DialogFactory, DialogBase
    {
        private readonly string[] files;
        public ChosenFiles(params string[] files) => this.files = files;
        public DialogBase CreateBuffer() => this;
        public bool ShowDialog2(List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1) => true;
        public string[] SelectedFileNames() => files;
        public string SelectedFileName() => files[0];
        public string GetFilter() => string.Empty;
        public void SetFilter(string value) { }
        public int GetFilterIndex() => 1;
        public void Dispose() { }
        public ColorPicker CreateStore() => throw new System.NotSupportedException();
        public ConfigurationSession CreateReader() => throw new System.NotSupportedException();
        public IReportWriter CreateSession() => throw new System.NotSupportedException();
        public IViewportHost CreateGraphicsContext(int samples) => throw new System.NotSupportedException();
        public MainForm CreateTimer() => throw new System.NotSupportedException();
        public IToolItem CreateFileStore(string text, bool wrap = false) => throw new System.NotSupportedException();
        public IPrintMachine CreateDirectoryStore(string path, bool create = true) => throw new System.NotSupportedException();
    }

    [Fact]
    public void ReplaceFilePutsTheChosenFilesMeshIntoTheSelectedPartAndTheOpenGoesToTheRecentFiles()
    {
        string path = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 });
        var (dialogs, console, lnj) = (AppStartup.dialogFactory, AppStartup.consoleMode, AppHost.FindService("lnj"));
        var command = new ReplaceFileCommand();
        try
        {
            WithSceneGroupCube(cube =>
            {
                cube.Select(0u);
                MeshModel old = Assert.Single(cube.GetMeshes());
                // The File toolbar's replace command, as CommandRegistry.RegisterCommands registers it.
                AppHost.Register(command, "lnj");
                (AppStartup.dialogFactory, AppStartup.consoleMode) = (new ChosenFiles(path), true);
                command.RaiseChanged();
                Assert.True(System.Threading.SpinWait.SpinUntil(() => SceneState.GetActiveWorkspace() == null && cube.GetMeshes()[0] != old, 20000));
                Assert.Equal(new[] { cube.Id }, command.SelectedItemIds);
                Assert.Same(cube, Assert.Single(SceneState.stlObjects));
                var b = Assert.Single(cube.GetMeshes()).GetBounds();
                Assert.Equal(new[] { 4f, 5f, 6f }, new[] { b.GetMax().X - b.GetMin().X, b.GetMax().Y - b.GetMin().Y, b.GetMax().Z - b.GetMin().Z });
                Assert.Equal(path, SceneState.GetSettings().RecentFiles[0]);
            });
        }
        finally
        {
            (AppStartup.dialogFactory, AppStartup.consoleMode) = (dialogs, console);
            AppHost.Register("lnj", lnj);
            SceneState.GetSettings().RecentFiles.Remove(path);
            File.Delete(path);
        }
    }

    [Fact]
    public void RecentFilesListTheOpenedFilesNewestFirstAndPickingOneOpensIt()
    {
        string first = WriteBinaryCube(), second = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 });
        var (recent, open, deselect, thin, tool) = (SceneState.GetSettings().RecentFiles?.ToList(), CommandRegistry.FileCommand2, CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool);
        bool console = AppStartup.consoleMode;
        int models = AppSettings.LoadedModels.Count;
        try
        {
            Open(first);
            Open(second);
            Open(first);
            // The File toolbar's recent-files and open commands and what they read, as CommandRegistry.RegisterCommands makes them.
            (CommandRegistry.FileCommand2, CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool) = (new OpenFileCommand(), new DeselectAllCommand2(), new ImportThinSupportsCommand(), new RecentFilesTool());
            Assert.Equal(new[] { first, second }, CommandRegistry.RecentFilesTool.Children().Select(i => i.Title).Take(2));
            var picked = new FileOpenedEventArgs();
            picked.SetValue(second);
            AppStartup.consoleMode = true;
            CommandRegistry.RecentFilesTool.RaiseChanged(picked);
            // The open (FileWorkflow.OpenFile) puts the picked file first before its import starts.
            Assert.Equal(new[] { second, first }, CommandRegistry.RecentFilesTool.Children().Select(i => i.Title).Take(2));
            Assert.True(System.Threading.SpinWait.SpinUntil(() => AppSettings.LoadedModels.Count > models, 20000));
            var size = Assert.Single(AppSettings.LoadedModels.Last().GetMeshList()).GetBounds();
            Assert.Equal(new[] { 4f, 5f, 6f }, new[] { size.Max.X - size.Min.X, size.Max.Y - size.Min.Y, size.Max.Z - size.Min.Z });
        }
        finally
        {
            System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 2000);
            AppSettings.SetActiveView(null);
            AppStartup.consoleMode = console;
            AppSettings.LoadedModels.RemoveRange(models, AppSettings.LoadedModels.Count - models);
            (SceneState.GetSettings().RecentFiles, CommandRegistry.FileCommand2, CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool) = (recent, open, deselect, thin, tool);
            File.Delete(first);
            File.Delete(second);
        }
    }

    [Fact]
    public void AutoSaveTurnedOnWritesTheSceneAsAProjectIntoItsFolder()
    {
        var settings = SceneState.GetSettings();
        var (autoSave, folder) = (settings.AutoSave, settings.AutoSaveFolder);
        string dir = Path.Combine(Path.GetTempPath(), "autosave_" + Path.GetRandomFileName());
        string[] saved = null;
        try
        {
            settings.AutoSave = false;
            settings.AutoSaveFolder = dir + Path.DirectorySeparatorChar;
            SceneState.undoHistory ??= new ProfileRegistry();
            AutoSave.Start();
            WithSceneGroupCube(cube =>
            {
                settings.AutoSave = true;
                MessageBus.GetInstance().Publish(new ModelLoadedMessage());
                for (int i = 0; i < 100 && (saved = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0]).Length == 0 | AutoSave.IsSaving; i++)
                    System.Threading.Thread.Sleep(50);
                settings.AutoSave = false;
                MessageBus.GetInstance().Publish(new ModelLoadedMessage());
            });
            string backup = Assert.Single(saved);
            Assert.EndsWith(ThemeConfig.GetMissingText(), backup);
            var loader = new ProjectFileLoader(null, null, backup);
            loader.Start2(true);
            Assert.Equal(12, Assert.Single(Assert.Single(loader.Objects).GetMeshes()).GetTriangles().Length);
        }
        finally
        {
            (settings.AutoSave, settings.AutoSaveFolder) = (autoSave, folder);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void FilesDroppedOnTheWindowAreOpened()
    {
        string dropped = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 });
        var (open, deselect, thin, tool, console) = (CommandRegistry.FileCommand2, CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool, AppStartup.consoleMode);
        var (recent, models) = (SceneState.GetSettings().RecentFiles?.ToList(), AppSettings.LoadedModels.Count);
        // The tool host subscribes to the message bus: the bus is put back as it was afterwards.
        var bus = (System.Collections.Concurrent.ConcurrentDictionary<System.Type, List<IdentifiedValue>>)typeof(EventBus)
            .GetField("subscribers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(EventBus.Instance());
        var busBefore = bus.ToDictionary(p => p.Key, p => p.Value.ToList());
        var form = new CursorFactory();
        try
        {
            // What the open reads, as CommandRegistry.RegisterCommands makes it; the window's tool host takes the drops.
            (CommandRegistry.FileCommand2, CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool, AppStartup.consoleMode) = (new OpenFileCommand(), new DeselectAllCommand2(), new ImportThinSupportsCommand(), new RecentFilesTool(), true);
            new ToolHostController(form);
            var drop = new System.Windows.Forms.DragEventArgs(new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.FileDrop, new[] { dropped }), 0, 0, 0, System.Windows.Forms.DragDropEffects.Copy, System.Windows.Forms.DragDropEffects.Copy);
            typeof(System.Windows.Forms.Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { drop });
            Assert.True(System.Threading.SpinWait.SpinUntil(() => AppSettings.LoadedModels.Count > models, 20000));
            var size = Assert.Single(AppSettings.LoadedModels.Last().GetMeshList()).GetBounds();
            Assert.Equal(new[] { 4f, 5f, 6f }, new[] { size.Max.X - size.Min.X, size.Max.Y - size.Min.Y, size.Max.Z - size.Min.Z });
        }
        finally
        {
            System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 2000);
            AppSettings.SetActiveView(null);
            foreach (var entry in bus) lock (entry.Value) { entry.Value.Clear(); if (busBefore.TryGetValue(entry.Key, out var kept)) entry.Value.AddRange(kept); }
            form.Dispose();
            AppSettings.LoadedModels.RemoveRange(models, AppSettings.LoadedModels.Count - models);
            (CommandRegistry.FileCommand2, CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool, AppStartup.consoleMode) = (open, deselect, thin, tool, console);
            SceneState.GetSettings().RecentFiles = recent;
            File.Delete(dropped);
        }
    }

    [Fact]
    public void AutoSaveStartOffersTheNewestBackupAndOpensItWhenTheUserAgrees()
    {
        var settings = SceneState.GetSettings();
        var (autoSave, folder, input, console, extension) = (settings.AutoSave, settings.AutoSaveFolder, System.Console.In, AppStartup.consoleMode, ThemeConfig.GetMissingText());
        // The project extension comes from the hidden strings; the recovery needs one of the shape a file extension has.
        ThemeConfig.SetMissingText(".rpj");
        string dir = Path.Combine(Path.GetTempPath(), "autosave_" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir);
        void Backup(long ticks, float[] max)
        {
            string stl = BinaryStlBox.Write(new[] { 0f, 0, 0 }, max);
            var importer = new StlImporter(null, null, stl);
            importer.Start2(true);
            importer.SkipPlacement = true;
            importer.ProcessImports();
            File.Delete(stl);
            SceneState.stlObjects.Add(importer.Objects.Single());
            try { RunExport(new ProjectFile(null, null, dir + ticks + ThemeConfig.GetMissingText(), false)); }
            finally { SceneState.stlObjects.Clear(); }
        }
        var scene = SceneState.stlObjects.ToList();
        try
        {
            SceneState.stlObjects.Clear();
            Backup(636000000000000000, new[] { 4f, 5, 6 });
            Backup(637000000000000000, new[] { 7f, 8, 9 });
            (settings.AutoSave, settings.AutoSaveFolder, AppStartup.consoleMode) = (false, dir, true);
            SceneState.undoHistory ??= new ProfileRegistry();
            System.Console.SetIn(new StringReader("y\n"));
            AutoSave.Start();
            // The recovered project opens, then the backups are cleared.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => Directory.GetFiles(dir).Length == 0, 20000));
            MeshModel mesh = Assert.Single(Assert.Single(SceneState.stlObjects).GetMeshes());
            Vector3 min = mesh.TransformPoint(mesh.GetBounds().GetMin()), max = mesh.TransformPoint(mesh.GetBounds().GetMax());
            Assert.Equal(new[] { 7f, 8f, 9f }, new[] { max.X - min.X, max.Y - min.Y, max.Z - min.Z });
        }
        finally
        {
            (settings.AutoSave, settings.AutoSaveFolder, AppStartup.consoleMode) = (autoSave, folder, console);
            ThemeConfig.SetMissingText(extension);
            System.Console.SetIn(input);
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void StartUpArgumentsKeepTheModelFilesThatExistForTheWindowToOpen()
    {
        string path = WriteBinaryCube();
        var pending = FileWorkflow.PendingFiles.ToList();
        try
        {
            FileWorkflow.PendingFiles.Clear();
            ConfigLoader.ProcessStartupArgs(new[] { path, path + ".missing" });
            Assert.Equal(new[] { path }, FileWorkflow.PendingFiles);
        }
        finally { FileWorkflow.PendingFiles.Clear(); FileWorkflow.PendingFiles.AddRange(pending); File.Delete(path); }
    }


    [Fact]
    public void ExocadPrintRequestOpensEachListedStlTurnedByItsMatrix()
    {
        string a = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 }), b = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 });
        try
        {
            // The second model is turned a quarter about Z.
            Assert.Equal(new[] { "4 5 6", "5 4 6" }, OpenedPrintRequestSizes(a, b));
        }
        finally { File.Delete(a); File.Delete(b); }
    }

    [Fact]
    public void ExocadPrintRequestWithAMissingFirstStlTurnsTheNextByItsOwnMatrix()
    {
        string b = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 });
        try
        {
            // The first entry names no file (reported and skipped); the second is turned a quarter about Z.
            Assert.Equal(new[] { "5 4 6" }, OpenedPrintRequestSizes(b + ".missing", b));
        }
        finally { File.Delete(b); }
    }

    [Fact]
    public void ExocadPrintRequestOpensListedAsciiStls()
    {
        string a = WriteAsciiCube(), b = WriteAsciiCube();
        try
        {
            // Each facet of an ASCII STL has a "facet normal" and an "endfacet" line; the second model is turned a quarter about Z.
            Assert.Equal(new[] { "10 20 30", "20 10 30" }, OpenedPrintRequestSizes(a, b));
        }
        finally { File.Delete(a); File.Delete(b); }
    }

    /// <summary>Opens a print request that lists <paramref name="first"/> as it is and
    /// <paramref name="second"/> turned a quarter about Z, and gives the sizes of the parts it adds.</summary>
    private static List<string> OpenedPrintRequestSizes(string first, string second)
    {
        string request = Temp(".printrequest");
        string Matrix(params int[] m) => "<TransformationMatrix>" + string.Concat(m.Select((v, i) => $"<_{i / 4}{i % 4}>{v}</_{i / 4}{i % 4}>")) + "</TransformationMatrix>";
        File.WriteAllText(request, $"<PrintRequest><Files><File><Path>{first}</Path>{Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1)}</File>"
            + $"<File><Path>{second}</Path>{Matrix(0, -1, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1)}</File></Files></PrintRequest>");
        var (scene, console) = (SceneState.stlObjects.ToList(), AppStartup.consoleMode);
        SceneState.undoHistory ??= new ProfileRegistry();
        try
        {
            AppStartup.consoleMode = true;
            ConfigLoader.Load(request, false, true, true, false, null);
            return SceneState.stlObjects.Except(scene).Select(part =>
            {
                MeshModel mesh = Assert.Single(part.GetMeshes());
                Vector3 p = mesh.TransformPoint(mesh.GetBounds().GetMin()), q = mesh.TransformPoint(mesh.GetBounds().GetMax());
                return string.Join(" ", new[] { q.X - p.X, q.Y - p.Y, q.Z - p.Z }.Select(v => System.Math.Round(System.Math.Abs(v), 3)));
            }).ToList();
        }
        finally
        {
            AppStartup.consoleMode = console;
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            SceneState.GetSettings().RecentFiles?.Remove(request);
            File.Delete(request);
        }
    }

    [Fact]
    public void JobFolderStartUpArgumentsSetUpTheMachineAndOpenTheFoldersModel()
    {
        string R(int key) => ResourceStrings.GetString(key);
        // The job folder's paths are built with the program's separator, a hidden string: under its stand-in they are plain names.
        string dir = Path.Combine(Path.GetTempPath(), "work_" + Path.GetRandomFileName().Replace(".", "")), sep = FileUtils.GetDirectorySeparator(), info = dir + sep + "m" + sep + "n" + sep + "i";
        // The project config names one model by an entry of seven parts; its last three give the info file below the folder.
        File.WriteAllText(dir + sep + R(1582408251), "{\"models\": [\"" + string.Join(sep, "a", "prof", "c", "d", "m", "n", "i" + R(1582490053)) + "\"],"
            + " \"printParameters\": {\"sizeX_mm\": 100, \"sizeY_mm\": 80, \"sizeZ_mm\": 50, \"resolutionX_um\": 50, \"resolutionY_um\": 40, \"resolutionZ_um\": 50}}");
        File.WriteAllText(info + R(1582490053), "{\"name\": \"part\"}");
        using (var w = new BinaryWriter(File.Create(info + R(1582410889))))
        {
            w.Write(new byte[24]);
            w.Write(8);
            w.Write(12);
            foreach (float[] c in CubeCorners) foreach (float v in c) w.Write((double)v);
            foreach (int[] f in BinaryStlBox.Faces) foreach (int i in f) w.Write(i);
        }
        var (machine, save, saveAs, console) = (AppSettings.GetSelectedMachine(), CommandRegistry.FileCommand8, CommandRegistry.FileCommand9, AppStartup.consoleMode);
        int before = AppSettings.LoadedModels.Count;
        try
        {
            AppSettings.SetSelectedMachine(new FCore.pelleria.Machine());
            // The save commands the start-up registers (CommandRegistry.RegisterCommands) before it reads the arguments.
            (CommandRegistry.FileCommand8, CommandRegistry.FileCommand9, AppStartup.consoleMode) = (new SaveCommand2(), new SaveAsTool(), true);
            ConfigLoader.ProcessStartupArgs(new[] { R(1582408583), dir, R(1582408627), dir + "out" });
            Assert.Equal(dir, ActiveWork.GetBasePath());
            Assert.False(CommandRegistry.FileCommand8.IsEnabled() || CommandRegistry.FileCommand9.IsEnabled());
            FileWorkflow.OpenStartupFiles();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => AppSettings.LoadedModels.Count > before, 20000));
            var m = AppSettings.GetSelectedMachine();
            Assert.Equal(new[] { 100f, 80f, 50f, 2000f, 2000f }, new[] { m.SizeX, m.SizeY, m.SizeZ, m.PixelsX, m.PixelsY });
            var part = AppSettings.LoadedModels.Last();
            Assert.Equal(new[] { "part", "prof" }, new[] { part.Name, ActiveWork.GetProfileName() });
            Assert.Equal(12, Assert.Single(part.GetMeshList()).GetTriangles().Length);
        }
        finally
        {
            System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 2000);
            AppSettings.SetActiveView(null);
            AppSettings.LoadedModels.RemoveRange(before, AppSettings.LoadedModels.Count - before);
            (CommandRegistry.FileCommand8, CommandRegistry.FileCommand9, AppStartup.consoleMode) = (save, saveAs, console);
            AppSettings.SetSelectedMachine(machine);
            ActiveWork.SetBasePath(null);
            ActiveWork.SetResourceFolder(null);
            ActiveWork.SetIsInitialized(false);
            ActiveWork.SetProfileName(null);
            foreach (string entry in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(dir) + "*"))
                if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
        }
    }

    [Fact]
    public void BinaryStlWhoseHeaderSaysSolidIsStillReadAsBinary()
    {
        string path = WriteBinaryCube();
        byte[] bytes = File.ReadAllBytes(path);
        Encoding.ASCII.GetBytes("solid cube exported by a CAD program\n").CopyTo(bytes, 0);
        File.WriteAllBytes(path, bytes);
        using (var stream = File.OpenRead(path))
            Assert.False(new ModelStlImporter(null, null, path).IsAsciiStream(stream));
        AssertImportsCube(new StlImporter(null, null, path), path);
    }

    [Fact]
    public void CornersWithinTheVertexToleranceAreWeldedAndOthersKeptApart()
    {
        float tolerance = SceneState.GetSettings().VertexIndexingTolerance;
        try
        {
            foreach (var (setting, vertices) in new[] { (0.01f, 8), (0f, 9) })
            {
                string path = WriteBinaryCube();
                byte[] bytes = File.ReadAllBytes(path);
                System.BitConverter.GetBytes(1.001f).CopyTo(bytes, 84 + 12);
                File.WriteAllBytes(path, bytes);
                SceneState.GetSettings().VertexIndexingTolerance = setting;
                var importer = new StlImporter(null, null, path);
                importer.Start2(true);
                importer.SkipPlacement = true;
                importer.ProcessImports();
                File.Delete(path);
                Assert.Equal(vertices, Assert.Single(Assert.Single(importer.Objects).GetMeshes()).GetVertices().Length);
            }
        }
        finally { SceneState.GetSettings().VertexIndexingTolerance = tolerance; }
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
            Mesh mesh = Assert.Single(Assert.Single(importer.importedObjects).GetMeshList());
            Assert.Equal(12, mesh.GetTriangles().Length);
            AssertCubeBounds(mesh.GetBounds().Min, mesh.GetBounds().Max);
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
