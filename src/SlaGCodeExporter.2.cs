/*
 * Exports sliced SLA layers to a G-code text file. The constructor copies speeds and options from
 * the current print profile into instance and static fields, and parses the machine's line format
 * into static axis prefixes. InnerSave checks the path and calls ExportGCode. ExportGCode builds
 * one SegmentBuilder per layer and finishes them. It can then run an infill pass that links each
 * segment to its neighbours. Last, it writes header lines, then each layer's body lines and
 * report, then footer lines. FormatLine fills the layer, count, cost and thickness placeholders in
 * each template line.
 */
using FCore.fjobV2.machineexportfiles.gcode_zaxis;
using FCore.pelleria;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

[ImageAttribute(".gcode", SettingsPage.Save,
    "\r\n   GCode files contain XYZ coordinates for controlling your SLA machine. All settings are residing inside the print profiles. Keep in mind your export origin required by your printer.\r\n    ",
    0)]
internal sealed class SlaGCodeExporter : FileScanBase
{
    private List<SegmentBuilder> _segments;
    private float _travelSpeed;
    private float _bottomSpeed;
    private float _normalSpeed;
    private float _adaptiveSpeedMin;
    private float _adaptiveSpeedMax;
    private float _adaptiveThicknessMin;
    private float _adaptiveThicknessMax;
    /// <summary>
    /// These statics are shared by every exporter. Each constructor call overwrites them from the
    /// current profile and machine, so the most recently constructed exporter decides their values.
    /// </summary>
    public static bool HasFeedRate;
    public static bool HasEAxis;
    public static bool HasZAxis;
    public static string FeedCommand;
    public static string XCommand;
    public static string YCommand;
    public static string ZCommand;
    public static string ECommand;
    private List<Layer> _layers;

    public SlaGCodeExporter(NotifyHandler notifyHandler, LogCallback logCallback, string filePath, List<Layer> layers)
        : base(notifyHandler, logCallback, filePath, false)
    {
        this.SetSourcePath(filePath);
        this.SetFileName(Path.GetFileName(filePath));
        this._layers = layers;
        this.SetBottomSpeed(AppSettings.GetPrintProfile().SLASpeedBottom);
        this.SetTravelSpeed(AppSettings.GetPrintProfile().SLASpeedTravel);
        this.SetNormalSpeed(AppSettings.GetPrintProfile().SLASpeedNormal);
        this._adaptiveSpeedMax = AppSettings.GetPrintProfile().SLASpeedAdaptiveLayersMax;
        this._adaptiveSpeedMin = AppSettings.GetPrintProfile().SLASpeedAdaptiveLayersMin;
        // The adaptive thickness limits are divided by 1000 here so they can be compared with each
        // segment's GetMargin value when the per-layer speed is interpolated.
        this._adaptiveThicknessMax = AppSettings.GetPrintProfile().AdaptiveLayerThicknessMax / 1000f;
        this._adaptiveThicknessMin = AppSettings.GetPrintProfile().AdaptiveLayerThicknessMin / 1000f;
        SlaGCodeExporter.RandomNextPoint = AppSettings.GetPrintProfile().SLARandomNextPoint;
        SlaGCodeExporter.UseInfill = AppSettings.GetPrintProfile().SLAInfill;
        SlaGCodeExporter.WallsFromInside = AppSettings.GetPrintProfile().SLAWallsStartFromInside;
        SlaGCodeExporter.OutputOriginalContour = AppSettings.GetPrintProfile().SLAOutputOriginalMeshContour;
        SlaGCodeExporter.ParseGCodeFormat(AppSettings.GetSelectedMachine().GCodeLineFormat);
    }

    public static bool UseInfill = true;
    public static bool RandomNextPoint = false;
    public static bool WallsFromInside = false;
    public static bool OutputOriginalContour = false;

    private List<SegmentBuilder> GetSegments() => _segments;

    private void SetSegments(List<SegmentBuilder> a) => _segments = a;

    private float GetTravelSpeed() => _travelSpeed;

    private void SetTravelSpeed(float a) => _travelSpeed = a;

    private float GetBottomSpeed() => _bottomSpeed;

    private void SetBottomSpeed(float a) => _bottomSpeed = a;

    private float GetNormalSpeed() => _normalSpeed;

    private void SetNormalSpeed(float a) => _normalSpeed = a;

    /// <summary>
    /// Empty or null formats fall back to a resource default. Flags and prefixes are reset first,
    /// so entries from a previous call never carry over.
    /// </summary>
    public static void ParseGCodeFormat(string a)
    {
        if (string.IsNullOrEmpty(a))
            a = ResourceStrings.GetString(1582485111);
        SlaGCodeExporter.HasEAxis = false;
        SlaGCodeExporter.HasFeedRate = false;
        SlaGCodeExporter.HasZAxis = false;
        SlaGCodeExporter.FeedCommand = ResourceStrings.GetString(1582506547);
        SlaGCodeExporter.XCommand = ResourceStrings.GetString(1582503692);
        SlaGCodeExporter.YCommand = ResourceStrings.GetString(1582503692);
        SlaGCodeExporter.ZCommand = ResourceStrings.GetString(1582503692);
        SlaGCodeExporter.ECommand = ResourceStrings.GetString(1582530249);
        // RemoveEmptyEntries guarantees that every entry has at least one character, so input[0]
        // below cannot go out of range.
        string[] strArray = a.Split(new string[1]
        {
            ResourceStrings.GetString(1582503020)
        }, StringSplitOptions.RemoveEmptyEntries);
        int result1 = 0;
        foreach (string input in strArray)
        {
            // Seeing an F, E or Z entry sets its flag even when no number parses. X and Y entries
            // only change their prefix and have no flag.
            if (input[0] == 'F')
            {
                SlaGCodeExporter.HasFeedRate = true;
                // The letter and two other resource substrings are stripped before parsing. A
                // parsed number is clamped into 0..6 and appended to a resource prefix, so "F9"
                // would yield the prefix followed by 6.
                if (int.TryParse(input.Replace(ResourceStrings.GetString(1582408006), string.Empty).Replace(ResourceStrings.GetString(1582491146), string.Empty).Replace(ResourceStrings.GetString(1582474326), string.Empty), out result1))
                    SlaGCodeExporter.FeedCommand = ResourceStrings.GetString(1582408006) + MathUtil.Clamp(result1, 0, 6).ToString();
            }
            if (input[0] == 'E')
            {
                SlaGCodeExporter.HasEAxis = true;
                if (int.TryParse(input.Replace(ResourceStrings.GetString(1582408062), string.Empty).Replace(ResourceStrings.GetString(1582491146), string.Empty).Replace(ResourceStrings.GetString(1582474326), string.Empty), out result1))
                    SlaGCodeExporter.ECommand = ResourceStrings.GetString(1582408006) + MathUtil.Clamp(result1, 0, 6).ToString();
            }
            if (input[0] == 'Z')
            {
                SlaGCodeExporter.HasZAxis = true;
                if (int.TryParse(input.Replace(ResourceStrings.GetString(1582384916), string.Empty).Replace(ResourceStrings.GetString(1582491146), string.Empty).Replace(ResourceStrings.GetString(1582474326), string.Empty), out result1))
                    SlaGCodeExporter.ZCommand = ResourceStrings.GetString(1582408006) + MathUtil.Clamp(result1, 0, 6).ToString();
            }
            if (input[0] == 'X' && int.TryParse(input.Replace(ResourceStrings.GetString(1582384996), string.Empty).Replace(ResourceStrings.GetString(1582491146), string.Empty).Replace(ResourceStrings.GetString(1582474326), string.Empty), out result1))
                SlaGCodeExporter.XCommand = ResourceStrings.GetString(1582408006) + MathUtil.Clamp(result1, 0, 6).ToString();
            if (input[0] == 'Y' && int.TryParse(input.Replace(ResourceStrings.GetString(1582384924), string.Empty).Replace(ResourceStrings.GetString(1582491146), string.Empty).Replace(ResourceStrings.GetString(1582474326), string.Empty), out result1))
                SlaGCodeExporter.YCommand = ResourceStrings.GetString(1582408006) + MathUtil.Clamp(result1, 0, 6).ToString();
        }
    }

    protected override void InnerSave()
    {
        // Without a destination path nothing is started. When the path is present, the operation
        // is bracketed by Start/StopOperation and ExportReady fires afterwards.
        if (string.IsNullOrEmpty(this.GetSourcePath()))
            throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        this.StartOperation();
        this.ExportGCode(this.GetSourcePath());
        this.StopOperation();
        this.ExportReady?.Invoke(false, null);
    }

    public void ExportGCode(string a)
    {
        Stopwatch stopwatch1 = new Stopwatch();
        stopwatch1.Start();
        Stopwatch stopwatch2 = new Stopwatch();
        // These global counters are reset before every export. PriceMultiplier is later read
        // around each layer's WriteReport call as a running total.
        AppSettings.CostTotal = 0M;
        AppSettings.PriceMultiplier = 0.0;
        AppSettings.ExportPhase = Point2D.Idle;
        AppSettings.TravelLimitX = 0.0f;
        stopwatch2.Restart();
        this.SetSegments(new List<SegmentBuilder>());
        PrintProfile printProfile = AppSettings.GetPrintProfile();
        List<float> list1 = PrintProfile.BuildOffsetList(printProfile.SLASpotSize, printProfile.SLAWallThickness, printProfile.SLAInnerWallLineWidth, printProfile.SLAUseCustomOffsets, printProfile.SLACustomOffsets);
        List<float> list2 = PrintProfile.BuildOffsetList(printProfile.SLASpotSize, printProfile.SLAWallThickness, printProfile.SLAInnerWallLineWidth, printProfile.SLAUseCustomOffsets, printProfile.SLACustomOffsetsSupports);
        // When no support-specific offsets are configured, supports reuse a copy of the part
        // offsets.
        if (string.IsNullOrEmpty(printProfile.SLACustomOffsetsSupports))
            list2 = Enumerable.ToList<float>((IEnumerable<float>)list1);
        foreach (Layer layer in this._layers)
        {
            SegmentBuilder segmentBuilder = new SegmentBuilder(layer.GetItems(), layer.TopMm, layer.ThicknessMm, list1, list2, AppSettings.GetPrintProfile()
                .SLASpotSize, layer.LayerIndex, printProfile.SLASkipSupports);
            this.GetSegments().Add(segmentBuilder);
        }
        int progress = 0;
        // Each layer's BuildSegments must precede its FinishSegments. Layers are independent in
        // this phase, so they may run in any order, and progress is counted with Interlocked
        // because the parallel branch updates it from several threads.
        if (AppSettings.GetSettings().CPUSlicingMultiThreaded)
            Parallel.For(0, this.GetSegments().Count, a =>
            {
                this.GetSegments()[a].BuildSegments();
                this.GetSegments()[a].FinishSegments();
                Interlocked.Add(ref progress, 1);
                ProgressReporter.Log(progress, this.GetSegments().Count, ResourceStrings.GetString(1582408016) + ResourceStrings2.Slicing());
            });
        else
            for (int index = 0; index < this.GetSegments().Count; index++)
            {
                this.GetSegments()[index].BuildSegments();
                this.GetSegments()[index].FinishSegments();
                Interlocked.Add(ref progress, 1);
                ProgressReporter.Log(progress, this.GetSegments().Count, ResourceStrings.GetString(1582408016) + ResourceStrings2.Slicing());
            }
        stopwatch2.Stop();
        string message1 = ResourceStrings.GetString(1582408054);
        long num = stopwatch2.ElapsedMilliseconds;
        string str1 = num.ToString();
        DebugDrawing.LogDebugMessage(message1 + str1);
        if (SlaGCodeExporter.UseInfill)
        {
            stopwatch2.Restart();
            progress = 0;
            // The first and last segments get their merge step here, before the parallel pass.
            // With a single layer, index 0 is also the last, so that segment receives both calls.
            // The list must hold at least one segment at this point.
            this.GetSegments()[0].MergeTrailingRunsCopy();
            this.GetSegments()[this.GetSegments().Count - 1].MergeTrailingRuns();
            Parallel.For(0, this.GetSegments().Count, new ParallelOptions()
            {
                MaxDegreeOfParallelism = -1
            }, a =>
            {
                // Only interior segments have both neighbours, so only they get ApplyAdjustments
                // with the next and previous layer. All segments then run ProcessSegments.
                if (a > 0 && a < this.GetSegments().Count - 1)
                    this.GetSegments()[a].ApplyAdjustments(this.GetSegments()[a + 1], this.GetSegments()[a - 1]);
                this.GetSegments()[a].ProcessSegments();
                this.GetSegments()[a].SeelnoDor(this.GetSegments().Count);
                Interlocked.Add(ref progress, 1);
                ProgressReporter.Log(progress, this.GetSegments().Count, ResourceStrings.GetString(1582408016) + ResourceStrings2.Blanking());
            });
            stopwatch2.Stop();
            string message2 = ResourceStrings.GetString(1582408035);
            num = stopwatch2.ElapsedMilliseconds;
            string str2 = num.ToString();
            DebugDrawing.LogDebugMessage(message2 + str2);
        }
        stopwatch2.Restart();
        AppSettings.TravelLimitY = this.GetBottomSpeed();
        AppSettings.TravelLimitZ = this.GetTravelSpeed();
        // num1 holds PriceMultiplier at the start of a layer. num2 holds how much it grew during
        // the previous layer's report, and that growth is passed to the next layer's body lines.
        double num1 = 0.0;
        double num2 = 0.0;
        SliceWriter gcodeGenerator = new SliceWriter(false);
        gcodeGenerator.SplitSections(AppSettings.GetSelectedMachine().GCodeStart, AppSettings.GetSelectedMachine().GCodeLayer, AppSettings.GetSelectedMachine().GCodeEnd);
        Stream pathStream = (Stream)null;
        try
        {
            // The finally block disposes the file stream even if creating the StreamWriter fails.
            // A normal exit also closes it through the writer.
            pathStream = (Stream)File.Create(a);
            using (StreamWriter streamWriter = new StreamWriter(pathStream, Encoding.ASCII))
            {
                GCodeEndOfLineChar codeLineEnding = AppSettings.GetSelectedMachine().GCodeLineEnding;
                // If the configured ending matches none of the three cases, the writer keeps its
                // default NewLine.
                if (codeLineEnding == GCodeEndOfLineChar.CR)
                    streamWriter.NewLine = ResourceStrings.GetString(1582508914);
                else if (codeLineEnding == GCodeEndOfLineChar.CRLF)
                    streamWriter.NewLine = ResourceStrings.GetString(1582508923);
                else if (codeLineEnding == GCodeEndOfLineChar.LF)
                    streamWriter.NewLine = ResourceStrings.GetString(1582505973);
                // Header lines are expanded as layer 0 and passed no layer number or timer value,
                // so those two placeholders stay unreplaced in the header.
                foreach (ScriptTemplate thisCommand in gcodeGenerator.HeaderLines())
                    streamWriter.WriteLine(this.FormatLine(thisCommand.ExpandPlaceholders(0, this.GetSegments().Count, AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine(), 0, 0), this.GetSegments().Count, new int?(), new double?()));
                for (int layerId = 0; layerId < this.GetSegments().Count; ++layerId)
                {
                    num1 = AppSettings.PriceMultiplier;
                    // Speed choice per layer: the first SLANrOfBottomLayers layers use the bottom
                    // speed, and fixed layer heights use the normal speed. Otherwise speed is
                    // interpolated linearly from the segment's thickness. For example, with
                    // min/max thickness 0.05/0.15, margin 0.10 and min/max speed 100/300:
                    // (0.10-0.05)/0.10 = 0.5, and 100 - 0.5*(100-300) = 200.
                    if (layerId < AppSettings.GetPrintProfile().SLANrOfBottomLayers)
                        AppSettings.TravelLimitY = this.GetBottomSpeed();
                    else if (AppSettings.GetSliceEngine().IsFixedLayerHeight())
                        AppSettings.TravelLimitY = this.GetNormalSpeed();
                    else
                    {
                        float num3 = ((float)this.GetSegments()[layerId].GetMargin() - this._adaptiveThicknessMin) / (this._adaptiveThicknessMax - this._adaptiveThicknessMin);
                        AppSettings.TravelLimitY = this._adaptiveSpeedMin - num3 * (this._adaptiveSpeedMin - this._adaptiveSpeedMax);
                    }
                    // Body lines get this layer's index and num2, the previous layer's growth.
                    // Layer 0 receives 0.
                    foreach (ScriptTemplate layerCommand in gcodeGenerator.BodyLines())
                        streamWriter.WriteLine(this.FormatLine(layerCommand.ExpandPlaceholders(layerId, this.GetSegments().Count, AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine(), 0, 0), this.GetSegments().Count, new int?(layerId), new double?(num2)));
                    AppSettings.IsLanguageChanged = true;
                    this.GetSegments()[layerId].WriteReport(streamWriter);
                    // For example, if PriceMultiplier is 10 before this report and 12.5 after it,
                    // the next layer's body lines receive 2.5.
                    num2 = AppSettings.PriceMultiplier - num1;
                    ProgressReporter.Log(layerId, this.GetSegments().Count, ResourceStrings.GetString(1582408016) + ResourceStrings2.ExportingLayer());
                }
                // Footer lines are expanded like the header, with no layer number or timer value.
                foreach (ScriptTemplate footCommand in gcodeGenerator.FooterLines())
                    streamWriter.WriteLine(this.FormatLine(footCommand.ExpandPlaceholders(0, this.GetSegments().Count, AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine(), 0, 0), this.GetSegments().Count, new int?(), new double?()));
            }
        }
        finally
        {
            pathStream?.Dispose();
        }
        stopwatch2.Stop();
        string message3 = ResourceStrings.GetString(1582407943);
        long num4 = stopwatch2.ElapsedMilliseconds;
        string str3 = num4.ToString();
        DebugDrawing.LogDebugMessage(message3 + str3);
        stopwatch1.Stop();
        // stopwatch1 covers the whole export. stopwatch2 is restarted per phase and only its phase
        // times are logged.
        this.SetElapsedMs(stopwatch1.ElapsedMilliseconds);
    }

    public string FormatLine(string asFinalContent, int asLayerCount, int? asLayerNumber, double? asLayerTimerAdd)
    {
        // Layer number and timer placeholders are replaced only when values are supplied. The
        // count, price multiplier, cost total and layer thickness placeholders are replaced in
        // every call.
        if (asLayerNumber.HasValue)
            asFinalContent = asFinalContent.Replace(ResourceStrings.GetString(1582400385), asLayerNumber.Value.ToString());
        if (asLayerTimerAdd.HasValue)
        {
            string oldValue = ResourceStrings.GetString(1582400433);
            double num = asLayerTimerAdd.Value;
            string str = num.ToString(ResourceStrings.GetString(1582504100));
            string newValue = str ?? string.Empty;
            asFinalContent = asFinalContent.Replace(oldValue, newValue);
        }
        string newValue1 = asLayerCount.ToString();
        asFinalContent = asFinalContent.Replace(ResourceStrings.GetString(1582402655), newValue1);
        string oldValue1 = ResourceStrings.GetString(1582402632);
        string newValue2 = AppSettings.PriceMultiplier.ToString(ResourceStrings.GetString(1582504100)) ?? string.Empty;
        asFinalContent = asFinalContent.Replace(oldValue1, newValue2);
        string oldValue2 = ResourceStrings.GetString(1582402676);
        string newValue3 = AppSettings.CostTotal.ToString(ResourceStrings.GetString(1582504100)) ?? string.Empty;
        asFinalContent = asFinalContent.Replace(oldValue2, newValue3);
        string oldValue3 = ResourceStrings.GetString(1582402661);
        // The profile's layer thickness is divided by 1000 before formatting.
        string newValue4 = ((float)AppSettings.GetPrintProfile().LayerThickness / 1000f).ToString(ResourceStrings.GetString(1582503692)) ?? string.Empty;
        asFinalContent = asFinalContent.Replace(oldValue3, newValue4);
        return asFinalContent;
    }
}
