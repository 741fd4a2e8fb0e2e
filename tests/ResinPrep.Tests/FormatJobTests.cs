using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.code;
using FCore.objects;
using FCore.pelleria;
using BitMiracle.LibTiff.Classic;
using Xunit;

/// <summary>Each print-job format written from a sliced 20 mm cube (1 mm layers) on a 100 x 80 px, 50 x 40 mm plate.</summary>
[Collection(nameof(PrinterJobTests))]
public class FormatJobTests : IDisposable
{
    private readonly Machine machine = SceneState.GetMachine();
    private readonly PrintProfile profile = SceneState.GetPrintProfile();
    private readonly PrintProfile selectedProfile = AppSettings.GetPrintProfile();
    private readonly string name = "job-" + Guid.NewGuid().ToString("N");

    /// <summary>Puts the scene's machine and profile back and deletes every file and folder the test's jobs wrote.</summary>
    public void Dispose()
    {
        SceneState.SetMachine(machine);
        SceneState.SetPrintProfile(profile);
        AppSettings.SetSelectedMachine(null);
        AppSettings.SetPrintProfile(selectedProfile);
        foreach (string entry in Directory.GetFileSystemEntries(Path.GetTempPath(), name + "*"))
        {
            if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
        }
    }

    private PrintJob Write(SliceFormat format, Action<Machine> setUp = null)
    {
        List<BuildLayer> layers = SliceJobTests.SliceCube(20f, 1000);
        PrintProfile profile = SceneState.GetPrintProfile();
        profile.ExposureTime = 2500;
        profile.ExposureTimeBottom = 30000;
        profile.ExposureNrOfBottomLayers = 3;
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = format, PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f,
            SliceFileName = EncodedStringTable.LookupString(-2032468424) };
        setUp?.Invoke(machine);
        SceneState.SetMachine(machine);
        // The writers of the other code layer (SVG, the SLC reader) take the machine and profile from AppSettings.
        AppSettings.SetSelectedMachine(machine);
        AppSettings.SetPrintProfile(profile);
        // The last value is the model volume (mm3), as the slice session passes it.
        PrintJob job = PrintJob.CreateForFormat(Path.Combine(Path.GetTempPath(), name + format), machine, profile, null, layers.Count, 8000f);
        // As the slice session fills the job (FillStoreWithProfileSpecifics): exposures on the layers, then on the job's slices.
        float Ms(int i) => SceneState.GetSlicer().GetExposureTime(i, profile, machine);
        for (int i = 0; i < layers.Count; i++) layers[i].ExposureTimeMs = Ms(i);
        job.ApplySlices(layers);
        for (int i = 0; i < layers.Count; i++) job.Slices[i].ExposureTimeMs = Ms(i);
        job.LayerCount = job.Slices.Count;
        job.ProcessSlices(new List<TimedOperation>(), new List<ReportCollector> { new LayerReport() }, false, () => false);
        job.Export(() => false);
        return job;
    }

    private static T Read<T>(T job) where T : PrintJob
    {
        job.LoadSlices(() => false);
        return job;
    }

    private static int Lit(PrintJob job, int layer) => Lit(job, (LayerWriter)job.Slices[layer]);

    private static int Lit(PrintJob job, LayerWriter layer) => layer.RenderBytes((SliceBase)job, null).Count(p => p != 0);

    /// <summary>Layer i of a folder job read back from the file the job wrote for it.</summary>
    private static T ReadLayer<T>(PrintJob job, string folder, int i, T layer) where T : LayerWriter
    {
        using (Stream file = File.OpenRead(folder + FileSystemHelper.GetSeparator() + job.Slices[i].Filename)) layer.ReadFrom(file, (SliceBase)job);
        return layer;
    }

    /// <summary>The one file the job wrote whose name ends in suffix (the vector and G-code jobs name it themselves).</summary>
    private static string Written(PrintJob job, string suffix) => Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(job.Path) + "*" + suffix).Single();

    private static byte[] Bytes(PrintJob job, string folder, int i) => File.ReadAllBytes(folder + FileSystemHelper.GetSeparator() + job.Slices[i].Filename);

    [Fact]
    public void CtbJobsCarryMagicVersionLayersExposureAndResolution()
    {
        foreach (var (format, magic, version) in new[] { (SliceFormat.CTB, 0x12FD0086, 2), (SliceFormat.CTBSdk, 0x12FD0106, 4) })
        {
            PrintJob job = Write(format);
            byte[] file = File.ReadAllBytes(job.Path);
            Assert.Equal(new[] { magic, version }, new[] { BitConverter.ToInt32(file, 0), BitConverter.ToInt32(file, 4) });
            Assert.Equal(new[] { 1f, 2.5f, 30f }, new[] { BitConverter.ToSingle(file, 32), BitConverter.ToSingle(file, 36), BitConverter.ToSingle(file, 40) });
            Assert.Equal(new[] { 3, 100, 80 }, new[] { BitConverter.ToInt32(file, 48), BitConverter.ToInt32(file, 52), BitConverter.ToInt32(file, 56) });
            Assert.Equal(20, BitConverter.ToInt32(file, 68));

            var read = Read(version == 4 ? new CtbSdkFormat(job.Path) : new CtbFormat(job.Path));
            Assert.Equal(20, read.Slices.Count);
            Assert.Equal(version == 4 ? 19u : 0u, read.LastLayerIndex);
            Assert.Equal(1600, Lit(read, 10));
        }
    }

    [Fact]
    public void CtbV4JobCarriesBigEndianMagicModelAndLittleEndianResolutionAndLayers()
    {
        PrintJob job = Write(SliceFormat.CXDLP_V4);
        byte[] file = File.ReadAllBytes(job.Path);
        byte[] magic = CxdlpFormat.FixedText(EncodedStringTable.LookupString(-2032628392), 9);
        Assert.Equal(new byte[] { 0, 0, 0, 9 }, file.Take(4).ToArray());
        Assert.Equal(magic, file.Skip(4).Take(9).ToArray());
        Assert.Equal(new byte[] { 0, 4 }, file.Skip(13).Take(2).ToArray());
        int model = file[18];
        Assert.Equal(0, file[19 + model - 1]);
        Assert.Equal(new byte[] { 100, 0, 80, 0 }, file.Skip(19 + model).Take(4).ToArray());
        Assert.Equal(1f, BitConverter.ToSingle(file, 19 + model + 20));

        var read = Read(new CtbFile(job.Path));
        Assert.Equal(20u, read.LayerCount2);
        Assert.Equal(3u, read.BottomLayerCount);
        Assert.Equal(20, read.Slices.Count);
        int table = (int)read.LayerDefinitionAddress;
        Assert.Equal(new[] { 30f, 2.5f }, new[] { BitConverter.ToSingle(file, table + 2 * 40 + 4), BitConverter.ToSingle(file, table + 3 * 40 + 4) });
        Assert.Equal(1600, Lit(read, 10));
    }

    [Fact]
    public void PhotonJobsCarryMagicVersionLayersExposureAndResolution()
    {
        foreach (var (format, version) in new[] { (SliceFormat.Photon, 1), (SliceFormat.Cbddlp_V2, 2) })
        {
            PrintJob job = Write(format);
            byte[] file = File.ReadAllBytes(job.Path);
            Assert.Equal(new[] { 0x12FD0019, version }, new[] { BitConverter.ToInt32(file, 0), BitConverter.ToInt32(file, 4) });
            Assert.Equal(new[] { 1f, 2.5f, 30f }, new[] { BitConverter.ToSingle(file, 32), BitConverter.ToSingle(file, 36), BitConverter.ToSingle(file, 40) });
            Assert.Equal(new[] { 3, 100, 80 }, new[] { BitConverter.ToInt32(file, 48), BitConverter.ToInt32(file, 52), BitConverter.ToInt32(file, 56) });
            Assert.Equal(20, BitConverter.ToInt32(file, 68));

            var read = Read(new LayerInfo2(job.Path));
            Assert.Equal(20, read.Slices.Count);
            Assert.Equal(1600, Lit(read, 10));
        }
    }

    [Fact]
    public void PwsJobCarriesVersionPixelSizeLayersExposureAndResolution()
    {
        PrintJob job = Write(SliceFormat.PWS);
        byte[] file = File.ReadAllBytes(job.Path);
        Assert.Equal(1u, BitConverter.ToUInt32(file, 12));
        Assert.Equal(new[] { 500f, 1f, 2.5f }, new[] { BitConverter.ToSingle(file, 64), BitConverter.ToSingle(file, 68), BitConverter.ToSingle(file, 72) });
        Assert.Equal(new[] { 30f, 3f }, new[] { BitConverter.ToSingle(file, 80), BitConverter.ToSingle(file, 84) });
        Assert.Equal(new[] { 100, 80 }, new[] { BitConverter.ToInt32(file, 108), BitConverter.ToInt32(file, 112) });

        var read = Read(new ResinFile(job.Path));
        Assert.Equal(20u, read.LayersCount);
        Assert.Equal(20, read.Slices.Count);
        Assert.Equal(1600, Lit(read, 10));
    }

    [Fact]
    public void PhzJobCarriesTheCtbHeaderUnscrambled()
    {
        PrintJob job = Write(SliceFormat.PHZ_SonicMini);
        byte[] file = File.ReadAllBytes(job.Path);
        Assert.Equal(0x12FD0086, BitConverter.ToInt32(file, 0));
        Assert.Equal(new[] { 1f, 2.5f, 30f }, new[] { BitConverter.ToSingle(file, 32), BitConverter.ToSingle(file, 36), BitConverter.ToSingle(file, 40) });
        Assert.Equal(new[] { 3, 100, 80 }, new[] { BitConverter.ToInt32(file, 48), BitConverter.ToInt32(file, 52), BitConverter.ToInt32(file, 56) });
        Assert.Equal(20, BitConverter.ToInt32(file, 68));
        Assert.Equal(0, BitConverter.ToInt32(file, 100));

        var read = Read(new PhzFormat(job.Path));
        Assert.Equal(20, read.Slices.Count);
        Assert.Equal(1600, Lit(read, 10));
    }

    [Fact]
    public void OsfJobCarriesBigEndianVersionResolutionLayersAndExposure()
    {
        PrintJob job = Write(SliceFormat.OSF);
        byte[] file = File.ReadAllBytes(job.Path);
        Assert.Equal(new byte[] { 0, 4, 2 }, file.Skip(4).Take(3).ToArray());

        var read = Read(new OsfFormat(job.Path));
        Assert.Equal(new[] { 100, 80, 50000 }, new int[] { read.ResolutionX, read.ResolutionY, read.PixelAccuracy });
        Assert.Equal(new[] { 20, 100000, 2500, 30000, 3 }, new[] { read.TotalLayers, read.LayerThickness, read.ExposureTime, read.ExposureTimeBottom, read.NumberOfBottomLayers });
        Assert.Equal(20, read.Slices.Count);
        Assert.Equal(1600, Lit(read, 10));
    }

    [Fact]
    public void GooJobCarriesLayersResolutionAndLayerHeightAfterThePreviews()
    {
        PrintJob job = Write(SliceFormat.GOO);
        byte[] file = File.ReadAllBytes(job.Path);
        int values = 188 + 6 + 116 * 116 * 2 + 2 + 290 * 290 * 2 + 2;
        Assert.Equal(new byte[] { 0x0D, 0x0A }, file.Skip(values - 2).Take(2).ToArray());
        Assert.Equal(20, BitConverter.ToInt32(file, values));
        Assert.Equal(new byte[] { 100, 0, 80, 0 }, file.Skip(values + 4).Take(4).ToArray());

        var read = Read(new GooFormat(job.Path));
        Assert.Equal(new[] { 20f, 100f, 80f, 50f, 40f, 1f }, new[] { read.LayerTotal, read.ResolutionX, read.ResolutionY, read.SizeX, read.SizeY, read.LayerHeight });
        Assert.Equal(20, read.Slices.Count);
        Assert.Equal(new[] { 30f, 2.5f }, new[] { ((RleLayer)read.Slices[2]).GetExposureTime(), ((RleLayer)read.Slices[3]).GetExposureTime() });
        Assert.Equal(1600, Lit(read, 10));
    }

    [Fact]
    public void PngFolderJobWritesOneGreyOrRgbaImagePerLayer()
    {
        foreach (var (format, colorType) in new[] { (SliceFormat.Png8, 0), (SliceFormat.Png32, 6) })
        {
            PrintJob job = Write(format);
            Assert.Equal(20, job.Slices.Select(l => l.Filename).Distinct().Count());
            Assert.Equal(new byte[] { 0, 0, 0, 100, 0, 0, 0, 80, 8, (byte)colorType }, Bytes(job, job.Path, 10).Skip(16).Take(10).ToArray());
            Assert.Equal(1600, Lit(job, ReadLayer(job, job.Path, 10, new PngCodec(0, 0f, 0f, null))));
        }
    }

    [Fact]
    public void TiffFolderJobWritesOneLzwImagePerLayerInvertedWhenReversed()
    {
        foreach (var (format, bits, reversed) in new[] { (SliceFormat.Tiff8, 8, false), (SliceFormat.Tiff1_Reversed, 1, true) })
        {
            PrintJob job = Write(format);
            Assert.Equal(20, job.Slices.Select(l => l.Filename).Distinct().Count());
            // Read with the mode the program's reader means ("r"; DlpLayer takes it from the string table).
            using var tiff = Tiff.ClientOpen("layer", "r", new MemoryStream(Bytes(job, job.Path, 10)), new TiffStream());
            Assert.Equal(new[] { 100, 80, bits, (int)Compression.LZW }, new[] { TiffTag.IMAGEWIDTH, TiffTag.IMAGELENGTH, TiffTag.BITSPERSAMPLE, TiffTag.COMPRESSION }
                .Select(t => tiff.GetField(t)[0].ToInt()));
            byte[] row = new byte[tiff.ScanlineSize()];
            int lit = 0;
            for (int y = 0; y < 80; y++)
            {
                tiff.ReadScanline(row, y);
                lit += Enumerable.Range(0, 100).Count(x => bits == 8 ? row[x] != 0 : ((row[x / 8] & (128 >> (x % 8))) != 0) != reversed);
            }
            Assert.Equal(1600, lit);
        }
    }

    [Fact]
    public void RavJobWritesEachLayerIntoTheFirstMachineFolder()
    {
        PrintJob job = Write(SliceFormat.PulseSlicer_RAV);
        string first = job.Path + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032443622);
        string second = job.Path + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032439124);
        Assert.Equal(1600, Lit(job, ReadLayer(job, first, 10, new PngLayerImage(0, 0f, 0f, null))));
        Assert.Equal(0, Lit(job, ReadLayer(job, second, 10, new PngLayerImage(0, 0f, 0f, null))));
    }

    [Fact]
    public void CwsJobWritesRgbaLayerImagesAndZipsTheFolder()
    {
        PrintJob job = Write(SliceFormat.CWS);
        Assert.Equal(new byte[] { 0, 0, 0, 100, 0, 0, 0, 80, 8, 6 }, Bytes(job, job.Path, 19).Skip(16).Take(10).ToArray());
        Assert.Equal(1600, Lit(job, ReadLayer(job, job.Path, 19, new BasicLayerFactory(0, 0f, 0f, null))));
        Assert.False(Directory.Exists(job.Path));
        Assert.True(FileSystemHelper.IsValidZip(job.Path + EncodedStringTable.LookupString(-2032509585) + job.ZipExtension));
    }

    [Fact]
    public void SlcJobWritesTheHeaderTableAndOneClosedContourPerLayer()
    {
        PrintJob job = Write(SliceFormat.Slc);
        string file = Written(job, EncodedStringTable.LookupString(-2032505003));
        byte[] bytes = File.ReadAllBytes(file);
        int table = Array.IndexOf(bytes, (byte)0x1A) + 1 + 256;
        Assert.Equal(1, bytes[table]);
        Assert.Equal(new[] { 0f, 1f }, new[] { BitConverter.ToSingle(bytes, table + 1), BitConverter.ToSingle(bytes, table + 5) });

        var importer = new SlcModelImporter(null, null, file, false, 0.1f, false, false, 0, false, false);
        importer.ParseStream(new MemoryStream(bytes));
        var layers = ((CurveGroup)importer.importedObjects.Single().GetMeshes().Single()).GetLayers();
        Assert.Equal(Enumerable.Range(0, 20).Select(i => i + 0.5f), layers.Keys);
        Vector2[] contour = layers[10.5f].Single();
        Assert.Equal(new[] { 0f, 20f, 0f, 20f }, new[] { contour.Min(p => p.X), contour.Max(p => p.X), contour.Min(p => p.Y), contour.Max(p => p.Y) });
    }

    [Fact]
    public void BinaryCliJobWritesTheLayerCountThenLayerAndPolylineCommandsInUnits()
    {
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new PelleRia());
        FExportCliSettings cli = SceneState.GetSettings().ExportCliSettings;
        bool binary = cli.Binary;
        cli.Binary = true;
        try
        {
            byte[] bytes = File.ReadAllBytes(Written(Write(SliceFormat.CLI), EncodedStringTable.LookupString(-2032650155)));
            string text = System.Text.Encoding.ASCII.GetString(bytes), end = EncodedStringTable.LookupString(-2032616131);
            Assert.Contains(EncodedStringTable.LookupString(-2032616147) + "20", text.Substring(0, text.IndexOf(end)));
            var reader = new BinaryReader(new MemoryStream(bytes, text.IndexOf(end) + end.Length, bytes.Length - text.IndexOf(end) - end.Length));
            var heights = new List<float>();
            var polylines = new List<float[]>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                if (reader.ReadUInt16() == 127) { heights.Add(reader.ReadSingle()); continue; }
                reader.ReadInt64();
                polylines.Add(Enumerable.Range(0, reader.ReadInt32() * 2).Select(_ => reader.ReadSingle()).ToArray());
            }
            Assert.Equal(Enumerable.Range(0, 21).Select(i => i * 200f), heights);
            Assert.Equal(20, polylines.Count);
            Assert.Equal(new[] { 0f, 4000f }, new[] { polylines[10].Min(), polylines[10].Max() });
        }
        finally
        {
            cli.Binary = binary;
        }
    }

    [Fact]
    public void SlaGcodeJobWritesTheMachineTemplatesAroundEachLayersVectors()
    {
        PrintJob job = Write(SliceFormat.GCode_SLA, m => { m.GCodeStart = "; start NROFLAYERS"; m.GCodeLayer = "; at CURRENTLAYERNUMBER"; m.GCodeEnd = "; end"; });
        string[] lines = File.ReadAllLines(Written(job, SceneState.GetMachine().GcodeFilename));
        Assert.Equal("; start 20", lines.First());
        Assert.Equal("; end", lines.Last());
        int[] layerAt = Enumerable.Range(0, lines.Length).Where(i => lines[i].StartsWith("; at ")).ToArray();
        Assert.Equal(Enumerable.Range(0, 20).Select(i => "; at " + i), layerAt.Select(i => lines[i]));
        int[] vectors = layerAt.Zip(layerAt.Skip(1).Concat(new[] { lines.Length - 1 }), (a, b) => b - a - 1).ToArray();
        Assert.All(vectors, n => Assert.Equal(vectors[0], n));
        Assert.True(vectors[0] > 4);
    }

    [Fact]
    public void SlaGcodeJobWritesAProfilesCustomSettingWithFourDecimals()
    {
        // The machine's start template names the profile's custom setting KEY (1.5) as p_KEY.
        PrintJob job = Write(SliceFormat.GCode_SLA, m => { m.GCodeStart = "; start p_KEY"; m.GCodeLayer = "; at CURRENTLAYERNUMBER"; m.GCodeEnd = "; end";
            (SceneState.GetPrintProfile().CustomSetting1Key, SceneState.GetPrintProfile().CustomSetting1) = ("KEY", 1.5f); });
        try
        {
            Assert.Equal("; start " + 1.5f.ToString("0.0000"), File.ReadAllLines(Written(job, SceneState.GetMachine().GcodeFilename)).First());
        }
        finally { SceneState.GetPrintProfile().CustomSetting1Key = null; }
    }

    [Fact]
    public void SlaGcodeJobWritesTheMachineSizeAndLeavesOtherLettersAlone()
    {
        PrintJob job = Write(SliceFormat.GCode_SLA, m => { m.GCodeStart = "; width $MachineSizeX"; m.GCodeLayer = "; at CURRENTLAYERNUMBER"; m.GCodeEnd = "; end"; });
        Assert.Equal("; width " + SceneState.GetMachine().SizeX.ToString("0.00"), File.ReadAllLines(Written(job, SceneState.GetMachine().GcodeFilename)).First());
    }

    [Fact]
    public void SvgJobWritesOneClosedPathPerLayerFile()
    {
        PrintJob job = Write(SliceFormat.Svg);
        string[] files = Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(job.Path) + "*.svg");
        Assert.Equal(20, files.Length);
        string svg = File.ReadAllText(files[0]);
        Assert.Contains("<svg", svg);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(svg, " M"));
        Assert.Equal(7, System.Text.RegularExpressions.Regex.Matches(svg, " L").Count);
    }

    [Fact]
    public void PwszJobWritesItsThreePreviewsAsJpeg()
    {
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        PrintJob job = Write(SliceFormat.PWSZ);
        using var zip = System.IO.Compression.ZipFile.OpenRead(job.Path);
        string[] previews = Enumerable.Range(0, 3).Select(i => EncodedStringTable.LookupString(-2032627552) + i + EncodedStringTable.LookupString(-2032513189)).ToArray();
        Assert.All(previews, name =>
        {
            var head = new byte[3];
            using (Stream entry = zip.GetEntry(name).Open()) entry.Read(head, 0, 3);
            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, head);
        });
    }

    [Fact]
    public void PwszJobZipsTheManifestsAndOneImageEntryPerLayer()
    {
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        PrintJob job = Write(SliceFormat.PWSZ);
        using var zip = System.IO.Compression.ZipFile.OpenRead(job.Path);
        string Json(int key) => new StreamReader(zip.GetEntry(EncodedStringTable.LookupString(key)).Open()).ReadToEnd();
        Assert.Contains("\"res_x\": 100,", Json(-2032627680));
        Assert.Contains("\"res_y\": 80,", Json(-2032627680));
        Assert.Contains("\"xy_pixel\": 500,", Json(-2032627680));
        string layers = Json(-2032627710);
        Assert.Contains("\"count\": 20,", layers);
        Assert.Equal(20, System.Text.RegularExpressions.Regex.Matches(layers, "\"layer_thickness\": 1,").Count);
        string timing = Json(-2032627609);
        Assert.Contains("\"layer_height\": 1,", timing);
        Assert.Contains("\"exposure_time\": 2.5,", timing);
        Assert.Contains("\"bottom_exposure_time\": 30,", timing);
        Assert.Contains("\"bottom_layers\": 3,", timing);
        Assert.Equal(20, zip.Entries.Count(e => e.FullName.StartsWith(EncodedStringTable.LookupString(-2032627207))));

        var layer = new MeshBlock(job.Slices[10].Filename, 10, 2.5f, 10f, 1f, 0f, 0f);
        using (Stream entry = zip.GetEntry(job.Slices[10].Filename).Open()) layer.ReadFrom(entry, (SliceBase)job);
        Assert.Equal(1600, Lit(job, layer));
    }

    [Fact]
    public void VectorPwszLayerReadBackKeepsItsOutlinesAndWritesTheSameEntryAgain()
    {
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        PrintJob job = Write(SliceFormat.PWSZ_Vector);
        string name = EncodedStringTable.LookupString(-2032627207) + 10 + EncodedStringTable.LookupString(-2032627247);
        var entry = new MemoryStream();
        using (var zip = System.IO.Compression.ZipFile.OpenRead(job.Path)) zip.GetEntry(name).Open().CopyTo(entry);
        // Read as the job's reader reads a layer entry of that name, then written again as the job writes it.
        var layer = new MeshBlock(name, 10, 2.5f, 10f, 1f, 0f, 0f);
        layer.ReadFrom(new MemoryStream(entry.ToArray()), (SliceBase)job);
        // The cube's section: one outline of 8 corners (each side two triangles).
        Chunk outline = Assert.Single(layer.GetChunkList());
        Assert.Equal(new[] { 8, 0, 0, 20, 20 }, new[] { outline.PointList.Count, outline.Min.X, outline.Min.Y, outline.Max.X, outline.Max.Y }.Select(System.Convert.ToInt32));
        var again = new MemoryStream();
        layer.WriteTo(again, (SliceBase)job);
        Assert.Equal(entry.ToArray(), again.ToArray());
    }

    [Fact]
    public void DiagnosingAReadBackJobFindsAnUnsupportedIslandAndTheLargeAreas()
    {
        var job = Read(new CtbFormat(Write(SliceFormat.CTB).Path));
        var layer = (LayerWriter)job.Slices[10];
        byte[] pixels = layer.RenderBytes(job, null);
        foreach (int p in new[] { 505, 506, 605, 606 }) pixels[p] = 254;
        layer.EncodeBytes(pixels, job);

        object result = null;
        new SliceLabeler((message, current, total, detail) => { }, (failed, data, message) => result = data, job).Start2(true);
        Assert.Same(job, result);
        BoundedPolyline island = Assert.Single(job.Profile.GetFirstRegions());
        Assert.Equal(new[] { 10, 5, 6, 5, 6 }, new[] { island.GetIndex(), island.MinX, island.MaxX, island.MinY, island.MaxY });
        Assert.Equal(Enumerable.Range(1, 19), job.Profile.GetSecondRegions().Select(r => r.GetIndex()).OrderBy(i => i));
    }

    [Fact]
    public void LayerRunLengthCodecsGiveBackTheImageTheyEncode()
    {
        // Full rows (runs longer than any run field), single pixels, runs across row ends and a lone last pixel.
        byte[] image = Enumerable.Range(0, 100 * 80).Select(i => (byte)(i < 1000 || (i > 3000 && i < 7900 && i % 2 == 0) || (i % 100 > 90 && i < 6000) || i == 7999 ? 255 : 0)).ToArray();
        List<BuildLayer> layers = SliceJobTests.SliceCube(20f, 10000);
        foreach (SliceFormat format in new[] { SliceFormat.CTB, SliceFormat.CXDLP, SliceFormat.CXDLP_V4, SliceFormat.Photon, SliceFormat.Cbddlp_V2, SliceFormat.PhotonS,
            SliceFormat.PWS, SliceFormat.PHZ_SonicMini, SliceFormat.OSF, SliceFormat.GOO, SliceFormat.PWSZ, SliceFormat.Png })
        {
            var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = format, PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f };
            SceneState.SetMachine(machine);
            var job = (SliceBase)PrintJob.CreateForFormat(Path.Combine(Path.GetTempPath(), name + format), machine, SceneState.GetPrintProfile(), null, 2, 0f);
            job.ApplySlices(layers);
            var layer = (LayerWriter)job.Slices[1];
            layer.EncodeBytes((byte[])image.Clone(), job);
            // CTB and PHZ keep 7 bits of each pixel.
            Assert.True(image.Select(p => p >> 1).SequenceEqual(layer.RenderBytes(job, null).Select(p => p >> 1)), format.ToString());
        }
    }

    [Fact]
    public void HeaderFieldWritersLayBigAndLittleEndianBytesAndRefuseAShortRead()
    {
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        BinaryHelper.WriteUInt32(writer, 0x01020304);
        BinaryHelper.WriteLayerNumber(writer, 0x0506);
        BinaryHelper.WriteUInt32LE(writer, 0x01020304);
        writer.WriteUInt32BigEndian(0x0708090A);
        writer.WriteSingleBigEndian(1f);
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 4, 3, 2, 1, 7, 8, 9, 10, 0x3F, 0x80, 0, 0 }, stream.ToArray());

        var reader = new BinaryReader(new MemoryStream(stream.ToArray()));
        Assert.Equal(new[] { 0x01020304u, 0x0506u, 0x01020304u, 0x0708090Au }, new[] { BinaryHelper.ReadUInt32(reader), (uint)BinaryHelper.ReadLayerNumber(reader), BinaryHelper.ReadUInt32LE(reader), reader.ReadUInt32BigEndian() });
        Assert.Equal(1f, reader.ReadSingleBigEndian());
        Assert.Throws<EndOfStreamException>(() => BinaryHelper.ReadUInt16(reader));
        Assert.Throws<OverflowException>(() => BinaryHelper.WriteLayerNumber(writer, 70000));
    }
}
