/*
 * Keeps a sliced job as one PngImageCodec per layer under the folder from GetFolderPath.
 * ConvertLayers numbers the new codecs by their position in Slices, and SaveSlice writes a codec
 * found by layer index to a file named from a token pattern. TryLoadSlice reads back the items
 * that match by extension. The full constructor chooses the bit depth and X mirroring from the
 * machine's slice format.
 */
using FCore.pelleria;

using SkiaSharp;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Each PngImageCodec in Slices is one layer image, saved to and loaded from the folder Path.
/// </summary>
internal class SliceDocument : ElementContext
{
    private int bitDepth;

    private bool mirrorX;

    public override string GetFolderPath() => Path;

    public override void ConvertLayers(List<Layer> slices)
    {
        SliceDocument document = this;

        foreach (Layer slice in slices)
        {
            // Slices.Count numbers each new codec after any slices already present; with 3
            // existing slices, the first converted layer gets index 3.
            PngImageCodec codec = new PngImageCodec(document.Slices.Count, slice.PositionZMm, slice.ThicknessMm, null);
            codec.AssignItems(slice.GetItems());
            document.Slices.Add(codec);
        }
    }

    protected override void SaveSlice(int sliceNumber)
    {
        SliceDocument document = this;

        // An unknown layer number saves nothing, and the cast throws if the matching slice is not
        // a PngImageCodec.
        PngImageCodec codec = (PngImageCodec)document.Slices.Where(slice => slice.LayerIndex == sliceNumber).FirstOrDefault();

        if (codec == null)
        {
            return;
        }

        if (codec.Filename == null)
        {
            codec.Filename = codec.ReplaceTokens(GetLayerFileNamePattern(), document);
        }

        using (FileStream output = new FileStream(document.Path + FileUtils.GetDirectorySeparator() + codec.Filename, FileMode.Create))
        {
            codec.Deserialize(output, document);
        }
    }

    public override bool TryLoadSlice(Stream stream, string itemName)
    {
        // Only items with the expected extension and without the second marker in their
        // lower-cased name are loaded; all other items report false.
        if (FileUtils.GetLowerExtension(itemName).Equals(ResourceStrings.GetString(1582500438)) && 
            !itemName.ToLower().Contains(ResourceStrings.GetString(1582402523)))
        {
            PngImageCodec codec = new PngImageCodec(0, 0.0f, 0.0f, itemName);
            codec.ReadRecord(stream, this);
            Slices.Add(codec);
            return true;
        }
        return false;
    }

    public SliceDocument(string zipPath) : base(zipPath)
    {
        SetExported(true);
    }

    public SliceDocument(string zipPath, Machine machineSettings, PrintProfile printProfile, SKBitmap bitmap, int layerNumber, float zHeightMm)
            : base(machineSettings, printProfile, zipPath)
    {
        SetExported(true);
        // These run before the format checks because the early returns below skip everything after
        // them.
        JobLayerCount = layerNumber;
        SetMirrorX(false);
        if (machineSettings.SliceFormatId == SliceFormat.Png8)
        {
            SetBitDepth(8);
            return;
        }

        if (machineSettings.SliceFormatId == SliceFormat.Png24)
        {
            SetBitDepth(24);
            return;

        }

        // Png8 gives 8 bits, Png24 gives 24, the mono-screen variant gives 24 with X mirrored, and
        // any other format falls back to 32.
        if (machineSettings.SliceFormatId == SliceFormat.Png24_MonoScreenXDir)
        {
            SetBitDepth(24);
            SetMirrorX(value: true);
        }
        else
        {
            SetBitDepth(32);
        }
    }

    #region Wrappers

    public int GetBitDepth()
    {
        SliceDocument document = this;
        return document.bitDepth;
    }

    public void SetBitDepth(int n)
    {
        bitDepth = n;
    }

    public bool IsMirrorX()
    {
        SliceDocument document = this;
        return document.mirrorX;
    }

    public void SetMirrorX(bool value)
    {
        mirrorX = value;
    }

    #endregion
}
