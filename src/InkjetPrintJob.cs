/*
 * Exports and reloads a sliced job as per-layer segment files, and supplies a PNG codec whose
 * encoder is sized from each slice. InkjetPrintJob wraps each build layer in an ArcMapLayer and
 * computes its segments in a loop that may run in parallel. When writing, it saves each layer to a
 * file in the job folder and disposes it. Loading parses matching entries into layers, sorts them
 * by file name, and gives each a new index, thickness and Z position from the print profile.
 * WriteSlice finds layers by LayerIndex, and both ApplySlices and LoadSlices keep that equal to
 * list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

using SkiaSharp;
using FCore.io;
using FCore.pelleria;

internal sealed class BasicLayerFactory : PngCodec
{
    public BasicLayerFactory(int layerIndex, float zMm, float thicknessMm, string filename) : base(layerIndex, zMm, thicknessMm, filename) { }

    public override string AppendSuffix(string pattern, PrintJob job)
    {
        return base.AppendSuffix(pattern, job);
    }

    /// <summary>
    /// The slice must be a PrintDocument or the cast throws InvalidCastException. Size and pixels
    /// per inch come from the slice, and bit depth from the document.
    /// </summary>
    protected override BaseEncoder CreateImageHeader(SliceBase slice, ItemPool pool)
    {
        PrintDocument document = (PrintDocument)slice;
        return new PngImageEncoder(slice.GetImageSize(), slice.GetPixelsPerInch(), document.GetBitDepth(), false);
    }
}

internal sealed partial class InkjetPrintJob : ExportTaskBase
{
    /// <summary>
    /// These defaults hold only for the path-only constructor; the machine constructor replaces all
    /// five from the machine.
    /// </summary>
    public int NozzleCount = 2560;
    public float InnerRadiusMm = 10f;
    public float PixelWidthMm = 0.0254f;
    public float PixelHeightMm = 0.0254f;
    public bool OutputPng = true;

    public InkjetPrintJob(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float layerHeight) : base(machine, path)
    {
        SetExported(true);
        LayerCount = layerCount;
        // Pixel pitch is the swath width divided by its nozzle count, and the height copies the
        // width, so pixels are square.
        PixelWidthMm = machine.SwathWidth / machine.SwathNozzleCount;
        PixelHeightMm = PixelWidthMm;
        NozzleCount = machine.SwathNozzleCount;
        InnerRadiusMm = machine.InkjetCircularInnerRadiusMm;
        OutputPng = machine.InkjetCircularOutputPng;
    }

    public InkjetPrintJob(string path) : base(path)
    {
        SetExported(true);
    }

    public override string GetFileExtension()
    {
        return Path;
    }

    /// <summary>
    /// Runs single-threaded when files are written for a job not marked exported, or when
    /// multithreaded CPU slicing is off in the settings; otherwise it runs in parallel. When
    /// writing, each layer is saved and disposed as soon as its segments are computed.
    /// </summary>
    public override void ProcessSlices(List<TimedOperation> operations, List<ReportCollector> reports, bool writeFiles, Func<bool> stop)
    {
        bool multiThreaded = true;
        if (writeFiles)
        {
            if (!IsExported())
            {
                multiThreaded = false;
            }
        }
        if (!SceneState.GetSettings().CPUSlicingMultiThreaded)
        {
            multiThreaded = false;
        }
        ParallelRunner.TimedLoopWithStop(multiThreaded, true, LocalizedStrings.LocalizedText1223(), stop, 0, Slices.Count,
            new Action<int, ParallelLoopState>((index, state) =>
            {
                ArcMapLayer layer = (ArcMapLayer)Slices[index];
                layer.ComputeSegments(this);
                if (writeFiles)
                {
                    WriteSlice(index);
                    layer.Dispose();
                }
            }));
    }

    public override void ApplySlices(List<BuildLayer> layers)
    {
        foreach (BuildLayer source in layers)
        {
            // The new layer's index is the list size before the add, so it always equals the
            // position the layer takes.
            ArcMapLayer layer = new ArcMapLayer(Slices.Count, source.ZPositionMm, source.ThicknessMm, null);
            layer.AssignItems(source.GetItems());
            Slices.Add(layer);
        }
    }

    protected override void WriteSlice(int index)
    {
        // Looks up by LayerIndex rather than by list position; an index with no layer writes
        // nothing.
        BuildLayer found = Slices.Where(s => s.LayerIndex == index).FirstOrDefault();
        if (found == null)
        {
            return;
        }
        ArcMapLayer layer = (ArcMapLayer)found;
        // The file name is expanded from the slice pattern only once and then kept on the layer.
        if (layer.Filename == null)
        {
            layer.Filename = layer.ExpandFilenamePattern(GetSliceFileName(), this);
        }
        // FileMode.Create overwrites any existing file of the same name.
        using (FileStream stream = new FileStream(Path + FileSystemHelper.GetSeparator() + layer.Filename, FileMode.Create))
        {
            layer.SaveSegments(stream, this);
        }
    }

    public override void LoadSlices(Func<bool> stop)
    {
        base.LoadSlices(stop);
        if (Slices.Count > 0)
        {
            // Entries can arrive in any order, so they are sorted by file name first. Index,
            // number and Z are then assigned from the sorted position.
            Slices = Slices.OrderBy(s => s.Filename, new VersionComparer<string>(true)).ToList();
            for (int i = 0; i < Slices.Count; i++)
            {
                float thickness = SceneState.GetPrintProfile().GetLayerThicknessMm();
                Slices[i].ThicknessMm = thickness;
                // Z is the layer's mid-height: with 0.05 mm layers, layer 0 sits at 0.025 mm and
                // layer 2 at 0.125 mm. LayerNumber counts from 1, LayerIndex from 0.
                Slices[i].ZPositionMm = 0.5f * thickness + i * thickness;
                Slices[i].LayerNumber = i + 1;
                Slices[i].LayerIndex = i;
            }
        }
    }

    public override bool TryParseEntry(Stream stream, string name)
    {
        // Only names whose lowercased extension equals the table entry are parsed. Their index and
        // Z stay zero until LoadSlices renumbers them.
        if (FileSystemHelper.GetLowerExtension(name).Equals(EncodedStringTable.LookupString(-2032468784)))
        {
            ArcMapLayer layer = new ArcMapLayer(0, 0f, 0f, name);
            layer.LoadSegments(stream, this);
            Slices.Add(layer);
            return true;
        }
        return false;
    }

    public override void SelectLayer(uint layer)
    {
        SetReady(true);
    }

    /// <summary>
    /// No layer is ever reported present, SelectLayer only marks the job ready, and layer
    /// resolution is ignored.
    /// </summary>
    public override bool HasLayer(uint layer)
    {
        return false;
    }

    public override void SetLayerResolution(uint layer, Vector2 resolution)
    {
    }

    public override void Finish()
    {
        SetReady(false);
    }

    public override void BeginSlice(int index)
    {
    }

    public override JobDescriptor CreateJobDescriptor()
    {
        return new JobDescriptor();
    }

    public override void OnReset()
    {
        // Acts only while a slice view is active and the lower slice index is non-negative and
        // below LayerCount. It then rebuilds that layer's geometry.
        if (SceneState.sliceActive && SceneState.lowerSliceIndex >= 0)
        {
            if (SceneState.lowerSliceIndex < LayerCount)
            {
                ArcMapLayer layer = (ArcMapLayer)Slices[SceneState.lowerSliceIndex];
                layer.RebuildGeometry(this);
            }
        }
    }
}
