using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FCore.code;
using FCore.pelleria;
using SkiaSharp;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SliceReachJobTests : System.IDisposable
{
    private readonly Machine machineBefore = SceneState.GetMachine();
    private readonly PrintProfile profileBefore = SceneState.GetPrintProfile();
    private readonly bool consoleBefore = AppStartup.consoleMode;
    private readonly string name = "reach-" + System.Guid.NewGuid().ToString("N");

    /// <summary>Puts the scene's machine and profile back and deletes every file and folder the test's job wrote.</summary>
    public void Dispose()
    {
        SceneState.SetMachine(machineBefore);
        SceneState.SetPrintProfile(profileBefore);
        AppStartup.consoleMode = consoleBefore;
        foreach (string entry in Directory.GetFileSystemEntries(Path.GetTempPath(), name + "*"))
        {
            if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
        }
    }

    /// <summary>
    /// A box part from min to max is sliced with profile (layerMicrons thick layers) onto machine by the console's SliceCommand
    /// (the session runs to its end); the session's job comes back.
    /// </summary>
    internal PrintJob SliceBox(float[] min, float[] max, Machine machine, int layerMicrons, PrintProfile profile = null)
    {
        SceneState.stlObjects.Add(SliceJobTests.ImportBox(min, max));
        machine.SliceJobName = "box";
        machine.SliceFileName = EncodedStringTable.LookupString(-2032468424);
        SceneState.SetMachine(machine);
        profile ??= new PrintProfile();
        profile.LayerThickness = layerMicrons;
        SceneState.SetPrintProfile(profile);
        SceneState.SetSlicer(SceneState.GetPrintProfile().CreateLayerModel());
        try
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            Assert.Equal(CommandResult.BackgroundWorkStarted, new SliceCommand().Run(new[] { "folder=" + path }));
            for (int i = 0; i < 500 && SceneState.GetActiveWorkspace().IsRunning(); i++) System.Threading.Thread.Sleep(20);
            Assert.False(SceneState.GetActiveWorkspace().IsRunning());
            return ((SliceSession)SceneState.GetActiveWorkspace()).GetExporter();
        }
        finally
        {
            SceneState.SetActiveWorkspace(null);
            SceneState.stlObjects.Clear();
        }
    }

    private static SKBitmap Picture(PrintJob job, string name) => SKBitmap.Decode(job.Path + FileSystemHelper.GetSeparator() + name);

    /// <summary>The one lit grey level of each layer picture of a 120 x 80 px folder job and its pixel count.</summary>
    private static IEnumerable<(int, int)> Lit(PrintJob job) => job.Slices.Select(l =>
    {
        using SKBitmap picture = Picture(job, l.Filename);
        return Enumerable.Range(0, 120 * 80).Select(i => (int)picture.GetPixel(i % 120, i / 120).Red).Where(v => v != 0).GroupBy(v => v).Select(g => (g.Key, g.Count())).Single();
    }).ToList();

    [Fact]
    public void ChfInkjetJobWritesTheArcsOfEachLayerAndTheirPicture()
    {
        // A circular inkjet machine: 10 nozzles 1 mm apart from the centre; the 4 x 4 x 2 mm box stands 4 to 8 mm right of it.
        var machine = new Machine { Type = MachineType.Inkjet, SliceFormatId = SliceFormat.CHF, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f, SizeZ = 50f,
            SwathWidth = 10f, SwathNozzleCount = 10, InkjetCircularInnerRadiusMm = 0f, InkjetCircularOutputPng = true };
        PrintJob job = SliceBox(new[] { 4f, -2f, 0f }, new[] { 8f, 2f, 2f }, machine, 500);

        Assert.IsType<InkjetPrintJob>(job);
        Assert.Equal(4, job.Slices.Count);
        foreach (BuildLayer layer in job.Slices)
        {
            Assert.True(File.Exists(job.Path + FileSystemHelper.GetSeparator() + layer.Filename));
            // One row per nozzle, the outermost on top, 2 pi x 9.5 mm across at 1 mm; the circles of radius 4.5 to 7.5 mm
            // cross the box around angle 0 (the middle column): 8 + 6 + 6 + 6 pixels.
            using SKBitmap picture = Picture(job, layer.Filename.Replace(EncodedStringTable.LookupString(-2032470066), EncodedStringTable.LookupString(-2032513189)));
            Assert.Equal(new[] { 59, 10 }, new[] { picture.Width, picture.Height });
            var lit = Enumerable.Range(0, 10).Select(y => Enumerable.Range(0, 59).Count(x => picture.GetPixel(x, y).Red != 0)).ToArray();
            Assert.Equal(new[] { 0, 0, 6, 6, 6, 8, 0, 0, 0, 0 }, lit);
            Assert.Equal(255, picture.GetPixel(29, 5).Red);
        }
    }

    [Fact]
    public void InkjetBottomLayersGoUnderThePngJobInTheSupportColour()
    {
        // An inkjet machine writing PNG layers with two bottom layers (InkjetSupportGenerator, one of the session's export steps).
        var machine = new Machine { Type = MachineType.Inkjet, SliceFormatId = SliceFormat.Png, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f, SizeZ = 50f,
            InkjetAddSupport = false, InkjetSupportBottomLayers = 2 };
        PrintJob job = SliceBox(new[] { -2f, -2f, 0f }, new[] { 2f, 2f, 2f }, machine, 500);

        Assert.IsType<SliceImageExporter>(job);
        Assert.Equal(6, job.LayerCount);
        Assert.Equal(new[] { 0f, 1f, 2f, 3f, 4f, 5f }, job.Slices.Select(l => (float)System.Math.Round((l.ZPositionMm - job.Slices[0].ZPositionMm) / 0.5f, 3)));
        // The box's 4 x 4 mm section is 20 x 20 pixels: the two new layers copy the box's first in the support colour, the box's own stay in the model's.
        Assert.Equal(new[] { (127, 400), (127, 400), (255, 400), (255, 400), (255, 400), (255, 400) }, Lit(job));
    }

    [Fact]
    public void CwsJobWritesItsBuildConfigAndManifestBesideTheLayers()
    {
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = SliceFormat.CWS, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f, SizeZ = 50f };
        PrintJob job = SliceBox(new[] { -2f, -2f, 0f }, new[] { 2f, 2f, 2f }, machine, 500, new PrintProfile { ExposureTime = 2500, ExposureTimeBottom = 30000 });

        Assert.IsType<PrintDocument>(job);
        // The build config (SliceBuildConfig.SaveToXml): the machine's resolution and the profile's layer height and exposures.
        XDocument config = XDocument.Load(job.Path + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032624167));
        Assert.Equal(new[] { "120", "80", "5", "500", "2500", "30000" }, new[] { "XResolution", "YResolution", "DotsPermmX", "SliceHeight", "LayerTime", "FirstLayerTime" }
            .Select(n => config.Descendants(n).Single().Value));
        // The manifest: one slice entry per layer and the build config's name.
        XDocument manifest = XDocument.Load(job.Path + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032624601));
        Assert.Equal(4, manifest.Root.Element("Slices").Elements("Slice").Count());
        Assert.Equal(EncodedStringTable.LookupString(-2032624167), manifest.Root.Element("SliceProfile").Element("name").Value);
    }

    [Fact]
    public void InkjetPixelSupportsFillTheColumnUnderAHoveringBox()
    {
        // The inkjet supports of the pixel stage (InkjetSupportPipeline, on by default): square pattern, 1 px holes, no walls or buckets.
        var machine = new Machine { Type = MachineType.Inkjet, SliceFormatId = SliceFormat.Png, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f, SizeZ = 50f,
            InkjetSupportBottomLayers = 0, InkjetBucketEnabled = false, InkjetSupportShape = InkjetSupportShape.Square };
        PrintJob job = SliceBox(new[] { -2f, -2f, 1f }, new[] { 2f, 2f, 2f }, machine, 500);

        // The box's 20 x 20 pixels in the model colour on its own two layers, in the support colour on the two layers under it.
        Assert.Equal(new[] { (127, 400), (127, 400), (255, 400), (255, 400) }, Lit(job));
    }

    [Fact]
    public void MonoScreenPngJobPacksThreeScreenPixelsIntoEachRgbPixel()
    {
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = SliceFormat.Png24_MonoScreenXDir, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f, SizeZ = 50f };
        PrintJob job = SliceBox(new[] { -2f, -2f, 0f }, new[] { 2f, 2f, 2f }, machine, 500);

        Assert.Equal(4, job.Slices.Count);
        // 120 screen pixels across in 40 RGB pixels: the box's 20 x 20 screen pixels are 400 lit channels.
        using SKBitmap picture = Picture(job, job.Slices[2].Filename);
        Assert.Equal(new[] { 40, 80 }, new[] { picture.Width, picture.Height });
        Assert.Equal(400, Enumerable.Range(0, 40 * 80).Select(i => picture.GetPixel(i % 40, i / 40)).Sum(c => new[] { c.Red, c.Green, c.Blue }.Count(v => v != 0)));
    }
}
