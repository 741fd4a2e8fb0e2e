using System;
using System.Collections.Generic;

/// <summary>
/// The slice job's steps on its exporter (SliceJob2.Execute), under the names it calls them, and
/// the layer hand-over to the G-code exporter, which takes the other layer design (BuildLayer).
/// </summary>
public abstract partial class DataOptions
{
    /// <summary>
    /// Draws an opened job in the model view (AppSettings.ResetSupportObjects, every frame): the wire
    /// box of the machine's print area up to the job's height (its slice count times the layer
    /// thickness, the height AppSettings gives opened jobs).
    /// </summary>
    public void Reset()
    {
        FCore.pelleria.Machine machine = AppSettings.GetSelectedMachine();
        float height = SliceCount * AppSettings.GetPrintProfile().GetLayerThicknessMm();
        new BoundingBox2(new Vector3(-machine.SizeX / 2f, -machine.SizeY / 2f, 0f), new Vector3(machine.SizeX / 2f, machine.SizeY / 2f, height)).Draw(SkiaSharp.SKColors.SteelBlue);
    }

    /// <summary>Empties or creates the output folder before layers are written as they are made.</summary>
    public void BeginDirectWrite() => PrepareOutputFolder();

    /// <summary>Runs the pixel filters and post-processors over the layers, writing each when writeOutput is set.</summary>
    public void ProcessLayers(List<HandlerBase> handlers, List<LayerSetting> settings, bool writeOutput, Func<bool> cancel) => RunHandlers(handlers, settings, writeOutput, cancel);

    /// <summary>Hands the pixel steps to the writer for every rendered layer image, then runs the layers.</summary>
    public void ProcessLayers(List<ExposureInfo> pixelSteps, List<LayerSetting> settings, bool writeOutput, Func<bool> cancel)
    {
        SetExposureSteps(pixelSteps);
        RunHandlers(new List<HandlerBase>(), settings, writeOutput, cancel);
    }

    /// <summary>Pixel steps for the layer images; only raster writers (ElementContext) apply them.</summary>
    protected virtual void SetExposureSteps(List<ExposureInfo> steps)
    {
    }

    /// <summary>Finishes a direct write: job files, then the archive.</summary>
    public void CloseDirectWrite() => ExportAndArchive();

    /// <summary>Writes every layer and then the job files (the path without direct write).</summary>
    public void WriteToFile(Func<bool> cancel) => SliceLayers(cancel);

    /// <summary>
    /// The layers as BuildLayers with the same index, height, thickness, exposure and outlines (holes
    /// included; the G-code writer tells them apart by winding).
    /// </summary>
    protected static List<BuildLayer> ToBuildLayers(List<Layer> layers)
    {
        List<BuildLayer> result = new List<BuildLayer>();
        for (int i = 0; i < layers.Count; i++)
        {
            Layer layer = layers[i];
            List<Chunk> chunks = new List<Chunk>();
            foreach (Contour contour in layer.GetItems())
            {
                chunks.Add(ToChunk(contour));
                foreach (Contour hole in contour.Holes)
                {
                    chunks.Add(ToChunk(hole));
                }
            }
            CacheSizeCalculator buildLayer = new CacheSizeCalculator(i, layer.PositionZMm, layer.ThicknessMm, null);
            buildLayer.AssignItems(chunks);
            buildLayer.ExposureTimeMs = layer.ExposureTimeMs;
            result.Add(buildLayer);
        }
        return result;
    }

    private static Chunk ToChunk(Contour c) => new Chunk(new List<Point2D>(c.Points), c.Z, c.homeLayer, c.holeFlag, c.layerId, c.supportFlag, c.PartGuid, c.GetGroupId(), c.GetThickness());
}
