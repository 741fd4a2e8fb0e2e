/*
 * Reads and writes CTB files by passing a header of print settings, preview images and per-layer
 * data through the FCtbWriter and FCtbReader interop objects. For export, the long constructor
 * turns machine and profile settings into the properties. OpenOutput then writes the header and
 * previews, Slices_Convert and WriteItemAt deliver the layers, and CloseStreams post-processes and
 * disposes the writer. For import, the path-only constructor is followed by ProcessLayers, which
 * runs ReadFile, AddLayer for each layer, and FinishRead. ReadFile copies the header back into the
 * same properties and decodes the previews. The properties are the state both paths share:
 * OpenOutput and ReadFile map each FCtbFileHead field to its matching property, and IsMirror is
 * not among them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CtbSdkInterop;
using SkiaSharp;

/// <summary>
/// Holds every CTB header value as a property, so one object serves the write path, where values
/// come from the machine and profile, and the read path, where values come from the file header.
/// </summary>
internal sealed class CtbExportJob : FileFormatBase
{
    /// <summary>
    /// Each property below is a plain backing field with attributes. The initializers are only
    /// fallbacks: the export constructor overwrites most of them from the machine and profile, and
    /// ReadFile overwrites the same ones from the file header.
    /// </summary>
    private float m_machineSizeX = 68.04f;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("machineSizeX", null, null)]
    public float MachineSizeX
    {
        get
        {
            return this.m_machineSizeX;
        }
        set
        {
            this.m_machineSizeX = value;
        }
    }
    private float m_machineSizeY = 120.96f;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("machineSizeY", null, null)]
    public float MachineSizeY
    {
        get
        {
            return this.m_machineSizeY;
        }
        set
        {
            this.m_machineSizeY = value;
        }
    }
    private float m_machineSizeZ = 150.0f;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("machineSizeZ", null, null)]
    public float MachineSizeZ
    {
        get
        {
            return this.m_machineSizeZ;
        }
        set
        {
            this.m_machineSizeZ = value;
        }
    }
    /// <summary>
    /// On import, LayerHeight also sets every layer's thickness and Z position in AddLayer.
    /// </summary>
    private float m_layerHeight = 0.05f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("layerHeight", null, null)]
    public float LayerHeight
    {
        get
        {
            return this.m_layerHeight;
        }
        set
        {
            this.m_layerHeight = value;
        }
    }
    /// <summary>
    /// Exposure and rest times are the profile's values divided by 1000; for example, an
    /// ExposureTime of 6000 becomes 6.0 here.
    /// </summary>
    private float m_normalLayerExposureTime = 6.0f;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("normalLayerExposureTime", null, null)]
    public float NormalLayerExposureTime
    {
        get
        {
            return this.m_normalLayerExposureTime;
        }
        set
        {
            this.m_normalLayerExposureTime = value;
        }
    }
    private float m_bottomLayerExposureTime = 50.0f;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("bottomLayerExposureTime", null, null)]
    public float BottomLayerExposureTime
    {
        get
        {
            return this.m_bottomLayerExposureTime;
        }
        set
        {
            this.m_bottomLayerExposureTime = value;
        }
    }
    private float m_bottomLayerLiftHeight = 5.0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("bottomLayerLiftHeight", null, null)]
    public float BottomLayerLiftHeight
    {
        get
        {
            return this.m_bottomLayerLiftHeight;
        }
        set
        {
            this.m_bottomLayerLiftHeight = value;
        }
    }
    private float m_bottomLayerLiftSpeed = 65.0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("bottomLayerLiftSpeed", null, null)]
    public float BottomLayerLiftSpeed
    {
        get
        {
            return this.m_bottomLayerLiftSpeed;
        }
        set
        {
            this.m_bottomLayerLiftSpeed = value;
        }
    }
    private float m_normalLayerLiftHeight = 5.0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("normalLayerLiftHeight", null, null)]
    public float NormalLayerLiftHeight
    {
        get
        {
            return this.m_normalLayerLiftHeight;
        }
        set
        {
            this.m_normalLayerLiftHeight = value;
        }
    }
    private float m_normalLayerLiftSpeed = 65.0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("normalLayerLiftSpeed", null, null)]
    public float NormalLayerLiftSpeed
    {
        get
        {
            return this.m_normalLayerLiftSpeed;
        }
        set
        {
            this.m_normalLayerLiftSpeed = value;
        }
    }
    private float m_normalLayerDropSpeed = 150.0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("normalLayerDropSpeed", null, null)]
    public float NormalLayerDropSpeed
    {
        get
        {
            return this.m_normalLayerDropSpeed;
        }
        set
        {
            this.m_normalLayerDropSpeed = value;
        }
    }
    /// <summary>
    /// Volume is the total slice height divided by 1000. The constructor derives Weight and Price
    /// from it.
    /// </summary>
    private float m_volume;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("volume", null, null)]
    public float Volume
    {
        get
        {
            return this.m_volume;
        }
        set
        {
            this.m_volume = value;
        }
    }
    private float m_weight;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("weight", null, null)]
    public float Weight
    {
        get
        {
            return this.m_weight;
        }
        set
        {
            this.m_weight = value;
        }
    }
    private float m_price;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("price", null, null)]
    public float Price
    {
        get
        {
            return this.m_price;
        }
        set
        {
            this.m_price = value;
        }
    }
    /// <summary>
    /// The export constructor forces both light-off times to 0, so Slices_Convert passes 0 to every
    /// exported layer unless these are changed after construction.
    /// </summary>
    private float m_normalLayerLightOffTime = 0f;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("normalLayerLightOffTime", null, null)]
    public float NormalLayerLightOffTime
    {
        get
        {
            return this.m_normalLayerLightOffTime;
        }
        set
        {
            this.m_normalLayerLightOffTime = value;
        }
    }
    private float m_bottomLayerLightOffTime = 0f;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("bottomLayerLightOffTime", null, null)]
    public float BottomLayerLightOffTime
    {
        get
        {
            return this.m_bottomLayerLightOffTime;
        }
        set
        {
            this.m_bottomLayerLightOffTime = value;
        }
    }
    /// <summary>
    /// The export constructor sets both PWM values to 255, and OpenOutput copies them to the header
    /// unchanged.
    /// </summary>
    private short m_normalLayerPWM = 255;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("normalLayerPWM", null, null)]
    public short NormalLayerPWM
    {
        get
        {
            return this.m_normalLayerPWM;
        }
        set
        {
            this.m_normalLayerPWM = value;
        }
    }
    private short m_bottomLayerPWM = 255;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("bottomLayerPWM", null, null)]
    public short BottomLayerPWM
    {
        get
        {
            return this.m_bottomLayerPWM;
        }
        set
        {
            this.m_bottomLayerPWM = value;
        }
    }
    /// <summary>
    /// The fields ending in 2 hold the second lift and drop stage. The constructor fills them only
    /// when the profile uses two-stage lifting and sets all of them to 0 otherwise.
    /// </summary>
    private float m_bottomLayerLiftHeight2 = 0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("bottomLayerLiftHeight2", null, null)]
    public float BottomLayerLiftHeight2
    {
        get
        {
            return this.m_bottomLayerLiftHeight2;
        }
        set
        {
            this.m_bottomLayerLiftHeight2 = value;
        }
    }
    private float m_bottomLayerLiftSpeed2 = 0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("bottomLayerLiftSpeed2", null, null)]
    public float BottomLayerLiftSpeed2
    {
        get
        {
            return this.m_bottomLayerLiftSpeed2;
        }
        set
        {
            this.m_bottomLayerLiftSpeed2 = value;
        }
    }
    private float m_normalLayerLiftHeight2 = 0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("normalLayerLiftHeight2", null, null)]
    public float NormalLayerLiftHeight2
    {
        get
        {
            return this.m_normalLayerLiftHeight2;
        }
        set
        {
            this.m_normalLayerLiftHeight2 = value;
        }
    }
    private float m_normalLayerLiftSpeed2 = 0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("normalLayerLiftSpeed2", null, null)]
    public float NormalLayerLiftSpeed2
    {
        get
        {
            return this.m_normalLayerLiftSpeed2;
        }
        set
        {
            this.m_normalLayerLiftSpeed2 = value;
        }
    }
    private float m_normalLayerDropHeight2 = 0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("normalLayerDropHeight2", null, null)]
    public float NormalLayerDropHeight2
    {
        get
        {
            return this.m_normalLayerDropHeight2;
        }
        set
        {
            this.m_normalLayerDropHeight2 = value;
        }
    }
    private float m_normalLayerDropSpeed2 = 0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("normalLayerDropSpeed2", null, null)]
    public float NormalLayerDropSpeed2
    {
        get
        {
            return this.m_normalLayerDropSpeed2;
        }
        set
        {
            this.m_normalLayerDropSpeed2 = value;
        }
    }
    private float m_bottomLayerDropSpeed = 150.0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("bottomLayerDropSpeed", null, null)]
    public float BottomLayerDropSpeed
    {
        get
        {
            return this.m_bottomLayerDropSpeed;
        }
        set
        {
            this.m_bottomLayerDropSpeed = value;
        }
    }
    private float m_bottomLayerDropSpeed2 = 0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("bottomLayerDropSpeed2", null, null)]
    public float BottomLayerDropSpeed2
    {
        get
        {
            return this.m_bottomLayerDropSpeed2;
        }
        set
        {
            this.m_bottomLayerDropSpeed2 = value;
        }
    }
    private float m_bottomLayerDropHeight2 = 0f;
    [LocalizedCategory("Movement")]
    [PropertyInfo("bottomLayerDropHeight2", null, null)]
    public float BottomLayerDropHeight2
    {
        get
        {
            return this.m_bottomLayerDropHeight2;
        }
        set
        {
            this.m_bottomLayerDropHeight2 = value;
        }
    }
    private float m_restTimeBeforeLift = 0f;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("restTimeBeforeLift", null, null)]
    public float RestTimeBeforeLift
    {
        get
        {
            return this.m_restTimeBeforeLift;
        }
        set
        {
            this.m_restTimeBeforeLift = value;
        }
    }
    private float m_restTimeAfterRetract = 0f;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("restTimeAfterRetract", null, null)]
    public float RestTimeAfterRetract
    {
        get
        {
            return this.m_restTimeAfterRetract;
        }
        set
        {
            this.m_restTimeAfterRetract = value;
        }
    }
    private float m_restTimeAfterLift = 0f;
    [LocalizedCategory("Exposure")]
    [PropertyInfo("restTimeAfterLift", null, null)]
    public float RestTimeAfterLift
    {
        get
        {
            return this.m_restTimeAfterLift;
        }
        set
        {
            this.m_restTimeAfterLift = value;
        }
    }
    private short m_transitionLayerNum = 0;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("transitionLayerNum", null, null)]
    public short TransitionLayerNum
    {
        get
        {
            return this.m_transitionLayerNum;
        }
        set
        {
            this.m_transitionLayerNum = value;
        }
    }
    /// <summary>
    /// Slices_Convert compares each new layer's index with this count; layers whose index is below
    /// it get the bottom light-off time.
    /// </summary>
    private uint m_bottomLayerNum = 8;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("bottomLayerNum", null, null)]
    public uint BottomLayerNum
    {
        get
        {
            return this.m_bottomLayerNum;
        }
        set
        {
            this.m_bottomLayerNum = value;
        }
    }
    private uint m_resolutionX = 1440;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("resolutionX", null, null)]
    public uint ResolutionX
    {
        get
        {
            return this.m_resolutionX;
        }
        set
        {
            this.m_resolutionX = value;
        }
    }
    private uint m_resolutionY = 2560;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("resolutionY", null, null)]
    public uint ResolutionY
    {
        get
        {
            return this.m_resolutionY;
        }
        set
        {
            this.m_resolutionY = value;
        }
    }
    /// <summary>
    /// This must be set before SetLogging runs, because SetLogging sizes the set of disk cache
    /// folders from it.
    /// </summary>
    private uint m_totalLayerNum = 0;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("totalLayerNum", null, null)]
    public uint TotalLayerNum
    {
        get
        {
            return this.m_totalLayerNum;
        }
        set
        {
            this.m_totalLayerNum = value;
        }
    }
    private uint m_printTime = 0;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("printTime", null, null)]
    public uint PrintTime
    {
        get
        {
            return this.m_printTime;
        }
        set
        {
            this.m_printTime = value;
        }
    }
    private bool m_isMirror = false;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("isMirror", null, null)]
    public bool IsMirror
    {
        get
        {
            return this.m_isMirror;
        }
        set
        {
            this.m_isMirror = value;
        }
    }
    private string m_machineType = string.Empty;
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfo("machineType", null, null)]
    public string MachineType
    {
        get
        {
            return this.m_machineType;
        }
        set
        {
            this.m_machineType = value;
        }
    }
    /// <summary>
    /// Created by OpenOutput and disposed in CloseStreams; set back to null if Open fails.
    /// </summary>
    [Browsable(false)]
    private FCtbWriter ctb_writer = null;
    /// <summary>
    /// Created by ReadFile and disposed in FinishRead; set back to null if Open fails.
    /// </summary>
    [Browsable(false)]
    private FCtbReader ctb_reader = null;
    /// <summary>
    /// Bottom-layer timings taken from the profile in the export constructor, each divided by 1000.
    /// </summary>
    [Browsable(false)]
    public float BottomLightOffTime = 0;
    [Browsable(false)]
    public float BottomRestTimeBeforeLift = 0;
    [Browsable(false)]
    public float BottomRestTimeAfterLift = 0;
    /// <summary>
    /// Set only by SetLogging and passed to every CtbLayer this class creates, telling the layer
    /// whether to use the disk cache folder.
    /// </summary>
    private bool UsedDiskCacheLayerModeIsAlways;
    /// <summary>
    /// Number of layers per disk cache subfolder. It is static, so a change affects every job, and
    /// it must not be 0 because SetLogging divides by it.
    /// </summary>
    public static int LayerLogInterval = 30;
    /// <summary>
    /// Export constructor: builds the previews and converts machine and profile settings into
    /// header values, with SetLogging run last.
    /// </summary>
    public CtbExportJob(string filename, FCore.pelleria.Machine currentMachine, FCore.pelleria.PrintProfile currentPrintProfile, SKBitmap previewbitmap, int nrOfSlices, float totalSliceHeight) : base(currentMachine, currentPrintProfile, filename)
    {
        SetAddPngFiles(false);
        AddTitleAndZipFile(filename, ResourceStrings.GetString(1582535268));
        // Two previews are made from the same bitmap, 400x300 first and then 200x125. OpenOutput
        // sends them to the writer in this list order.
        GetBitmaps().Add(BitmapHelpers.ResizeBitmap(previewbitmap, 400, 300));
        GetBitmaps().Add(BitmapHelpers.ResizeBitmap(previewbitmap, 200, 125));
        MachineSizeX = currentMachine.SizeX;
        MachineSizeY = currentMachine.SizeY;
        MachineSizeZ = currentMachine.SizeZ;
        LayerHeight = currentPrintProfile.GetCalculatedLayerThickness();
        NormalLayerExposureTime = currentPrintProfile.ExposureTime / 1000.0f;
        BottomLayerExposureTime = currentPrintProfile.ExposureTimeBottom / 1000.0f;
        NormalLayerLiftHeight = currentPrintProfile.ZLiftDistance;
        // With two-stage lifting, the first-stage lift height includes the fast distance (5 plus 3
        // gives 8), and the drop speed is replaced by the fast retract speed.
        if (currentPrintProfile.TwoStageLifting)
            NormalLayerLiftHeight += currentPrintProfile.ZLiftDistanceFast;
        NormalLayerLiftSpeed = currentPrintProfile.ZLiftSpeed;
        NormalLayerDropSpeed = currentPrintProfile.ZLiftSpeedRetract;
        if (currentPrintProfile.TwoStageLifting)
            NormalLayerDropSpeed = currentPrintProfile.ZLiftSpeedRetractFast;
        BottomLayerLiftHeight = currentPrintProfile.ZLiftDistanceBottom;
        if (currentPrintProfile.TwoStageLifting)
            BottomLayerLiftHeight += currentPrintProfile.ZLiftDistanceFastBottom;
        BottomLayerLiftSpeed = currentPrintProfile.ZLiftSpeedBottom;
        BottomLayerDropSpeed = currentPrintProfile.ZLiftSpeedRetractBottom;
        if (currentPrintProfile.TwoStageLifting)
            BottomLayerDropSpeed = currentPrintProfile.ZLiftSpeedRetractFastBottom;
        // Worked example: totalSliceHeight 25000 gives Volume 25, a Density of 1.1 gives Weight
        // 27.5, and a Cost of 40 gives Price 40 / 1000 * 25 = 1.0.
        Volume = totalSliceHeight / 1000.0f;
        Weight = currentPrintProfile.Density * Volume;
        Price = currentPrintProfile.Cost / 1000.0f * Volume;
        NormalLayerLightOffTime = 0f;
        BottomLayerLightOffTime = 0f;
        NormalLayerPWM = 255;
        BottomLayerPWM = 255;
        // In this branch the second-stage drop speeds take the regular retract speeds, while the
        // first-stage drop speeds above took the fast ones.
        if (currentPrintProfile.TwoStageLifting)
        {
            NormalLayerLiftHeight2 = currentPrintProfile.ZLiftDistanceFast;
            NormalLayerLiftSpeed2 = currentPrintProfile.ZLiftSpeedFast;
            NormalLayerDropHeight2 = currentPrintProfile.ZLiftDistanceRetractSlow;
            NormalLayerDropSpeed2 = currentPrintProfile.ZLiftSpeedRetract;
            BottomLayerLiftHeight2 = currentPrintProfile.ZLiftDistanceFastBottom;
            BottomLayerLiftSpeed2 = currentPrintProfile.ZLiftSpeedFastBottom;
            BottomLayerDropSpeed2 = currentPrintProfile.ZLiftSpeedRetractBottom;
            BottomLayerDropHeight2 = currentPrintProfile.ZLiftDistanceRetractSlowBottom;
        }
        else
        {
            NormalLayerLiftHeight2 = 0;
            NormalLayerLiftSpeed2 = 0;
            NormalLayerDropHeight2 = 0;
            NormalLayerDropSpeed2 = 0;
            BottomLayerLiftHeight2 = 0;
            BottomLayerLiftSpeed2 = 0;
            BottomLayerDropSpeed2 = 0;
            BottomLayerDropHeight2 = 0;
        }
        RestTimeAfterRetract = currentPrintProfile.ExposureOffTimeBetweenLayers / 1000.0f;
        RestTimeBeforeLift = currentPrintProfile.RestTimeBeforeLift / 1000.0f;
        RestTimeAfterLift = currentPrintProfile.RestTimeAfterLift / 1000.0f;
        BottomLightOffTime = currentPrintProfile.ExposureOffTimeBetweenLayersBottom / 1000.0f;
        BottomRestTimeBeforeLift = currentPrintProfile.RestTimeBeforeLiftBottom / 1000.0f;
        BottomRestTimeAfterLift = currentPrintProfile.RestTimeAfterLiftBottom / 1000.0f;
        TransitionLayerNum = (short)currentPrintProfile.TransitionLayers;
        BottomLayerNum = (uint)currentPrintProfile.ExposureNrOfBottomLayers;
        ResolutionX = (uint)currentMachine.PixelsX;
        ResolutionY = (uint)currentMachine.PixelsY;
        TotalLayerNum = (uint)nrOfSlices;
        // The print time comes from the profile's own estimate for this machine and slice count,
        // cast to uint.
        PrintTime = (uint)currentPrintProfile.CalculatedTotalTimeInSeconds(currentMachine, nrOfSlices);
        MachineType = currentMachine.Name;
        // Runs last because SetLogging reads TotalLayerNum, which is assigned just above.
        SetLogging(ShouldUseDiskCache(nrOfSlices));
    }
    /// <summary>
    /// Import constructor: every property keeps its default until ReadFile fills it from the file
    /// header.
    /// </summary>
    public CtbExportJob(string filepath):base(filepath)
    {
    }
    /// <summary>
    /// Always turns the disk cache on and None turns it off. Any other mode turns it on only above
    /// 500 slices, so 500 returns false and 501 returns true.
    /// </summary>
    public bool ShouldUseDiskCache(int nrOfSlices)
    {
        if (AppSettings.GetInstance().SliceDiskCacheMode == FCore.pelleria.SliceDiskCacheMode.Always)
            return true;
        else if (AppSettings.GetInstance().SliceDiskCacheMode == FCore.pelleria.SliceDiskCacheMode.None)
            return false;

        return nrOfSlices > 500;
    }

    /// <summary>
    /// Wraps each input layer in a CtbLayer, in list order. Indices are numbered from the current
    /// Slices.Count, so a second call continues the sequence instead of restarting at 0.
    /// </summary>
    public override void Slices_Convert(List<Layer> slices25D)
    {
        float lightOffTime;
        foreach (var layer in slices25D)
        {
            // With BottomLayerNum 8, layers 0 to 7 get the bottom light-off time and layer 8
            // onward gets the normal one.
            if (Slices.Count < BottomLayerNum)
                lightOffTime = BottomLayerLightOffTime;
            else
                lightOffTime = NormalLayerLightOffTime;
            CtbLayer ctbLayer = new CtbLayer(Slices.Count, layer.ZPosition, layer.Thickness, layer.ExposureTimeSeconds, lightOffTime, GetDiskCacheFolder(), UsedDiskCacheLayerModeIsAlways);
            // The layer's 2.5D data is supplied right after construction, before the layer joins
            // Slices.
            ctbLayer.SupplyLayer25DData(layer.GetData25D());
            Slices.Add(ctbLayer);
        }
    }
    /// <summary>
    /// Despite its name, this stores the disk cache flag. When the flag is on, it also creates the
    /// cache folder and one numbered subfolder for each LayerLogInterval layers.
    /// </summary>
    public void SetLogging(bool useCache)
    {
        UsedDiskCacheLayerModeIsAlways = useCache;
        if (UsedDiskCacheLayerModeIsAlways)
        {
            DebugTrace.CreateDirectory(GetDiskCacheFolder().ToString());
            // Integer division plus one: 95 layers with an interval of 30 gives 95 / 30 + 1 = 4
            // folders, numbered 0 to 3. With 0 layers, one folder is still created.
            int folderCount = (int)TotalLayerNum / LayerLogInterval + 1;
            for (int i = 0; i < folderCount; i++)
            {
                DebugTrace.CreateDirectory(GetDiskCacheFolder().ToString() + FileUtils.GetDirectorySeparator() + i.ToString() + FileUtils.GetDirectorySeparator());
            }
        }
    }
    /// <summary>
    /// Writes the header and the preview images. The layers and the final PostProcess happen later,
    /// in CloseStreams.
    /// </summary>
    public override void OpenOutput()
    {
        // Any existing file at the output path is removed before the writer opens it.
        if (File.Exists(FilePathCTB))
        {
            File.Delete(FilePathCTB);
        }
        ctb_writer = new FCtbWriter();
        // The result of Open is logged, and if it failed, the steps below do not run.
        bool IsTrue = ctb_writer.Open(FilePathCTB);
        DebugDrawing.LogDebugMessage(@"Open FilePathCTB: " + FilePathCTB + @" flag = " + IsTrue.ToString());
        if (!IsTrue)
        {
            ctb_writer.Dispose();
            ctb_writer = null;
            throw new IOException(@"Cannot open file for writing: " + FilePathCTB);
        }
        // The header is filled from the properties and passed to PreTreatment before the using
        // block disposes it. The PreTreatment result is only logged, and the method continues
        // either way.
        using (CtbSdkInterop.FCtbFileHead ctbFileHead = new CtbSdkInterop.FCtbFileHead())
        {
            ctbFileHead.machineSizeX = MachineSizeX;
            ctbFileHead.machineSizeY = MachineSizeY;
            ctbFileHead.machineSizeZ = MachineSizeZ;
            ctbFileHead.layerHeight = LayerHeight;
            ctbFileHead.normalLayerExposureTime = NormalLayerExposureTime;
            ctbFileHead.bottomLayerExposureTime = BottomLayerExposureTime;
            ctbFileHead.bottomLayerLiftHeight = BottomLayerLiftHeight;
            ctbFileHead.bottomLayerLiftSpeed = BottomLayerLiftSpeed;
            ctbFileHead.normalLayerLiftHeight = NormalLayerLiftHeight;
            ctbFileHead.normalLayerLiftSpeed = NormalLayerLiftSpeed;
            ctbFileHead.normalLayerDropSpeed = NormalLayerDropSpeed;
            ctbFileHead.volume = Volume;
            ctbFileHead.weight = Weight;
            ctbFileHead.price = Price;
            ctbFileHead.normalLayerLightOffTime = NormalLayerLightOffTime;
            ctbFileHead.bottomLayerLightOffTime = BottomLayerLightOffTime;
            ctbFileHead.normalLayerPWM = NormalLayerPWM;
            ctbFileHead.bottomLayerPWM = BottomLayerPWM;
            ctbFileHead.bottomLayerLiftHeight2 = BottomLayerLiftHeight2;
            ctbFileHead.bottomLayerLiftSpeed2 = BottomLayerLiftSpeed2;
            ctbFileHead.normalLayerLiftHeight2 = NormalLayerLiftHeight2;
            ctbFileHead.normalLayerLiftSpeed2 = NormalLayerLiftSpeed2;
            ctbFileHead.normalLayerDropHeight2 = NormalLayerDropHeight2;
            ctbFileHead.normalLayerDropSpeed2 = NormalLayerDropSpeed2;
            ctbFileHead.bottomLayerDropSpeed = BottomLayerDropSpeed;
            ctbFileHead.bottomLayerDropSpeed2 = BottomLayerDropSpeed2;
            ctbFileHead.bottomLayerDropHeight2 = BottomLayerDropHeight2;
            ctbFileHead.restTimeBeforeLift = RestTimeBeforeLift;
            ctbFileHead.restTimeAfterRetract = RestTimeAfterRetract;
            ctbFileHead.restTimeAfterLift = RestTimeAfterLift;
            ctbFileHead.transitionLayerNum = TransitionLayerNum;
            ctbFileHead.bottomLayerNum = BottomLayerNum;
            ctbFileHead.resolutionX = ResolutionX;
            ctbFileHead.resolutionY = ResolutionY;
            ctbFileHead.totalLayerNum = TotalLayerNum;
            ctbFileHead.printTime = PrintTime;
            ctbFileHead.MachineType = MachineType;
            bool flag = ctb_writer.PreTreatment(ctbFileHead);
            DebugDrawing.LogDebugMessage(@"PreTreatment : " + flag.ToString());
        }

        List<CtbSdkInterop.FCtbPrevImageData> ctbPrevImageDatas = new List<CtbSdkInterop.FCtbPrevImageData>();
        foreach (var bitmap in GetBitmaps())
        {
            // Each preview's pixel bytes are split by SplitRgb555Runs into a length part (Item1)
            // and a color part (Item2). Together with the bitmap's width and height, these fill
            // one preview record.
            var colorResult = PixelRunCodec.SplitRgb555Runs(BitmapHelpers.GetPixelBytes(bitmap, false), true);
            CtbSdkInterop.FCtbPrevImageData ctbPrevImageData = new CtbSdkInterop.FCtbPrevImageData();
            ctbPrevImageData.ImageDataLength = colorResult.Item1;
            ctbPrevImageData.ImageDataColor = colorResult.Item2;
            ctbPrevImageData.ImageWidth = (uint)bitmap.Width;
            ctbPrevImageData.ImageHeight = (uint)bitmap.Height;
            ctbPrevImageDatas.Add(ctbPrevImageData);
        }
        // All previews go to the writer in one call. The records are then disposed in turn, and
        // the Preview result is only logged.
        bool IsTrue_Preview = ctb_writer.Preview(ctbPrevImageDatas);
        foreach (var ctbPrevImageData in ctbPrevImageDatas)
        {
            ctbPrevImageData.Dispose();
        }
        DebugDrawing.LogDebugMessage(@"Preview: " + IsTrue_Preview.ToString());
    }

    protected override void WriteToStream(Stream reader)
    {

    }

    protected override void WriteItemAt(int layerIndex)
    {
        // Finds the slice whose Index matches by a linear search, taking the first match. If none
        // matches, nothing is written and no error is raised.
        CtbLayer ctbLayer = (CtbLayer)Slices.FirstOrDefault(x => x.Index == layerIndex);
        if (ctbLayer == null)
        {
            return;
        }
        // The layer is given the output stream and this job.
        ctbLayer.Deserialize(oStream, this);
    }

    public override void CloseStreams()
    {
        // Reports progress as complete, LayerCount of LayerCount, before PostProcess runs.
        ProgressReporter.Report(LayerCount, LayerCount, ResourceStrings2.GetSavingPrefixText() + ResourceStrings.GetString(1582504114) + ResourceStrings2.GetSavingSuffixText());
        // PostProcess must run before the writer is disposed. Its result is only printed to the
        // console.
        bool flag = ctb_writer.PostProcess();
        Console.WriteLine(@"PostProcess : " + flag.ToString());
        ctb_writer?.Dispose();
    }
    /// <summary>
    /// Returns the current writer, which is null before OpenOutput creates it and after a failed
    /// Open.
    /// </summary>
    public FCtbWriter GetWriter()
    {
        return this.ctb_writer;
    }
    /// <summary>
    /// Returns the current reader, which is null before ReadFile creates it and after a failed
    /// Open.
    /// </summary>
    public FCtbReader GetReader()
    {
        return this.ctb_reader;
    }
    /// <summary>
    /// Drives an import: ReadFile loads the header and previews, each layer is then added in index
    /// order, and FinishRead post-processes and disposes the reader.
    /// </summary>
    public override void ProcessLayers(Func<bool> AbortDelegate)
    {
        ProgressReporter.Report(0, LayerCount, ResourceStrings2.GetReadingLayersText());
        ReadFile(null);
        for (int i = 0; i < LayerCount; i++)
        {
            // The abort check runs before each layer, so a true result returns before that layer
            // is added and before FinishRead runs.
            if (AbortDelegate())
            {
                return;
            }
            AddLayer(null, i);
            // Reports i rather than i + 1, so the last report inside the loop is LayerCount - 1 of
            // LayerCount.
            ProgressReporter.Report(i, LayerCount, ResourceStrings2.GetReadingLayerText());
        }
        FinishRead();
    }
    /// <summary>
    /// Ignores its stream argument; the reader opens FilePathCTB itself.
    /// </summary>
    protected override void ReadFile(Stream file)
    {
        ctb_reader = new FCtbReader();
        bool IsTrue = ctb_reader.Open(FilePathCTB);
        Console.WriteLine(@"Open FilePathCTB: " + FilePathCTB + @" flag = " + IsTrue.ToString());
        // On a failed open the reader is disposed and cleared before the IOException is thrown, so
        // GetReader returns null afterwards.
        if (!IsTrue)
        {
            ctb_reader.Dispose();
            ctb_reader = null;
            throw new IOException(@"Cannot open file for reading: " + FilePathCTB);
        }
        using (CtbSdkInterop.FCtbFileHead ctbFileHead = new CtbSdkInterop.FCtbFileHead())
        {
            // PreTreatment fills the empty header object, then each field is copied into its
            // property, the reverse of OpenOutput. The PreTreatment result is only logged, so the
            // copy runs even if it returned false.
            bool flag = ctb_reader.PreTreatment(ctbFileHead);
            DebugDrawing.LogDebugMessage(@"PreTreatment : " + flag.ToString());
            MachineSizeX = ctbFileHead.machineSizeX;
            MachineSizeY = ctbFileHead.machineSizeY;
            MachineSizeZ = ctbFileHead.machineSizeZ;
            LayerHeight = ctbFileHead.layerHeight;
            NormalLayerExposureTime = ctbFileHead.normalLayerExposureTime;
            BottomLayerExposureTime = ctbFileHead.bottomLayerExposureTime;
            BottomLayerLiftHeight = ctbFileHead.bottomLayerLiftHeight;
            BottomLayerLiftSpeed = ctbFileHead.bottomLayerLiftSpeed;
            NormalLayerLiftHeight = ctbFileHead.normalLayerLiftHeight;
            NormalLayerLiftSpeed = ctbFileHead.normalLayerLiftSpeed;
            NormalLayerDropSpeed = ctbFileHead.normalLayerDropSpeed;
            Volume = ctbFileHead.volume;
            Weight = ctbFileHead.weight;
            Price = ctbFileHead.price;
            NormalLayerLightOffTime = ctbFileHead.normalLayerLightOffTime;
            BottomLayerLightOffTime = ctbFileHead.bottomLayerLightOffTime;
            NormalLayerPWM = ctbFileHead.normalLayerPWM;
            BottomLayerPWM = ctbFileHead.bottomLayerPWM;
            BottomLayerLiftHeight2 = ctbFileHead.bottomLayerLiftHeight2;
            BottomLayerLiftSpeed2 = ctbFileHead.bottomLayerLiftSpeed2;
            NormalLayerLiftHeight2 = ctbFileHead.normalLayerLiftHeight2;
            NormalLayerLiftSpeed2 = ctbFileHead.normalLayerLiftSpeed2;
            NormalLayerDropHeight2 = ctbFileHead.normalLayerDropHeight2;
            NormalLayerDropSpeed2 = ctbFileHead.normalLayerDropSpeed2;
            BottomLayerDropSpeed = ctbFileHead.bottomLayerDropSpeed;
            BottomLayerDropSpeed2 = ctbFileHead.bottomLayerDropSpeed2;
            BottomLayerDropHeight2 = ctbFileHead.bottomLayerDropHeight2;
            RestTimeBeforeLift = ctbFileHead.restTimeBeforeLift;
            RestTimeAfterRetract = ctbFileHead.restTimeAfterRetract;
            RestTimeAfterLift = ctbFileHead.restTimeAfterLift;
            TransitionLayerNum = ctbFileHead.transitionLayerNum;
            BottomLayerNum = ctbFileHead.bottomLayerNum;
            ResolutionX = ctbFileHead.resolutionX;
            ResolutionY = ctbFileHead.resolutionY;
            TotalLayerNum = ctbFileHead.totalLayerNum;
            PrintTime = ctbFileHead.printTime;
            MachineType = ctbFileHead.MachineType;
        }


        List<CtbSdkInterop.FCtbPrevImageData> ctbPrevImageDatas = new List<CtbSdkInterop.FCtbPrevImageData>();
        // The reader fills the empty list with preview records.
        bool IsTrue_Preview = ctb_reader.Preview(ctbPrevImageDatas);
        DebugDrawing.LogDebugMessage(@"Preview: " + IsTrue_Preview.ToString());

        foreach (var ctbPrevImageData in ctbPrevImageDatas)
        {
            // Each record is expanded by ExpandRleBgra into BGRA pixels at its stored width and
            // height and turned into a Bgra8888 bitmap. The bitmap is appended after any bitmaps
            // already in the list, and the record is disposed.
            var bitmap = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.ExpandRleBgra((int)ctbPrevImageData.ImageWidth, (int)ctbPrevImageData.ImageHeight, ctbPrevImageData.ImageDataColor, ctbPrevImageData.ImageDataLength), (int)ctbPrevImageData.ImageWidth, (int)ctbPrevImageData.ImageHeight, SKColorType.Bgra8888);
            GetBitmaps().Add(bitmap);
            ctbPrevImageData.Dispose();
        }

        // Passes the machine size, resolution and layer count read from the header to the base
        // class.
        UpdateMachineSize(MachineSizeX, MachineSizeY, (int)ResolutionX, (int)ResolutionY, (int)TotalLayerNum);
        // Turns the disk cache flag off for this job, so every layer AddLayer creates afterwards
        // gets false.
        SetLogging(false);
    }
    /// <summary>
    /// Rebuilds a layer from header values alone: its index, a Z position at the middle of the
    /// layer, LayerHeight as thickness, and exposure and light-off both 0. For example, LayerHeight
    /// 0.05 and index 3 give 0.025 + 0.15 = 0.175.
    /// </summary>
    protected override void AddLayer(Stream file,int indexnr)
    {
        CtbLayer ctbLayer = new CtbLayer(indexnr, 0.5f * LayerHeight + indexnr * LayerHeight, LayerHeight, 0f, 0f, GetDiskCacheFolder(), UsedDiskCacheLayerModeIsAlways);
        // Serialize receives the stream and this job before the layer joins Slices; ProcessLayers
        // passes a null stream here.
        ctbLayer.Serialize(file, this);
        Slices.Add(ctbLayer);
    }

    /// <summary>
    /// Post-processes and then disposes the reader; the PostProcess result is only printed to the
    /// console.
    /// </summary>
    protected override void FinishRead()
    {
        bool flag = ctb_reader.PostProcess();
        Console.WriteLine(@"PostProcess : " + flag.ToString());
        ctb_reader?.Dispose();
    }
}
