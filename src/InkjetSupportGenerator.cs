/*
 * Inserts support layers under a sliced job. HandleInput moves every existing layer up by the
 * configured count and renames its file to match. It then recolors the bottom layer's model pixels
 * to the support color. Copies of that recolored layer are written as the new lowest layers.
 * Colors and the layer count are read from the machine in the constructor, and HandleFrame and
 * Reset do nothing.
 */
using FCore.pelleria;
using System;
using System.IO;

internal sealed class InkjetSupportGenerator : ScreenProcessor
{
    private int bottomLayers;
    private byte backgroundColor;
    private string outputName = string.Empty;
    private byte modelColor = 255;
    private byte supportColor = 127;

    public InkjetSupportGenerator(Machine machine, string name) : base(machine, LocalizedStrings.ResourceText196())
    {
        UseCache = true;
        bottomLayers = machine.InkjetSupportBottomLayers;
        outputName = name;
        backgroundColor = Math.Clamp((byte)machine.InkjetBgColor, (byte)0, (byte)255);
        modelColor = Math.Clamp((byte)machine.InkjetModelColor, (byte)0, (byte)255);
        supportColor = Math.Clamp((byte)machine.InkjetSupportColor, (byte)0, (byte)255);
    }

    public override void HandleInput(SliceBase job, Func<bool> cancel)
    {
        // A count of zero or less leaves the job untouched.
        if (bottomLayers < 1)
        {
            return;
        }
        job.LayerCount += bottomLayers;
        // The first slice's thickness is taken to apply to every added layer; for example, 0.05 mm
        // and 3 bottom layers give a 0.15 mm shift.
        float shift = job.Slices[0].ThicknessMm * bottomLayers;
        float thickness = job.Slices[0].ThicknessMm;
        float startZ = job.Slices[0].ZPositionMm;
        int count = job.Slices.Count;
        // Walking from the last layer down means that, when new names follow the shifted indices,
        // each target file has already been moved away; File.Move throws if the destination
        // exists.
        for (int i = 0; i < count; i++)
        {
            BuildLayer layer = job.Slices[count - i - 1];
            layer.LayerIndex += bottomLayers;
            layer.LayerNumber += bottomLayers;
            layer.ZPositionMm += shift;
            // The old path must be built from Filename before Filename is replaced below.
            string oldPath = job.Path + FileSystemHelper.GetSeparator() + layer.Filename;
            string newName = layer.ExpandFilenamePattern(job.GetSliceFileName(), job);
            string newPath = job.Path + FileSystemHelper.GetSeparator() + newName;
            File.Move(oldPath, newPath);
            layer.Filename = newName;
        }
        // After the shift, Slices[0] is still the original bottom layer; it is reloaded from disk
        // and decoded to raw pixels.
        LayerWriter first = (LayerWriter)job.Slices[0];
        using (FileStream stream = new FileStream(job.Path + FileSystemHelper.GetSeparator() + first.Filename, FileMode.Open))
        {
            first.ReadLayer(stream, job);
        }
        byte[] pixels = first.DecodeLayer(job, null);
        for (int j = 0; j < pixels.Length; j++)
        {
            // Only pixels exactly equal to the model color change; all other values stay as they
            // are.
            if (pixels[j] == modelColor)
            {
                pixels[j] = supportColor;
            }
        }
        // The re-encoded data stays in memory here and is shared with the new layers below.
        first.EncodeLayer(pixels, job);
        float z = startZ;
        // New layer k gets index k and Z = startZ + k * thickness; for example, start 0.05 and
        // thickness 0.05 give 0.05, 0.10 and 0.15, below the original layer now at 0.20.
        for (int k = 0; k < bottomLayers; k++)
        {
            LayerWriter writer = null;
            // The layer class matches the job's output format: PngCodec for image-export jobs,
            // DlpLayer for TIFF jobs.
            if (job is SliceImageExporter)
            {
                writer = new PngCodec(k, z, thickness, null);
            }
            if (job is TiffSliceWriter)
            {
                writer = new DlpLayer(k, z, thickness, null);
            }
            writer.SetEncodedData(first.GetEncodedData());
            writer.ExposedPixelCount = first.ExposedPixelCount;
            writer.UnexposedPixelCount = first.UnexposedPixelCount;
            writer.TotalPixelCount = first.TotalPixelCount;
            writer.Filename = writer.ExpandFilenamePattern(job.GetSliceFileName(), job);
            using (FileStream stream = new FileStream(job.Path + FileSystemHelper.GetSeparator() + writer.Filename, FileMode.Create))
            {
                writer.WriteLayer(stream, job);
            }
            // Inserting at k keeps the added layers in ascending order ahead of the shifted
            // originals.
            job.Slices.Insert(k, (BuildLayer)writer);
            z += thickness;
        }
    }

    public override void HandleFrame(SliceBase job, LayerWriter writer, int index)
    {
    }

    public void Reset()
    {
    }
}
