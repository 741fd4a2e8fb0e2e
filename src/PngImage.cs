/*
 * Writes sliced layers as PNG images into two subfolders under the output path, for one or two
 * print materials. The first constructor picks the premix mode from the primary and secondary
 * print profiles. ProcessSlices renders each layer twice, keeping the first image as PNG data and
 * the second as raw pixels. WriteSlice then sends these to the folders according to the mode.
 * PrepareDirectory creates both subfolders.
 */
using cgp = System.Collections.Generic.List<int>;
using SkiaSharp;
using System.IO;
using FCore.pelleria;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System;
using System.Threading;

sealed class PngImage : SliceBase
{
    /// <summary>
    /// Stays at its default value unless the first constructor finds a secondary profile on a
    /// machine with more than one material; WriteSlice writes nothing for values other than
    /// Separate, Alternating and Dual.
    /// </summary>
    public PremixMode sliceType;
    /// <summary>
    /// Defaults to 8; GetBitsPerPixel and LayerThickness both read this one field.
    /// </summary>
    private int layerThickness = 8;

    /// <summary>Bits per pixel of the layer PNGs.</summary>
    public int GetBitsPerPixel() => layerThickness;

    private Guid firstMaterial = Guid.Empty;
    private Guid secondMaterial = Guid.Empty;
    
    /// <summary>
    /// Subfolder names for the two outputs, looked up from EncodedStringTable.
    /// </summary>
    private string fileFirstMachine = EncodedStringTable.LookupString(-2032443622);
    private string fileSecondMachine = EncodedStringTable.LookupString(-2032439124);
    
    private string firstFilePath = string.Empty;
    private string secondFilePath = string.Empty;

    public PngImage(string path, Machine machine, PrintProfile profile, SKBitmap layerSurface, int layerIndex, float layerZ)
        : base(machine, profile, path)
    {
        SetExported(true);

        LayerCount = layerIndex;

        SetFirstMaterialId(global::SceneState.GetPrintProfile().PId);
        if (SceneState.SecondaryPrintProfile != null)
        {
            if (global::SceneState.GetMachine().MaterialCount > 1)
            {
                SetSecondMaterialId(global::SceneState.SecondaryPrintProfile.PId);
            
                // The same profile for both materials makes the two folders alternate layers;
                // different profiles split each layer by material.
                if (FirstMaterialId().Equals(SecondMaterialId()))
                {
                    sliceType = PremixMode.Alternating;
                }
                else
                {
                    sliceType = PremixMode.Dual;
                }
            }
        }

        firstFilePath = Path + FileSystemHelper.GetSeparator() + fileFirstMachine;
        secondFilePath = Path + FileSystemHelper.GetSeparator() + fileSecondMachine;

        // Dual mode needs objects tagged with a material id, since ProcessSlices splits items by
        // comparing ids.
        if (sliceType == PremixMode.Dual)
        {
            SetFirstMaterialObjectsIfNeeded();
        }
    }

    public PngImage(string path) : base(path)
    {
        SetExported(true);
    }

    public int LayerThickness()
    {
        return layerThickness;
    }

    public void SetLayerThickness(int val)
    {
        layerThickness = val;
    }

    public Guid FirstMaterialId()
    {
        return firstMaterial;
    }

    public void SetFirstMaterialId(Guid value)
    {
        firstMaterial = value;
    }

    public Guid SecondMaterialId()
    {
        return secondMaterial;
    }

    public void SetSecondMaterialId(Guid value)
    {
        secondMaterial = value;
    }

    /// <summary>
    /// Fills only empty profile ids: top-level objects get the primary id, and children get the
    /// primary id when IsSpecialKind and the secondary id otherwise. Does nothing without a
    /// secondary profile or on a single-material machine.
    /// </summary>
    public static void SetFirstMaterialObjectsIfNeeded()
    {
        var machineGuid = global::SceneState.GetPrintProfile().PId;

        if (SceneState.SecondaryPrintProfile == null ||
            SceneState.GetMachine().MaterialCount <= 1)
            return;

        var materialSecond = SceneState.SecondaryPrintProfile.PId;

        foreach (FCore.objects.ObjectGroup stl in SceneState.stlObjects)
        {
            Guid sid = stl.PrintProfileId;

            if (sid.Equals(Guid.Empty))
            {
                stl.PrintProfileId = machineGuid;
            }

            foreach (AttachedObjectGroup mader in stl.GetChildren())
            {
                sid = mader.PrintProfileId;

                if (sid.Equals(Guid.Empty))
                {
                    if (mader.IsSpecialKind())
                    {
                        mader.PrintProfileId = machineGuid;
                    }
                    else
                    {
                        mader.PrintProfileId = materialSecond;
                    }
                }
            }
        }
    }

    public override string GetFileExtension()
    {
        return Path;
    }

    public override void PrepareDirectory()
    {
        base.PrepareDirectory();

        // Both subfolders are created whatever the mode; CreateDirectory does not fail when a
        // folder already exists.
        Directory.CreateDirectory(Path + FileSystemHelper.GetSeparator() + fileFirstMachine);
        Directory.CreateDirectory(Path + FileSystemHelper.GetSeparator() + fileSecondMachine);
    }

    public override void ProcessSlices(List<TimedOperation> operations, List<ReportCollector> reports, bool writeDuringSlicing, Func<bool> cancellationToken)
    {
        // Runs in parallel unless slices are written during slicing for a non-exported object, or
        // the settings turn off multi-threaded CPU slicing.
        bool multiThreaded = true;
        if (writeDuringSlicing)
        {
            if (!IsExported())
                multiThreaded = false;
        }

        if (!global::SceneState.GetSettings().CPUSlicingMultiThreaded)
        {
            multiThreaded = false;
        }

        FilterLayers(operations);

        // The pool is sized by the slice count and the product of the two image dimensions.
        var lpl = new ItemPool(Slices.Count, GetImageSize().First * GetImageSize().Second);

        ParallelRunner.TimedLoopWithStop(multiThreaded, true, LocalizedStrings.LocalizedText1223(), cancellationToken, 0, Slices.Count, (layerID, state) =>
        {
            var lr = (PngLayerImage)Slices[layerID];

            var path1 = lr.GetItems();
            var path2 = new List<Chunk>();
            // Outside Dual mode the first render gets all items and the second gets an empty list;
            // in Dual each gets the items of its material id.
            if (sliceType == PremixMode.Dual)
            {
                path1 = lr.GetItems().Where(i => i.GetMaterialId().Equals(FirstMaterialId())).ToList();
                path2 = lr.GetItems().Where(i => i.GetMaterialId().Equals(SecondMaterialId())).ToList();
            }

            lr.SetUseFilter(path1.Count > 0);
            lr.SetPreserveMetadata(path2.Count > 0);

            var timer = new Stopwatch();

            timer.Start();
            var resultSIU = lr.Render(lpl, path1, this, GetAntiAliasSamples(), visibleLayers);
            timer.Stop();
            // Timings are added with Interlocked because layers may render on several threads.
            Interlocked.Add(ref computeMilliseconds, timer.ElapsedMilliseconds);

            lr.SetImageData(resultSIU.Encode());
            WriteSlices(lr);

            // The first image must be saved as PNG data here, before the second render overwrites
            // the image data; WriteSlice later reads PNG data for the first folder and raw pixels
            // for the second.
            lr.SetPngData(lr.GetImageData());

            timer.Restart();
            resultSIU = lr.Render(lpl, path2, this, GetAntiAliasSamples(), visibleLayers);
            timer.Stop();
            Interlocked.Add(ref computeMilliseconds, timer.ElapsedMilliseconds);

            lr.SetImageData(resultSIU.Encode());
            WriteSlices(lr);
            lr.SetRawPixels(lr.GetImageData());
            // Image data is cleared, so only the two saved copies remain.
            lr.SetImageData(null);

            if (writeDuringSlicing)
            {
                timer.Restart();

                // Writing now lets the layer be disposed right away, and the time counts as
                // cleanup.
                WriteSlice(layerID);
                lr.Dispose();

                timer.Stop();
                Interlocked.Add(ref cleanupMilliseconds, timer.ElapsedMilliseconds);
            }

            resultSIU.Release(lpl, layerID);

            CleanMemoryPeriodically(layerID);
        });
    }

    public override void ApplySlices(List<BuildLayer> result)
    {
        PngLayerImage item;
        foreach (var outline in result)
        {
            // Each new layer's index is the current slice count, so indexes continue after slices
            // already present.
            item = new PngLayerImage(Slices.Count, outline.ZPositionMm, outline.ThicknessMm, null);
            item.AssignItems(outline.GetItems());
            Slices.Add(item);
        }
    }

    protected override void WriteSlice(int layerID)
    {
        PngLayerImage lre;
        // Looks up by LayerIndex, not by list position; a missing layer writes nothing.
        var facade = Slices.Where(i => i.LayerIndex == layerID).FirstOrDefault();

        if (facade == null)
            return;

        lre = (PngLayerImage)facade;

        if (lre.Filename == null)
        {
            // The file name is built once and reused, so both folders get the same name.
            lre.Filename = lre.DecorateName(GetSliceFileName(), this);
        }

        string firstSliceFilePath = firstFilePath + FileSystemHelper.GetSeparator() + lre.Filename;
        string secondSliceFilePath = secondFilePath + FileSystemHelper.GetSeparator() + lre.Filename;

        // Separate and Dual write the first image to the first folder and the second image to the
        // second; Alternating writes only the first image, even layers to the first folder and odd
        // to the second, so layer 3 goes to the second.
        if (sliceType == PremixMode.Separate)
        {
            lre.SetImageData(lre.GetPngData());
            using (var stream = new FileStream(firstSliceFilePath, FileMode.Create))
            {
                lre.WriteToStream(stream, this);
            }

            lre.SetImageData(lre.GetRawPixels());
            using (var stream = new FileStream(secondSliceFilePath, FileMode.Create))
            {
                lre.WriteToStream(stream, this);
            }
        }
        else if (sliceType == PremixMode.Alternating)
        {
            lre.SetImageData(lre.GetPngData());
            if (layerID % 2 == 0)
            {
                using (var stream = new FileStream(firstSliceFilePath, FileMode.Create))
                {
                    lre.WriteToStream(stream, this);
                }
            }
            else
            {
                using (var stream = new FileStream(secondSliceFilePath, FileMode.Create))
                {
                    lre.WriteToStream(stream, this);
                }
            }
        }
        else if (sliceType == PremixMode.Dual)
        {
            lre.SetImageData(lre.GetPngData());
            using (var stream = new FileStream(firstSliceFilePath, FileMode.Create))
            {
                lre.WriteToStream(stream, this);
            }

            lre.SetImageData(lre.GetRawPixels());
            using (var stream = new FileStream(secondSliceFilePath, FileMode.Create))
            {
                lre.WriteToStream(stream, this);
            }
        }
    }

    public override bool TryParseEntry(Stream stream, string fileName)
    {
        // Accepts an entry only when its lowercase extension matches one table string and its
        // lowercase name lacks another; true tells the caller the entry was read into a new slice.
        if (FileSystemHelper.GetLowerExtension(fileName).Equals(EncodedStringTable.LookupString(-2032512729)) && !fileName.ToLower().Contains(EncodedStringTable.LookupString(-2032627954)))
        {
            var entry = new PngCodec(0, 0f, 0f, fileName);
            entry.ReadStream(stream, this);
            Slices.Add(entry);
            return true;
        }

        return false;
    }
}
