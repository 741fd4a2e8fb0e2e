/*
 * Collects build layers and writes them as SVG, either joined in one file or as one file per layer
 * in a directory. AddLayers rewraps each incoming layer, numbering it by its position in the
 * collection. Export converts each layer into contours, passes them to the SVG writer with flags
 * from the SVG export settings, then calls FinishExport. The import methods do nothing.
 */
using System;
using System.IO;
using System.Collections.Generic;

using FCore.pelleria;

using SkiaSharp;

/// <summary>
/// SVG
/// </summary>
internal sealed class SvgLayerExporter : ExportTaskBase
{
    /// <summary>
    /// ctor
    /// </summary>
    public SvgLayerExporter(string p, Machine machine, PrintProfile pp, SKBitmap bmi, int currentLayerIndex, float lh) : base(machine, p)
    {
        EnumerateWhilePrinting(true);
        LayerCount = currentLayerIndex;
    }

    /// <summary>
    /// ctor
    /// </summary>
    public SvgLayerExporter(string p) : base(p)
    {
        EnumerateWhilePrinting(false);
    }

    /// <summary>
    /// GetFileName
    /// </summary>
    public override string GetFileName() => _joinedFileName;

    /// <summary>
    /// AddLayers
    /// </summary>
    public override void AddLayers(List<BuildLayer> layers)
    {
        foreach (BuildLayer buildLayer in layers)
        {
            // The index is the count so far, so numbering continues across calls: three layers get
            // 0 to 2, and the next call starts at 3.
            BufferSizeCalculator layer = new BufferSizeCalculator(_allLayers.Count, buildLayer.ZPositionMm, buildLayer.ThicknessMm, null);
            layer.AssignItems(buildLayer.GetItems());
            _allLayers.Add((BuildLayer)layer);
        }
    }

    /// <summary>
    /// Export
    /// </summary>
    public override void Export(Func<bool> f)
    {
        // With no layers, Export neither prepares the directory nor calls FinishExport.
        if (_allLayers.Count == 0)
        {
            return;
        }
        PrepareDirectory();
        FExportSvgSettings svgSettings = SceneState.GetSettings().ExportSvgSettings;
        string filePath = _joinedFileName;

        // Joined output names one .svg file after the first layer's expanded pattern; otherwise
        // the path ends with a separator and serves as a directory prefix.
        if (svgSettings.JoinAllSVGLayersInOneFile)
        {
            filePath = _joinedFileName + FileSystemHelper.GetSeparator() + _allLayers[0].ExpandFilenamePattern(HeightString(), this) + ".svg";
        }
        else
        {
            filePath += FileSystemHelper.GetSeparator();
        }

        // Both flags are passed inverted, so LayerAsSvgPolygons true is passed as false, and so is
        // SizeInMm.
        SVGExporter svgExporter = new SVGExporter((ExportContext2)null, (LogCallback)null, filePath, _allLayers.Select(ToContourLayer).ToList(), svgSettings.JoinAllSVGLayersInOneFile, !svgSettings.LayerAsSvgPolygons, !svgSettings.SizeInMm, false, svgSettings);
        svgExporter.Run(true);
        FinishExport();
    }
    /// <summary>
    /// The layer with its outlines as contours, the form the SVG writer draws.
    /// </summary>
    private static Layer ToContourLayer(BuildLayer layer)
    {
        ChannelData result = new ChannelData(layer.LayerIndex, layer.ZPositionMm, layer.ThicknessMm, layer.Filename);
        // A layer with null items yields an empty contour list.
        result.SetContourList((layer.GetItems() ?? new List<Chunk>()).Select(chunk => new Contour(chunk.Points, chunk.Height, chunk.Kind, chunk.IsHole(), chunk.LayerIndex, chunk.IsSupport, chunk.ObjectId, chunk.GroupId, chunk.Exposure)).ToList());
        return result;
    }

    /// <summary>
    /// SetProgress
    /// </summary>
    protected override void SetProgress(int i)
    {

    }

    public override bool ImportFromStream(Stream dataToSave, string filename) => false;
    public override void ImportLayers(List<TimedOperation> list1, List<ReportCollector> list2, bool flag, Func<bool> cb) { }
}
