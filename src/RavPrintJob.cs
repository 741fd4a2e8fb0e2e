using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FCore.objects;
using SkiaSharp;

/// <summary>
/// Writes each sliced layer as image files into two material folders under the output root. Mode
/// decides which image goes into which folder.
/// </summary>
internal sealed class RavPrintJob : ElementContext {
    public LayerMode Mode;

    private int maxEntries = 8;
    private Guid primaryProfileId = Guid.Empty;
    private Guid secondaryProfileId = Guid.Empty;
    private string primaryFolderName = ResourceStrings.GetString(1582561051);
    private string secondaryFolderName = ResourceStrings.GetString(1582439367);
    private string primaryFolder = string.Empty;
    private string secondaryFolder = string.Empty;

    /// <summary>
    /// Mode is set only when a pending print profile exists and the selected machine has more than
    /// one material. The same profile on both gives Batch and different profiles give Dual.
    /// Otherwise Mode keeps its default value.
    /// </summary>
    public RavPrintJob(string path, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile printProfile, SKBitmap preview, int layerCount, float scale) : base(machine, printProfile, path) {
        SetExported(true);
        JobLayerCount = layerCount;

        SetPrimaryProfileId(AppSettings.GetPrintProfile().PId);
        if (AppSettings.PendingPrintProfile != null) {
            if (AppSettings.GetSelectedMachine().MaterialCount > 1) {
                SetSecondaryProfileId(AppSettings.PendingPrintProfile.PId);
                if (GetPrimaryProfileId().Equals(GetSecondaryProfileId()))
                    Mode = LayerMode.Batch;
                else
                    Mode = LayerMode.Dual;
            }
        }
        primaryFolder = Path + FileUtils.GetDirectorySeparator() + primaryFolderName;
        secondaryFolder = Path + FileUtils.GetDirectorySeparator() + secondaryFolderName;

        // Dual slicing splits contours by profile id, so every model and part needs a profile id
        // before slicing.
        if (Mode == LayerMode.Dual)
            ApplyDefaultPrintProfiles();
    }

    public RavPrintJob(string path) : base(path) {
        SetExported(true);
    }

    public int GetMaxEntries() {
        return maxEntries;
    }

    public void SetMaxEntries(int value) {
        maxEntries = value;
    }

    public Guid GetPrimaryProfileId() {
        return primaryProfileId;
    }

    public void SetPrimaryProfileId(Guid value) {
        primaryProfileId = value;
    }

    public Guid GetSecondaryProfileId() {
        return secondaryProfileId;
    }

    public void SetSecondaryProfileId(Guid value) {
        secondaryProfileId = value;
    }

    /// <summary>
    /// Fills in only empty profile ids and leaves chosen ones alone. Models get the primary
    /// profile. Parts get the primary profile when IsCompatible() is true and the pending one
    /// otherwise. Does nothing unless a pending profile exists and the machine has more than one
    /// material.
    /// </summary>
    public static void ApplyDefaultPrintProfiles() {
        Guid primaryId = AppSettings.GetPrintProfile().PId;
        if (AppSettings.PendingPrintProfile != null) {
            if (AppSettings.GetSelectedMachine().MaterialCount > 1) {
                Guid secondaryId = AppSettings.PendingPrintProfile.PId;


                foreach (RenderContext model in AppSettings.LoadedModels) {
                    var modelProfileId = model.PrintProfileId;
                    if (modelProfileId.Equals(Guid.Empty))
                        model.PrintProfileId = primaryId;

                    foreach (ChildItem child in model.GetChildren()) {
                        var childProfileId = child.PrintProfileId;
                        if (childProfileId.Equals(Guid.Empty)) {
                            if (child.IsCompatible())
                                child.PrintProfileId = primaryId;
                            else
                                child.PrintProfileId = secondaryId;
                        }
                    }
                }
            }
        }
    }

    public override string GetRootPath() {
        return Path;
    }

    /// <summary>
    /// Both folders are created in every mode. Single and Dual write into both, and Batch
    /// alternates between them.
    /// </summary>
    public override void CreateDirectories() {
        base.CreateDirectories();

        var primaryPath = Path + FileUtils.GetDirectorySeparator() + primaryFolderName;
        var secondaryPath = Path + FileUtils.GetDirectorySeparator() + secondaryFolderName;

        System.IO.Directory.CreateDirectory(primaryPath);
        System.IO.Directory.CreateDirectory(secondaryPath);
    }

    public override void RenderLayers(List<HandlerBase> handlers, List<LayerSetting> layerSettings, bool writeOutput, Func<bool> isCancelled) {
        bool useMultiThread = true;

        // Writing output turns multithreading off when IsExported() is false, and the settings flag can
        // turn it off as well.
        if (writeOutput)
            if (!IsExported())
                useMultiThread = false;
        
        if (!AppSettings.GetSettings().CPUSlicingMultiThreaded)
            useMultiThread = false;

        // One buffer is shared by all iterations, each passing its own layer index.
        ChunkHeader buffer = new ChunkHeader(Slices.Count, GetImageSize().Width * GetImageSize().Height);
        
        ParallelRunner.TimedLoopWithStop(useMultiThread, true, ResourceStrings2.mws(), isCancelled, 0, Slices.Count, (index, loopState) => {
            PngImageFormat layer = (PngImageFormat)Slices[index];

            TakeExposureSteps(handlers);
            var sw = new Stopwatch();

            List<Contour> models = layer.GetItems();
            List<Contour> rightSide = new List<Contour>();

            // Outside Dual mode every contour goes into the first image, and the second image is
            // built from an empty list. In Dual mode a contour matching neither profile id lands
            // in neither image.
            if (Mode == LayerMode.Dual) {
                models = layer.GetItems().Where(m => m.GetGroupId().Equals(GetPrimaryProfileId())).ToList();
                rightSide = layer.GetItems().Where(m => m.GetGroupId().Equals(GetSecondaryProfileId())).ToList();
            }
            layer.SetHasAlpha(models.Count > 0);
            layer.SetIsInterlaced(rightSide.Count > 0);


            sw.Start();
            var leftSide = layer.ProcessLayer(buffer, models, this, GetColorType(), exposureSteps); 
            sw.Stop();
            // Interlocked is needed because iterations can run in parallel and add to the same
            // totals.
            System.Threading.Interlocked.Add(ref renderMilliseconds, sw.ElapsedMilliseconds);
            // ImageData is one slot reused for both images. The first result is kept in DataBytes
            // and the second in AuxBytes. The slot is then cleared so WriteLayer refills it from
            // those stores.
            layer.SetImageData(leftSide.GetPixels());
            ApplyRemainingSteps(layer);
            layer.SetDataBytes(layer.GetImageData());

            sw.Restart();
            var rightSID = layer.ProcessLayer(buffer, rightSide, this, GetColorType(), exposureSteps);
            sw.Stop();
            System.Threading.Interlocked.Add(ref renderMilliseconds, sw.ElapsedMilliseconds);
            layer.SetImageData(rightSID.GetPixels());
            ApplyRemainingSteps(layer);
            layer.SetAuxBytes(layer.GetImageData());
            layer.SetImageData(null);

            if (writeOutput) {
                sw.Restart();
                WriteLayer(index);
                layer.Dispose();
                sw.Stop();
                System.Threading.Interlocked.Add(ref writeMilliseconds, sw.ElapsedMilliseconds);
            }
            rightSID.CopyFrom(buffer, index);
            CleanMemoryPeriodically(index);
        });
    }

    /// <summary>
    /// Each new layer takes the current list count as its index, so indices continue after any
    /// layers already present.
    /// </summary>
    public override void ConvertLayers(List<Layer> sourceLayers) {
        foreach (Layer sourceLayer in sourceLayers) {
            PngImageFormat layer = new PngImageFormat(Slices.Count, sourceLayer.PositionZMm, sourceLayer.ThicknessMm, null);
            layer.AssignItems(sourceLayer.GetItems());
            Slices.Add(layer);
        }
    }

    /// <summary>
    /// Layers are looked up by LayerIndex, not by list position, and an unknown index writes
    /// nothing. The filename is built from the token template once and then kept on the layer.
    /// </summary>
    protected override void WriteLayer(int index) {
        var found = Slices.Where(n => n.LayerIndex == index).FirstOrDefault();
        
        if (found == null)
            return;

        var layer = (PngImageFormat)found;

        if(layer.Filename == null)
            layer.Filename = layer.ReplaceTokens(GetLayerFileNamePattern(), this);

        var primaryFile = primaryFolder + FileUtils.GetDirectorySeparator() + layer.Filename;
        var secondaryFile = secondaryFolder + FileUtils.GetDirectorySeparator() + layer.Filename;

        // Single writes both images under the same filename. FileMode.Create replaces any existing
        // file.
        if (Mode == LayerMode.Single) {
            layer.SetImageData(layer.GetDataBytes());
            using (var fs = new FileStream(primaryFile, FileMode.Create))
                layer.Deserialize(fs, this);


            layer.SetImageData(layer.GetAuxBytes());
            using (var fs = new FileStream(secondaryFile, FileMode.Create))
                layer.Deserialize(fs, this);
        } else if (Mode == LayerMode.Batch) {
            layer.SetImageData(layer.GetDataBytes());
            // Batch writes only the first image and alternates folders by layer: layers 0, 2, 4 go
            // to the primary folder and 1, 3 to the secondary.
            if (index%2 == 0) {
                using (var fs = new FileStream(primaryFile, FileMode.Create))
                    layer.Deserialize(fs, this);
            }
            else {
                using (var fs = new FileStream(secondaryFile, FileMode.Create))
                    layer.Deserialize(fs, this);
            }
        } else if (Mode == LayerMode.Dual) {
            layer.SetImageData(layer.GetDataBytes());
            using (var fs = new FileStream(primaryFile, FileMode.Create))
                layer.Deserialize(fs, this);

            layer.SetImageData(layer.GetAuxBytes());
            using (var fs = new FileStream(secondaryFile, FileMode.Create))
                layer.Deserialize(fs, this);
        }
    }

    public override bool TryImport(Stream stream, string fileName) {
        // Claims a file only when its lowercase extension matches and its lowercase name lacks the
        // excluded fragment. The stream is read only on a match.
        if(FileUtils.GetLowerExtension(fileName).Equals(ResourceStrings.GetString(1582500438)) && !fileName.ToLower().Contains(ResourceStrings.GetString(1582402523))){
            var codec = new PngImageFormat(0, 0f, 0f, fileName);
            codec.ReadRecord(stream, this);

            Slices.Add(codec);
            return true;
        }

        return false;
    }
}
