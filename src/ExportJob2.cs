/*
 * Wraps layer lists as SizeEstimator entries in NewSTLSupports and writes them out through a
 * CliExporter. AddSupportArray must run before Export, because Export does nothing while the list
 * is empty. The machine-based constructor sets support type true and stores the guid; the
 * filename-only one sets it false. Import and work-file hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FCore.pelleria;
using SkiaSharp;

internal sealed class ExportJob2 : ExportBase
{
    public ExportJob2(string filename, Machine mac, PrintProfile point, SKBitmap sKBitmap, int guid, float diameter) : base(mac, filename)
    {
        SetSupportType(true);
        SlicerSupportGuid = guid;
    }
    public ExportJob2(string filename) : base(filename)
    {
        SetSupportType(false);
    }

    public override string GetFileName()
    {
        return Filename;
    }

    public override void AddSupportArray(List<Layer> list)
    {
        foreach (Layer p in list)
        {
            // The index passed in is the current count, so estimators are numbered 0, 1, 2 in the
            // order the layers are added.
            SizeEstimator estimator = new SizeEstimator(NewSTLSupports.Count, p.PositionZMm, p.ThicknessMm, null);
            estimator.AssignItems(p.GetItems());
            NewSTLSupports.Add(estimator);
        }
    }

    public override void Export(Func<bool> en)
    {
        if (NewSTLSupports.Count == 0) return;
        BeginExport();
        // The output path is Filename, a separator, the name template filled in by the first
        // estimator, and a resource suffix.
        string absolutepath = Filename + FileUtils.GetDirectorySeparator() + NewSTLSupports[0].ReplacePlaceholders(GetNameTemplate(), this) + ResourceStrings.GetString(1582375815);
        CliExporter exporter = new CliExporter(null, null, absolutepath, NewSTLSupports);
        exporter.StartTimer(true);
        MemorySave();
    }

    protected override void OnStepChanged(int newhoehe)
    {
    }

    public override bool TryImport(Stream ms, string id)
    {
        return false;
    }

    public override void AddWorkFile(List<HandlerBase> handlers, List<LayerSetting> layerSettings, bool v, Func<bool> en)
    {
    }
}
