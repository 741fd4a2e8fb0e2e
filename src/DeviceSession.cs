/*
 * Drives an external slicing engine to build a print file from the current scene, and reads
 * settings back from an existing file. The full constructor gathers machine, profile and
 * build-bound values into fields. OpenOutput sends those values to the engine in a fixed order,
 * exports the filtered scene objects as one binary STL in memory, and hands the engine a pinned
 * pointer to those bytes. AddLayers wraps layers as PinnedImageBuffer items that WriteItemAt finds
 * by index, and CloseStreams finishes the engine run and frees every pinned handle, so it must
 * follow OpenOutput and run once. Three plain holder classes store a parameter's values, display
 * text and flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using SkiaSharp;
using FCore;
using FCore.pelleria;

/// <summary>
/// Holds one engine instance in cDll for its whole lifetime. Every engine call in OpenOutput,
/// CloseStreams and BeginWrite goes through it, and GetEngine hands out that same instance.
/// </summary>
internal sealed class DeviceSession : FileFormatBase
{
    /// <summary>
    /// Backs SampleCount. It is passed to OpenSlicerSession and used as both counts of the final
    /// progress log in CloseStreams.
    /// </summary>
    int zoom = 10;
    string machinename = ResourceStrings.GetString(1582401896);
    string mname = ResourceStrings.GetString(1582401891);
    int customSetting1;
    int customSetting2;
    double layerThickness = 0.1;
    /// <summary>
    /// The six bound fields keep these initializer values only under the file-name-only
    /// constructor. The full constructor replaces all six from the build bounds, and they are
    /// passed to ApplySliceAndCompensation in this order.
    /// </summary>
    float xMinTo = 10.0005f;
    float yMinTo = 10.0005f;
    float zMinTo = 1.0005f;
    float xMaxTo = 32.0005f;
    float yMaxTo = 20.0005f;
    float zMaxTo = 1.0005f;
    float px = 0;
    float py = 0;
    string fileLabel;
    int revision;
    int matrixRows = 1280;
    int matrixColumns = 800;
    int crossSectionWidth = 60000;
    /// <summary>
    /// Passed to AwaitAllFinished in CloseStreams.
    /// </summary>
    int crossSectionHeight = 600000;
    /// <summary>
    /// Starts at 2, but the full constructor sets it to 1. OpenOutput sends it to ApplyThreadNumber
    /// as its last engine call.
    /// </summary>
    int numberOfLayersAdded = 2;
    SuperfineSlicer cDll = new SuperfineSlicer();

    /// <summary>
    /// Leaves every field at its initializer value, with no machine or profile data; BeginWrite can
    /// later fill the properties from the file.
    /// </summary>
    public DeviceSession(string PUFilename)
      : base(PUFilename)
    {
    }

    public DeviceSession(string PUFilename, Machine m, PrintProfile p, SKBitmap icon, int zoom, float betweenlayerTimeMS)
    : base(m, p, PUFilename)
    {
        this.SetAddPngFiles(false);
        this.AddTitleAndZipFile(PUFilename, ResourceStrings.GetString(1582401811));
        // Resets printerType to its enum default, which OpenOutput sends to the engine before any
        // other setting.
        this.printerType = default(ExportMode);
        BoundingBox bounds = AppSettings.ComputeBuildBounds();

        // The zoom parameter shadows the field of the same name, so the value is stored through
        // SampleCount.
        this.SampleCount = zoom;

        machinename = ResourceStrings.GetString(1582401896);
        OutputName = ResourceStrings.GetString(1582401891);
        customSetting1 = (int)p.CustomSetting1;
        customSetting2 = (int)p.CustomSetting2;
        // Splits the profile name on a resource separator and drops empty pieces. For example, two
        // pieces "Resin_A" and "M1" give machinename "M1" and OutputName "Resin A", then the
        // separator, then "M1". With fewer than two pieces, both keep the resource defaults set
        // just above; pieces after the second are ignored.
        string[] mNames = p.PName.Split(new[] { ResourceStrings.GetString(1582503020) }, System.StringSplitOptions.RemoveEmptyEntries);
        if (mNames.Length > 1)
        {
            machinename = mNames[1];
            OutputName = mNames[0].Replace('_', ' ') + ResourceStrings.GetString(1582503020) + mNames[1];
        }

        // Divides the profile value by 1000, so 50 becomes 0.05. This value then goes to
        // ApplyResinData in OpenOutput.
        LayerThickness = p.LayerThickness / 1000f;
        // The Min fields take the bound sizes, while X and Y Max add the machine's half usable
        // size to the bound centre. For example, centre width 50 and half width 60 give xMaxTo
        // 110; Z Max uses the centre height alone.
        xMinTo = bounds.Size().Width;
        yMinTo = bounds.Size().Depth;
        zMinTo = bounds.Size().Height;
        xMaxTo = bounds.Center().Width + m.GetHalfUsableSize().Width;
        yMaxTo = bounds.Center().Depth + m.GetHalfUsableSize().Depth;
        zMaxTo = bounds.Center().Height;
        // Offsets start at zero and become the last two arguments of ApplySliceAndCompensation;
        // BeginWrite overwrites them with values read from a file.
        OffsetX = 0f;
        OffsetY = 0f;
        matrixRows = m.PixelsX;
        matrixColumns = m.PixelsY;
        crossSectionWidth = 60000;
        crossSectionHeight = 600000;
        numberOfLayersAdded = 1;
        // ScaleFactor is backed by betweenlayerTimeMS, so this stores the between-layer time
        // argument.
        ScaleFactor = betweenlayerTimeMS;
    }

    #region Properties
    /// <summary>
    /// Every property in this region is a plain field wrapper. ReadOnly(true) blocks edits only in
    /// a property grid, not from code such as BeginWrite.
    /// </summary>
    [System.ComponentModel.ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public int SampleCount
    {
        get
        {
            return zoom;
        }
        set
        {
            zoom = value;
        }
    }

    [System.ComponentModel.ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public string OutputName
    {
        get
        {
            return mname;
        }
        set
        {
            mname = value;
        }
    }

    [System.ComponentModel.ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public double LayerThickness
    {
        get
        {
            return layerThickness;
        }
        set
        {
            layerThickness = value;
        }
    }

    [System.ComponentModel.ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public float OffsetX
    {
        get
        {
            return px;
        }
        set
        {
            px = value;
        }
    }

    [System.ComponentModel.ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public float OffsetY
    {
        get
        {
            return py;
        }
        set
        {
            py = value;
        }
    }

    [System.ComponentModel.ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public string FileLabel
    {
        get
        {
            return fileLabel;
        }
        set
        {
            fileLabel = value;
        }
    }

    [System.ComponentModel.ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public int Revision
    {
        get
        {
            return revision;
        }
        set
        {
            revision = value;
        }
    }

    /// <summary>
    /// Reads and writes betweenlayerTimeMS, declared below the region.
    /// </summary>
    [System.ComponentModel.ReadOnly(true), LocalizedCategory("OtherFileProperties")]
    public float ScaleFactor
    {
        get
        {
            return betweenlayerTimeMS;
        }
        set
        {
            betweenlayerTimeMS = value;
        }
    }

    #endregion
    float betweenlayerTimeMS;
    /// <summary>
    /// Pins the STL byte array from OpenOutput so the garbage collector cannot move it while the
    /// engine holds its address. CloseStreams frees it, and GCHandle.Free throws if the handle was
    /// never allocated or is freed twice.
    /// </summary>
    GCHandle gch_RaystationRTData;
    ExportMode printerType;

    /// <summary>
    /// Wraps each layer with the current Layers.Count as the first argument, so items get
    /// consecutive numbers. For example, with 3 existing layers, two new layers get 3 and 4.
    /// </summary>
    public override void AddLayers(List<Layer> layers)
    {
        foreach (Layer layer in layers)
        {
            PinnedImageBuffer buffer = new PinnedImageBuffer(Layers.Count, layer.PositionZMm, layer.ThicknessMm);
            buffer.AssignItems(layer.GetItems());
            Layers.Add(buffer);
        }
    }

    /// <summary>
    /// Deletes any old output file, then sends settings to the engine. Each engine result is only
    /// logged and none stops the sequence, so a failing step lets the later calls still run.
    /// </summary>
    public override void OpenOutput()
    {
        if (File.Exists(this.FileName))
            File.Delete(this.FileName);

        int response = cDll.ApplyPrinterType(printerType);
        Console.WriteLine(ResourceStrings.GetString(1582401796) + response);

        int response1 = cDll.ApplyResinData(machinename, customSetting1, LayerThickness, customSetting2);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582401842) + response1);

        int response3 = cDll.OpenSlicerSession(SampleCount);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582402014) + response3);

        int response4 = cDll.SetTempFolder(AppHost.GetTempFolder());
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582402002) + response4);

        int response5 = cDll.SetInputFile(this.FileName);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582402042) + response5);

        // Exports the filtered objects and linked copies as a single binary STL (SeperateFiles
        // false) into memory, rather than writing it to disk.
        StlExporter2 stlExporter = new StlExporter2(null, null, string.Empty, new FExportStlSettings() { SeperateFiles = false, ZCorrection = true }, false, null, null);
        MemoryStream ms = new MemoryStream();
        stlExporter.WriteBinary(ms, FileScanBase.FilterObjects(false), FileScanBase.FilterLinkedCopies(false), true, true, false);
        ms.Position = 0;
        byte[] bytes = ms.ToArray();
        ms.Dispose();

        // The array must stay pinned until CloseStreams, because the engine receives a raw pointer
        // rather than a managed array.
        gch_RaystationRTData = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        IntPtr pRaystationRTData = gch_RaystationRTData.AddrOfPinnedObject();
        // Passes the pointer, the byte count cast to uint, the six bound values and both offsets
        // in one call.
        int response2 = cDll.ApplySliceAndCompensation(pRaystationRTData, (uint)bytes.Length, xMinTo, yMinTo, zMinTo, xMaxTo, yMaxTo, zMaxTo, OffsetX, OffsetY);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582402027) + response2);

        int response6 = cDll.ApplyResinName(OutputName);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582401923) + response6);

        int response7 = cDll.ApplyThreadNumber(numberOfLayersAdded);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582401967) + response7);
    }

    /// <summary>
    /// Takes the first layer whose LayerIndex equals index and returns silently when none matches.
    /// The cast relies on Layers holding PinnedImageBuffer items, as AddLayers creates them.
    /// </summary>
    protected override void WriteItemAt(int index)
    {
        PinnedImageBuffer buffer = (PinnedImageBuffer)this.Layers.FirstOrDefault<Layer>(layer => layer.LayerIndex == index);
        if (buffer == null)
        {
            return;
        }
        buffer.Deserialize(null, this);
    }

    /// <summary>
    /// Logs progress at full, as SampleCount of SampleCount. It then waits on the engine, generates
    /// the print and closes the session before freeing any handles, so the engine is done with the
    /// pinned memory first.
    /// </summary>
    public override void CloseStreams()
    {
        ProgressReporter.Log(SampleCount, SampleCount, ResourceStrings2.ProgressPrefix() + ResourceStrings.GetString(1582504114) + ResourceStrings2.ProgressSuffix());

        int response = cDll.AwaitAllFinished(crossSectionHeight);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582402132) + response);

        int response1 = cDll.GeneratePrint();
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582402173) + response1);

        cDll.CloseSlicerSession();
        gch_RaystationRTData.Free();
        // Casts every layer, so a layer of another type throws InvalidCastException here after the
        // STL handle is already freed.
        foreach (Layer layer in Layers)
        {
            ((PinnedImageBuffer)layer).PinnedHandle.Free();
        }
    }

    /// <summary>
    /// Loads FileName into the engine and copies three groups of data into the properties.
    /// ReadResinInfo fills OutputName, FileLabel and LayerThickness; ReadCompensation fills both
    /// offsets. ReadPrintData fills SampleCount (short widened to int), Revision and ScaleFactor.
    /// CloseThreeWn runs last.
    /// </summary>
    protected override void BeginWrite(Stream closeFile)
    {
        cDll.LoadSlicerModel(FileName);
        string str = string.Empty;
        string str2 = string.Empty;
        double value = 0.0;
        cDll.ReadResinInfo(ref str2, ref str, out value);
        FileLabel = str;
        LayerThickness = value;
        OutputName = str2;
        float futureValue = 0f;
        float futureValue2 = 0f;
        cDll.ReadCompensation(ref futureValue, ref futureValue2);
        OffsetX = futureValue;
        OffsetY = futureValue2;
        short num = 0;
        int num2 = 0;
        float value2 = 0f;
        cDll.ReadPrintData(ref num, ref num2, ref value2);
        SampleCount = num;
        ScaleFactor = value2;
        Revision = num2;
        cDll.CloseThreeWn();
    }

    protected override void WriteItem(Stream stream, int index)
    {
    }

    /// <summary>
    /// Returns the shared engine itself, so a caller's engine calls act on the same session state
    /// that OpenOutput and CloseStreams use.
    /// </summary>
    public SuperfineSlicer GetEngine()
    {
        return cDll;
    }

    protected override void WriteHeader(Stream stream)
    {
    }
}

/// <summary>
/// A plain holder with no validation. Its lists stay null until assigned, and nothing checks
/// currentvalue against defaultvalue or against the lists.
/// </summary>
internal sealed class EdgeBlurKind
{
    private string parameterType;
    private int currentValue;
    private int defaultValue;
    private string tooltipText;
    private string showName;
    private bool isVisible;
    private bool isEnabled;
    private List<string> showList;
    private List<string> valueList;

    public string ParameterType
    {
        get
        {
            return this.parameterType;
        }
        set
        {
            this.parameterType = value;
        }
    }

    public int currentvalue
    {
        get
        {
            return this.currentValue;
        }
        set
        {
            this.currentValue = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return this.defaultValue;
        }
        set
        {
            this.defaultValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return this.tooltipText;
        }
        set
        {
            this.tooltipText = value;
        }
    }

    public string showname
    {
        get
        {
            return this.showName;
        }
        set
        {
            this.showName = value;
        }
    }

    public bool visible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }

    public List<string> showlist
    {
        get
        {
            return this.showList;
        }
        set
        {
            this.showList = value;
        }
    }

    public List<string> valuelist
    {
        get
        {
            return this.valueList;
        }
        set
        {
            this.valueList = value;
        }
    }
}

/// <summary>
/// Has the same member set as EdgeBlurKind, but it is a separate type, so one cannot be assigned to
/// the other.
/// </summary>
internal sealed class SmallPillarShapeSettings
{
    private string parameterType;
    private int currentValue;
    private int defaultValue;
    private string tooltipText;
    private string showName;
    private bool isVisible;
    private bool isEnabled;
    private List<string> showList;
    private List<string> valueList;

    public string ParameterType
    {
        get
        {
            return this.parameterType;
        }
        set
        {
            this.parameterType = value;
        }
    }

    public int currentvalue
    {
        get
        {
            return this.currentValue;
        }
        set
        {
            this.currentValue = value;
        }
    }

    public int defaultvalue
    {
        get
        {
            return this.defaultValue;
        }
        set
        {
            this.defaultValue = value;
        }
    }

    public string tooltip
    {
        get
        {
            return this.tooltipText;
        }
        set
        {
            this.tooltipText = value;
        }
    }

    public string showname
    {
        get
        {
            return this.showName;
        }
        set
        {
            this.showName = value;
        }
    }

    public bool visible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }

    public List<string> showlist
    {
        get
        {
            return this.showList;
        }
        set
        {
            this.showList = value;
        }
    }

    public List<string> valuelist
    {
        get
        {
            return this.valueList;
        }
        set
        {
            this.valueList = value;
        }
    }
}

/// <summary>
/// Stores limits, alarm limits, step and decimals beside currentvalue, but no setter checks
/// currentvalue against them.
/// </summary>
internal sealed class PolyLengthValue
{
    private string parameterType;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    private int decimals;
    private string tooltipText;
    private string showName;
    private string unitText;
    private bool isVisible;
    private bool isEnabled;

    public string ParameterType
    {
        get
        {
            return this.parameterType;
        }
        set
        {
            this.parameterType = value;
        }
    }

    public double currentvalue
    {
        get
        {
            return this.currentValue;
        }
        set
        {
            this.currentValue = value;
        }
    }

    public double defaultvalue
    {
        get
        {
            return this.defaultValue;
        }
        set
        {
            this.defaultValue = value;
        }
    }

    public double maxvalue
    {
        get
        {
            return this.maxValue;
        }
        set
        {
            this.maxValue = value;
        }
    }

    public double minvalue
    {
        get
        {
            return this.minValue;
        }
        set
        {
            this.minValue = value;
        }
    }

    public double maxalarmvalue
    {
        get
        {
            return this.maxAlarmValue;
        }
        set
        {
            this.maxAlarmValue = value;
        }
    }

    public double minalarmvalue
    {
        get
        {
            return this.minAlarmValue;
        }
        set
        {
            this.minAlarmValue = value;
        }
    }

    public double stepvalue
    {
        get
        {
            return this.stepValue;
        }
        set
        {
            this.stepValue = value;
        }
    }

    /// <summary>
    /// The @ prefix lets the C# keyword decimal serve as the property name.
    /// </summary>
    public int @decimal
    {
        get
        {
            return this.decimals;
        }
        set
        {
            this.decimals = value;
        }
    }

    public string tooltip
    {
        get
        {
            return this.tooltipText;
        }
        set
        {
            this.tooltipText = value;
        }
    }

    public string showname
    {
        get
        {
            return this.showName;
        }
        set
        {
            this.showName = value;
        }
    }

    public string Unit
    {
        get
        {
            return this.unitText;
        }
        set
        {
            this.unitText = value;
        }
    }

    public bool visible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    public bool enable
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }
}
