using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>
/// Job formats that share a writer with another format and differ from it only in a branch: the Anycubic PW family, CXDLP
/// version 3, Photon version 2 / cbddlp, PRZ, the vector PWSZ and the Welbetia 3MF, each written from a sliced box by the
/// program's dispatch (PrintJob.CreateForFormat of the slice session, DataOptions.CreateForFormat of the scene layer's SliceJob2);
/// and the batch processor's two commands.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class FormatFamilyJobTests : IDisposable
{
    private readonly Machine machine = SceneState.GetMachine();
    private readonly PrintProfile profile = SceneState.GetPrintProfile();

    public void Dispose()
    {
        SceneState.SetMachine(machine);
        SceneState.SetPrintProfile(profile);
    }

    /// <summary>
    /// A 2 mm cube in 20 layers of 0.1 mm written by the slice session's writer of format on a 120 x 80 px, 24 x 16 mm machine,
    /// filled as SliceJobTests.WriteJob fills it.
    /// </summary>
    private static PrintJob Write(SliceFormat format, AntiAliasing antiAliasing = AntiAliasing.off)
    {
        List<BuildLayer> layers = SliceJobTests.SliceCube(2f, 100);
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = format, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f };
        var profile = new PrintProfile { LayerThickness = 100, AntiAliasing = antiAliasing };
        SceneState.SetMachine(machine);
        SceneState.SetPrintProfile(profile);
        PrintJob job = PrintJob.CreateForFormat(Path.Combine(Path.GetTempPath(), "family-" + Guid.NewGuid().ToString("N")), machine, profile, null, layers.Count, 0f);
        job.ApplySlices(layers);
        job.LayerCount = job.Slices.Count;
        job.ProcessSlices(new List<TimedOperation>(), new List<ReportCollector> { new LayerReport() }, false, () => false);
        job.Export(() => false);
        return job;
    }

    private static int Lit(PrintJob job, int layer) => ((LayerWriter)job.Slices[layer]).RenderBytes((SliceBase)job, null).Count(p => p != 0);

    private static T Read<T>(T job) where T : PrintJob
    {
        job.LoadSlices(() => false);
        File.Delete(job.Path);
        return job;
    }

    [Fact]
    public void PwFamilyJobsOfTheSliceSessionCarryTheirExtensionVersionResolutionAndLayers()
    {
        // The family's branch, PW0_Anycubic's and PWS_Anycubic's (ResinFile): one header layout, the extension per format.
        foreach (var (format, extension) in new[] { (SliceFormat.PWMX, -2032528159), (SliceFormat.PW0_Anycubic, -2032529032), (SliceFormat.PWS_Anycubic, -2032527691) })
        {
            PrintJob job = Write(format);
            Assert.EndsWith(EncodedStringTable.LookupString(extension), job.Path);
            byte[] file = File.ReadAllBytes(job.Path);
            Assert.Equal(1u, BitConverter.ToUInt32(file, 12));
            Assert.Equal(new[] { 200f, 0.1f }, new[] { BitConverter.ToSingle(file, 64), BitConverter.ToSingle(file, 68) });
            Assert.Equal(new[] { 120, 80 }, new[] { BitConverter.ToInt32(file, 108), BitConverter.ToInt32(file, 112) });

            var read = Read(new ResinFile(job.Path));
            Assert.Equal(20u, read.LayersCount);
            Assert.Equal(20, read.Slices.Count);
            Assert.Equal(100, Lit(read, 10));
        }
    }

    [Fact]
    public void PwFamilyJobsOfTheSceneLayersSliceOpenByTheirExtensionWithTheirLayers()
    {
        foreach (SliceFormat format in new[] { SliceFormat.PWMB, SliceFormat.PX6S })
        {
            var read = Assert.IsType<SlicerFileHeader>(FormatAudit2JobTests.SliceAndOpen(format));
            Assert.Equal(new[] { 100, 80, 20 }, new[] { read.ResX, read.ResY, read.SliceCount });
            Assert.Equal(1u, read.Version);
            Assert.Equal(0.1f, read.ZThickness, 5);
            Assert.Equal(320, ((RasterLayer)read.Layers[10]).ProcessBytes(read, null).Count(p => p != 0));
        }
    }

    [Fact]
    public void CxdlpV3JobCarriesVersionThreeAndReadsBackItsLayers()
    {
        PrintJob job = Write(SliceFormat.CXDLP_V3);
        byte[] file = File.ReadAllBytes(job.Path);
        Assert.Equal(new byte[] { 0, 3 }, file.Skip(13).Take(2).ToArray());

        var read = Read(new CxdlpFormat(job.Path));
        Assert.Equal(3, read.Version);
        Assert.Equal(new[] { 120, 80 }, new int[] { read.ResolutionX, read.ResolutionY });
        Assert.Equal(20, read.Slices.Count);
        Assert.Equal(100, Lit(read, 10));
    }

    [Fact]
    public void PhotonV2JobWritesOneLayerTablePerAntiAliasingLevelAndCbddlpStaysVersionOne()
    {
        foreach (var (format, version, levels, extension) in new[] { (SliceFormat.Photon_V2, 2, 4, -2032527761), (SliceFormat.Cbddlp, 1, 1, -2032528172) })
        {
            PrintJob job = Write(format, AntiAliasing.four);
            Assert.EndsWith(EncodedStringTable.LookupString(extension), job.Path);
            byte[] file = File.ReadAllBytes(job.Path);
            Assert.Equal(new[] { 0x12FD0019, version }, new[] { BitConverter.ToInt32(file, 0), BitConverter.ToInt32(file, 4) });
            Assert.Equal(new[] { 120, 80, 20 }, new[] { BitConverter.ToInt32(file, 52), BitConverter.ToInt32(file, 56), BitConverter.ToInt32(file, 68) });
            Assert.Equal(0.1f, BitConverter.ToSingle(file, 32));
            Assert.Equal(levels, BitConverter.ToInt32(file, 92));

            var read = Read(new LayerInfo2(job.Path));
            Assert.Equal(version, read.Version);
            Assert.Equal(20, read.Slices.Count);
            Assert.Equal(100, Lit(read, 10));
        }
    }

    [Fact]
    public void HiddenExtensionJobsOfTheSceneLayersSliceReadBackThroughTheirOwnReaders()
    {
        // The open (DataOptions.CreateFromFile) names these extensions from the hidden string table, whose stand-in texts have no
        // dot, so it can't match the written ".<key>" names: each file is read by the class that branch creates.
        T Open<T>(SliceFormat format, System.Func<string, T> reader) where T : ElementContext
        {
            DataOptions written = FormatAudit2JobTests.Slice(format);
            T read = reader(written.Path);
            read.ImportFiles(() => false);
            File.Delete(written.Path);
            Assert.Equal(20, read.Layers.Count);
            Assert.Equal(320, ((RasterLayer)read.Layers[10]).ProcessBytes(read, null).Count(p => p != 0));
            return read;
        }
        Assert.Equal(3, Open(SliceFormat.CXDLP_V3, p => new ResinPrintFile(p)).Version);
        Assert.Equal(2, Open(SliceFormat.Photon_V2, p => new ResinPrintFile2(p)).Version);
        Assert.Equal(1u, Open(SliceFormat.PW0_Anycubic, p => new SlicerFileHeader(p)).Version);
    }

    [Fact]
    public void PrzJobOfTheSceneLayersSliceOpensByItsExtensionWithItsLayersAndTrailer()
    {
        // CalibrationRecord writes its 11-byte trailer at the save's end and reads it at the open's end.
        DataOptions written = FormatAudit2JobTests.Slice(SliceFormat.PRZ);
        Assert.EndsWith(".prz", written.Path);
        string error = null;
        DataOptions read = null;
        new BackgroundLoadJob((failed, result, message) => { error ??= message; read ??= (DataOptions)result; }, (m, c, t, d) => { }, written.Path, false).Run(true);
        File.Delete(written.Path);
        Assert.Null(error);
        Assert.IsType<CalibrationRecord>(read);
        Assert.Equal(20, read.Layers.Count);
        Assert.Equal(320, ((RasterLayer)read.Layers[10]).ProcessBytes((ElementContext)read, null).Count(p => p != 0));
    }

    [Fact]
    public void PrzJobOfTheSliceSessionReadsBackLikeAGooJob()
    {
        PrintJob job = Write(SliceFormat.PRZ);
        Assert.EndsWith(EncodedStringTable.LookupString(-2032528830), job.Path);
        var read = Read(new GooFormat(job.Path));
        Assert.Equal(new[] { 20f, 120f, 80f, 0.1f }, new[] { read.LayerTotal, read.ResolutionX, read.ResolutionY, read.LayerHeight });
        Assert.Equal(100, Lit(read, 10));
    }

    [Fact]
    public void VectorPwszJobWritesEachLayerAsTheBoxsOutlineUnderACompactEntryName()
    {
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        PrintJob job = Write(SliceFormat.PWSZ_Vector);
        using (var zip = System.IO.Compression.ZipFile.OpenRead(job.Path))
        {
            string prefix = EncodedStringTable.LookupString(-2032627207), name = prefix + 10 + EncodedStringTable.LookupString(-2032627247);
            Assert.Equal(20, zip.Entries.Count(e => e.FullName.StartsWith(prefix)));
            // Read as the job's reader reads an entry of that name (MeshBlock: outlines, 17 bytes a segment).
            var layer = new MeshBlock(name, 10, 0f, 1f, 0.1f, 0f, 0f);
            using (Stream entry = zip.GetEntry(name).Open()) layer.Deserialize(entry, (SliceBase)job);
            // Each side of the 2 mm box is two triangles: 8 segments around it.
            Assert.Equal(new[] { 8f, 0f, 0f, 2f, 2f }, new[] { layer.GetPolygonCount(), layer.GetMinX(), layer.GetMinY(), layer.GetMaxX(), layer.GetMaxY() });
        }
        File.Delete(job.Path);
    }

    [Fact]
    public void Welbetia3mfJobWritesEachLayersOutlineIntoTheFirstSliceStack()
    {
        // The box's outlines are not marked for the second stack (Chunk.IsFlagged false): all go to stack 1, stack 2 stays empty.
        PrintJob job = Write(SliceFormat.Welbetia_3MF);
        string[] model;
        using (var zip = System.IO.Compression.ZipFile.OpenRead(job.Path))
            model = new StreamReader(zip.GetEntry(EncodedStringTable.LookupString(-2032630907)).Open()).ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        File.Delete(job.Path);
        string[] Stack(int no) => model.SkipWhile(l => !l.StartsWith(EncodedStringTable.LookupString(-2032631526) + no + EncodedStringTable.LookupString(-2032631427)))
            .TakeWhile(l => l != EncodedStringTable.LookupString(-2032631488)).ToArray();
        Assert.Equal(20, Stack(1).Count(l => l.StartsWith(EncodedStringTable.LookupString(-2032631384))));
        Assert.Equal(20 * 8, Stack(1).Count(l => l.StartsWith(EncodedStringTable.LookupString(-2032631400))));
        Assert.Single(Stack(2));
    }

    [Fact]
    public void BatchProcessorCommandsOpenTheBatchPageAndThenAskTheirLayerForARedraw() => WindowJobTests.WithShownWindow((window, main) =>
    {
        // The File toolbar's command (CommandRegistry) posts ChangedMessage, its scene-layer twin (AppHost's element) OptionFlags.
        int changed = 0, flags = 0;
        var owner = Guid.NewGuid();
        EventBus.Instance().Subscribe<ChangedMessage>(m => changed++, owner);
        MessageBus.GetInstance().Subscribe<OptionFlags>(m => flags++, owner);
        var seen = new List<string>();
        try
        {
            foreach (Action run in new Action[] { () => CommandRegistry.BatchProcessorView.RaiseChanged(), () => AppHost.FindCommand(nameof(BatchProcessorTool)).RaiseChanged() })
            {
                PrinterJobTests.Modal(run, (tick, buttons, form) =>
                {
                    seen.Add(form.Text + ":" + string.Join(",", buttons.Select(b => ((IImageItem)b).Heading())) + ":" + changed + flags);
                    return true;
                });
                seen.Add(changed + "," + flags);
            }
        }
        finally
        {
            EventBus.Instance().Unsubscribe(owner);
            MessageBus.GetInstance().UnsubscribeOwner(owner);
        }
        // Each message follows the closed page.
        Assert.Equal(new[] { "Batch:Cancel,OK:00", "1,0", "Batch:Cancel,OK:10", "1,1" }, seen);
    });
}
