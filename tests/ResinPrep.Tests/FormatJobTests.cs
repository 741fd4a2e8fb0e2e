using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.code;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>Each print-job format written from a sliced 20 mm cube (1 mm layers) on a 100 x 80 px, 50 x 40 mm plate.</summary>
[Collection(nameof(PrinterJobTests))]
public class FormatJobTests : IDisposable
{
    private readonly Machine machine = SceneState.GetMachine();
    private readonly PrintProfile profile = SceneState.GetPrintProfile();

    public void Dispose()
    {
        SceneState.SetMachine(machine);
        SceneState.SetPrintProfile(profile);
    }

    private static PrintJob Write(SliceFormat format)
    {
        List<BuildLayer> layers = SliceJobTests.SliceCube(20f, 1000);
        PrintProfile profile = SceneState.GetPrintProfile();
        profile.ExposureTime = 2500;
        profile.ExposureTimeBottom = 30000;
        profile.ExposureNrOfBottomLayers = 3;
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = format, PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f,
            SliceFileName = EncodedStringTable.LookupString(-2032468424) };
        SceneState.SetMachine(machine);
        string path = Path.Combine(Path.GetTempPath(), "job-" + Guid.NewGuid().ToString("N"));
        PrintJob job = PrintJob.CreateForFormat(path, machine, profile, null, layers.Count, 0f);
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

    private static int Lit(PrintJob job, int layer) => ((LayerWriter)job.Slices[layer]).RenderBytes((SliceBase)job, null).Count(p => p != 0);

    [Fact]
    public void CtbJobCarriesMagicVersionLayersExposureAndResolution()
    {
        PrintJob job = Write(SliceFormat.CTB);
        byte[] file = File.ReadAllBytes(job.Path);
        Assert.Equal(0x12FD0086, BitConverter.ToInt32(file, 0));
        Assert.Equal(2, BitConverter.ToInt32(file, 4));
        Assert.Equal(1f, BitConverter.ToSingle(file, 32));
        Assert.Equal(2.5f, BitConverter.ToSingle(file, 36));
        Assert.Equal(30f, BitConverter.ToSingle(file, 40));
        Assert.Equal(3, BitConverter.ToInt32(file, 48));
        Assert.Equal(new[] { 100, 80 }, new[] { BitConverter.ToInt32(file, 52), BitConverter.ToInt32(file, 56) });
        Assert.Equal(20, BitConverter.ToInt32(file, 68));

        var read = Read(new CtbFormat(job.Path));
        Assert.Equal(20, read.Slices.Count);
        Assert.Equal(1600, Lit(read, 10));
        File.Delete(job.Path);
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
        File.Delete(job.Path);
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
            File.Delete(job.Path);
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
        File.Delete(job.Path);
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
        File.Delete(job.Path);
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
        File.Delete(job.Path);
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
        Assert.Equal(new[] { 20f, 100f, 80f, 50f, 40f, 1f }, new[] { read.LayerTotal, read.alya, read.alyb, read.SizeX, read.SizeY, read.LayerHeight });
        Assert.Equal(20, read.Slices.Count);
        Assert.Equal(new[] { 30f, 2.5f }, new[] { ((RleLayer)read.Slices[2]).GetExposureTime(), ((RleLayer)read.Slices[3]).GetExposureTime() });
        Assert.Equal(1600, Lit(read, 10));
        File.Delete(job.Path);
    }
}
