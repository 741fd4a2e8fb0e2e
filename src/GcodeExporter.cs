/*
 * Copies the loaded layers into its own slice list and writes them all through ModelExporter2 to
 * one file in the Path folder. The file is named from the first slice's filename pattern. The
 * constructor that takes a machine marks the task as exported and records the layer count, while
 * the path-only one marks it as not exported. Import always fails, and preview and progress do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Exports the loaded layers as a single file in the Path folder.
/// </summary>
internal sealed class GcodeExporter : ExportTaskBase
{
    /// <summary>
    /// Only path, machine and layerCount are used here: the first two go to the base constructor,
    /// and the count is stored as JobLayerCount.
    /// </summary>
    public GcodeExporter(string path, Machine machine, PrintProfile profile, SKBitmap thumbnail, int layerCount, float scale) : base(machine, path)
    {
        MarkExported(true);
        JobLayerCount = layerCount;
    }

    public GcodeExporter(string path) : base(path)
    {
        MarkExported(false);
    }

    public override string GetContent()
    {
        return Path;
    }

    public override void LoadItems(List<BuildLayer> layers)
    {
        foreach (BuildLayer layer in layers)
        {
            // Slices.Count is read before the Add, so it is the new copy's index; three layers
            // become copies 0, 1 and 2 in list order.
            MemorySizeEstimator copy = new MemorySizeEstimator(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, null);
            copy.AssignItems(layer.GetItems());
            Slices.Add(copy);
        }
    }

    public override void ExportJob(Func<bool> cancel)
    {
        // With no slices, no directory is prepared, no file is written and FinishExport is not
        // called.
        if (Slices.Count == 0)
        {
            return;
        }

        PrepareDirectory();
        // The name is the first slice's filename pattern, expanded with this exporter as context,
        // plus a fixed suffix, joined to Path with the platform separator.
        string filePath = Path + FileSystemHelper.GetSeparator() + Slices[0].ExpandFilenamePattern(GetSliceFileName(), this) + EncodedStringTable.LookupString(-2032650155);
        new ModelExporter2(null, null, filePath, Slices).StartTimer(true);
        FinishExport();
    }

    protected override void OnProgress(int progress)
    {
    }

    public override bool TryImport(Stream stream, string name)
    {
        // Importing is not supported; this always reports failure without reading the stream.
        return false;
    }

    public override void ShowPreview(List<TimedOperation> operations, List<ReportCollector> reports, bool flag, Func<bool> cancel)
    {
    }
}
