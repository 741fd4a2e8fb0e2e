/*
 * Exports sliced layers as SVG. NowWriteFiles records one SvgLayerInfo per layer entry, holding
 * its height, thickness and image file. ExportLayers then hands the collected list to SvgExporter
 * together with the global SVG export settings. TryImport always returns false, and the
 * layer-index and polygon-writing overrides have empty bodies.
 */
using System;
using System.Collections.Generic;
using System.IO;

sealed class SvgExportLayer : LayerExporterBase
{
    public SvgExportLayer(string filepath, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SkiaSharp.SKBitmap image, int shapenr, float h) : base(machine, filepath)
    {
        UpdateSkin(true);
        ShapeNumber = shapenr;
    }
    public SvgExportLayer(string filepath) : base(filepath)
    {
        UpdateSkin(false);
    }
    public override string GetOutputName()
    {
        return TMP_SVG_Base;
    }
    public override void NowWriteFiles(List<Layer> layerinfos)
    {
        SvgLayerInfo layerSVGLayerInfo;
        foreach (var info in layerinfos)
        {
            // Layers.Count is read before the add, so numbering continues from however many
            // entries already exist, starting at 0 for an empty list.
            layerSVGLayerInfo = new SvgLayerInfo(Layers.Count, info.PositionZMm, info.ThicknessMm, null);
            layerSVGLayerInfo.SetLayerFile(info.Filename);
            Layers.Add(layerSVGLayerInfo);
        }

    }
    public override void ExportLayers(Func<bool> checker)
    {
        // With no collected layers, no zip or SVG work is done.
        if (Layers.Count == 0)
            return;
        MakeSvgZip();
        var ExpTo3Dexportsvgsettings = AppSettings.GetGlobal().ExportSvgSettings;
        string fullsvgfile = TMP_SVG_Base;
        // When all layers are joined, the output is one file named from the first layer's
        // token-replaced name plus a resource suffix. Otherwise the base path only gets a trailing
        // separator.
        if (ExpTo3Dexportsvgsettings.JoinAllSVGLayersInOneFile)
        {
            fullsvgfile = TMP_SVG_Base + FileUtils.GetSeparator() + Layers[0].ReplaceTokens(GetOptimizer(), this) + ResourceStrings.GetString(1582508403);
        }
        else
        {
            fullsvgfile += FileUtils.GetSeparator();
        }
        // The polygon and size flags are passed inverted, so LayerAsSvgPolygons set to true sends
        // false for that argument.
        var create = new SvgExporter((NotifyHandler)null, (LogCallback)null, fullsvgfile, Layers, ExpTo3Dexportsvgsettings.JoinAllSVGLayersInOneFile, !ExpTo3Dexportsvgsettings.LayerAsSvgPolygons, !ExpTo3Dexportsvgsettings.SizeInMm, false, ExpTo3Dexportsvgsettings);
        create.Run(true);
        DeleteNonCurrentSvgFiles();
    }
    protected override void SetLayerIndex(int layerid)
    {
        
    }
    public override bool TryImport(Stream strm, string file)
    {
        return false;
    }
    public override void NowWriteLayers(List<HandlerBase> spolys, List<LayerSetting> shells, bool reverse, Func<bool> checker)
    {

    }
}
