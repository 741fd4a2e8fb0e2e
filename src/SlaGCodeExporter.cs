/*
 * Turns a list of build layers into an SLA G-code text file. The constructor copies speed,
 * adaptive-layer and hatching settings from the print profile into fields and static flags, and
 * parses the machine's line format into static words. ExecuteExport runs WriteGCodeFile, which
 * builds one LayoutBuilder per build layer, slices every layer, and optionally hatches them with
 * links to their neighbours. It then writes header lines, per-layer template lines with each
 * layer's geometry, and footer lines. The static fields and the SceneState counters and offsets
 * are process-wide, so the last constructor or ParseLineFormat call decides their values for every
 * export.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

[ToolbarHint(".gcode", CommandCategory.Save, "\r\n   GCode files contain XYZ coordinates for controlling your SLA machine. All settings are residing inside the print profiles. Keep in mind your export origin required by your printer.\r\n    ", 0)]
internal sealed class SlaGCodeExporter : ExportTask
{
    /// <summary>
    /// Rebuilt from partsToSlice on every WriteGCodeFile call, with one builder per build layer in
    /// the same order.
    /// </summary>
    private List<LayoutBuilder> layers;

    private float travelSpeed;

    private float bottomSpeed;

    private float normalSpeed;

    private float adaptiveSpeedMin;

    private float adaptiveSpeedMax;

    /// <summary>
    /// Profile values are divided by 1000 so they can be compared with each layer's GetSpacing()
    /// value in the adaptive speed interpolation.
    /// </summary>
    private float adaptiveThicknessMin;

    private float adaptiveThicknessMax;

    /// <summary>
    /// Set only by ParseLineFormat, which resets these flags to false before reading the tokens.
    /// </summary>
    public static bool HasFeedRate;

    public static bool HasExtrusion;

    public static bool HasZMove;

    /// <summary>
    /// Defaults assigned by ParseLineFormat. A matching format token with a number replaces a
    /// default with "F" plus the clamped number.
    /// </summary>
    public static string FeedWord;

    public static string XWord;

    public static string YWord;

    public static string ZWord;

    public static string MoveWord;

    private List<BuildLayer> partsToSlice;

    /// <summary>
    /// Settings are read from the profile once, here, so later profile changes do not reach this
    /// exporter's speed fields. The static flags and words are overwritten for every instance.
    /// </summary>
    public SlaGCodeExporter(ExportContext2 owner, LogCallback path, string what, List<BuildLayer> partstoslice)
        : base(owner, path, what, false)
    {
        SetOutputPath(what);
        SetDocumentName(Path.GetFileName(what));
        partsToSlice = partstoslice;
        SetBottomSpeed(SceneState.GetPrintProfile().SLASpeedBottom);
        SetTravelSpeed(SceneState.GetPrintProfile().SLASpeedTravel);
        SetNormalSpeed(SceneState.GetPrintProfile().SLASpeedNormal);
        adaptiveSpeedMax = SceneState.GetPrintProfile().SLASpeedAdaptiveLayersMax;
        adaptiveSpeedMin = SceneState.GetPrintProfile().SLASpeedAdaptiveLayersMin;
        adaptiveThicknessMax = SceneState.GetPrintProfile().AdaptiveLayerThicknessMax / 1000f;
        adaptiveThicknessMin = SceneState.GetPrintProfile().AdaptiveLayerThicknessMin / 1000f;
        RandomNextPoint = SceneState.GetPrintProfile().SLARandomNextPoint;
        InfillEnabled = SceneState.GetPrintProfile().SLAInfill;
        WallsStartFromInside = SceneState.GetPrintProfile().SLAWallsStartFromInside;
        OutputOriginalContour = SceneState.GetPrintProfile().SLAOutputOriginalMeshContour;
        SkipSupports = SceneState.GetPrintProfile().SLASkipSupports;
        ParseLineFormat(SceneState.GetMachine().GCodeLineFormat);
    }

    private List<LayoutBuilder> GetLayers()
    {
        return layers;
    }

    private void SetLayers(List<LayoutBuilder> value)
    {
        layers = value;
    }

    private float GetTravelSpeed()
    {
        return travelSpeed;
    }

    private void SetTravelSpeed(float value)
    {
        travelSpeed = value;
    }

    private float GetBottomSpeed()
    {
        return bottomSpeed;
    }

    private void SetBottomSpeed(float value)
    {
        bottomSpeed = value;
    }

    private float GetNormalSpeed()
    {
        return normalSpeed;
    }

    private void SetNormalSpeed(float value)
    {
        normalSpeed = value;
    }

    /// <summary>
    /// The constructor overwrites this and the following static options from the profile.
    /// </summary>
    public static bool InfillEnabled = true;

    public static bool RandomNextPoint;

    public static bool WallsStartFromInside;

    public static bool OutputOriginalContour;

    public static bool SkipSupports;

    /// <summary>
    /// An empty format falls back to a built-in one. For that default, the tokens "Feed", "F\_SpZ"
    /// and "Z" set HasFeedRate and HasZMove. No number parses from them, so all words keep their
    /// defaults.
    /// </summary>
    public static void ParseLineFormat(string sLineFormat)
    {
        if (string.IsNullOrEmpty(sLineFormat))
            sLineFormat = "Feed,F\\_SpZ,Z";

        HasExtrusion = false;
        HasFeedRate = false;
        HasZMove = false;

        FeedWord = "F0000";
        XWord = "0000";
        YWord = "0000";
        ZWord = "0000";
        MoveWord = "0000000000";

        // Empty entries are removed, so every token has at least one character for the text[0]
        // checks.
        string[] array = sLineFormat.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        int i = 0;
        foreach (string text in array)
        {
            if (text[0].Equals('F'))
            {
                HasFeedRate = true;

                // The token's letter, backslashes and underscores are stripped before parsing.
                // "F3" becomes "3" and gives FeedWord "F" plus 3 clamped between 0 and 6.
                if (int.TryParse(text.Replace("F", string.Empty).Replace("\\", string.Empty).Replace("_", string.Empty), out i))
                    FeedWord = "F" + MathUtil.ClampValue(i, 0, 6);
            }
            if (text[0].Equals('E'))
            {
                HasExtrusion = true;

                // A number on an E token is written into MoveWord.
                if (int.TryParse(text.Replace("E", string.Empty).Replace("\\", string.Empty).Replace("_", string.Empty), out i))
                    MoveWord = "F" + MathUtil.ClampValue(i, 0, 6);
            }
            if (text[0].Equals('Z'))
            {
                HasZMove = true;

                if (int.TryParse(text.Replace("Z", string.Empty).Replace("\\", string.Empty).Replace("_", string.Empty), out i))
                    ZWord = "F" + MathUtil.ClampValue(i, 0, 6);
            }
            // X and Y tokens only set their word and raise no Has flag.
            if (text[0].Equals('X'))
            {
                if (int.TryParse(text.Replace("X", string.Empty).Replace("\\", string.Empty).Replace("_", string.Empty), out i))
                    XWord = "F" + MathUtil.ClampValue(i, 0, 6);
            }
            if (text[0].Equals('Y'))
            {
                if (int.TryParse(text.Replace("Y", string.Empty).Replace("\\", string.Empty).Replace("_", string.Empty), out i))
                    YWord = "F" + MathUtil.ClampValue(i, 0, 6);
            }
        }
    }

    /// <summary>
    /// An empty source path throws before BeginExport. The callback fires with false and null only
    /// after EndExport returns.
    /// </summary>
    protected override void ExecuteExport()
    {
        if (string.IsNullOrEmpty(GetSourcePath()))
            throw new ArgumentNullException("Filename cannot be null.");

        BeginExport();
        WriteGCodeFile(GetSourcePath());
        EndExport();
        callback?.Invoke(false, null);
    }

    public void WriteGCodeFile(string filename)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        Stopwatch stopwatch2 = new Stopwatch();

        // Counters are reset because the layer loop reads modelWeight before and after each layer
        // to measure that layer's share.
        SceneState.modelCost = 0m;
        SceneState.modelWeight = 0d;
        SceneState.primaryAxis = DoublePoint.Zero;

        SceneState.offsetX = 0f;
        stopwatch2.Restart();
        SetLayers(new List<LayoutBuilder>());

        var printprofile = SceneState.GetPrintProfile();

        List<float> space2 = FCore.pelleria.PrintProfile.GetLayerOffsets(printprofile.SLASpotSize, printprofile.SLAWallThickness, printprofile.SLAInnerWallLineWidth, printprofile.SLAUseCustomOffsets, printprofile.SLACustomOffsets);
        List<float> ls = FCore.pelleria.PrintProfile.GetLayerOffsets(printprofile.SLASpotSize, printprofile.SLAWallThickness, printprofile.SLAInnerWallLineWidth, printprofile.SLAUseCustomOffsets, printprofile.SLACustomOffsetsSupports);

        // Without custom support offsets, supports use a copy of the wall offset list.
        if (string.IsNullOrEmpty(printprofile.SLACustomOffsetsSupports))
            ls = space2.ToList();

        foreach (BuildLayer item in partsToSlice)
        {
            LayoutBuilder item2 = new LayoutBuilder(item.GetItems(), item.ZTop, item.ThicknessMm, space2, ls, SceneState.GetPrintProfile().SLASpotSize, item.LayerIndex);
            GetLayers().Add(item2);
        }
        int count = 0;

        // Layers are sliced independently. The shared counter uses Interlocked, so progress
        // reports can arrive out of layer order.
        if (SceneState.GetSettings().CPUSlicingMultiThreaded)
        {
            Parallel.For(0, GetLayers().Count, delegate (int l)
            {
                GetLayers()[l].BuildGroups();
                GetLayers()[l].FinishAll();

                Interlocked.Add(ref count, 1);
                ProgressReporter.Log(count, GetLayers().Count, "Slicing the model...    " + LocalizedStrings.LocalizedText279());
            });
        }
        else
        {
            for (int k = 0; k < GetLayers().Count; k++)
            {
                GetLayers()[k].BuildGroups();
                GetLayers()[k].FinishAll();

                Interlocked.Add(ref count, 1);
                ProgressReporter.Log(count, GetLayers().Count, "Slicing the model...    " + LocalizedStrings.LocalizedText279());
            }
        }

        stopwatch2.Stop();
        string msg = "Slicing model. DONE! - (Time: ";
        DebugDraw.LogMessage(msg + stopwatch2.ElapsedMilliseconds);
        // Runs only after every layer has finished slicing, so Relink sees completed neighbours.
        // The first layer gets AppendTrailing and the last gets AppendLeftover. Only interior
        // layers are linked to their next and previous layers.
        if (InfillEnabled)
        {
            stopwatch2.Restart();
            count = 0;
            GetLayers()[0].AppendTrailing();
            GetLayers()[GetLayers().Count - 1].AppendLeftover();
            Parallel.For(0, GetLayers().Count, delegate (int l)
            {
                if (l > 0 && l < GetLayers().Count - 1)
                {
                    GetLayers()[l].Relink(GetLayers()[l + 1], GetLayers()[l - 1]);
                }
                GetLayers()[l].RefreshAll();
                GetLayers()[l].CloseDepth(GetLayers().Count);

                Interlocked.Add(ref count, 1);
                ProgressReporter.Log(count, GetLayers().Count, "Hatching the model...    " + LocalizedStrings.LocalizedText0573());
            });

            stopwatch2.Stop();
            string msg2 = "Hatching model. DONE! - (Time: ";
            DebugDraw.LogMessage(msg2 + stopwatch2.ElapsedMilliseconds);
        }

        stopwatch2.Restart();

        // Bottom speed goes into offsetY as a starting value and travel speed into offsetZ. The
        // layer loop then sets offsetY again for each layer.
        SceneState.offsetY = GetBottomSpeed();
        SceneState.offsetZ = GetTravelSpeed();

        double num = 0.0;
        {
            double layerEnergy = 0.0;
            var zaxisprintrules = new GCodeWriter(false);
            zaxisprintrules.ParseAndValidate(SceneState.GetMachine().GCodeStart, SceneState.GetMachine().GCodeLayer, SceneState.GetMachine().GCodeEnd);

            Stream stream = File.Create(filename);
            try
            {
                StreamWriter streamWriter = new StreamWriter(stream, Encoding.ASCII);
                try
                {
                    // If none of the three endings matches, the StreamWriter keeps its default
                    // NewLine.
                    if (SceneState.GetMachine().GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.CR)
                        streamWriter.NewLine = "\r";

                    if (SceneState.GetMachine().GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.CRLF)
                        streamWriter.NewLine = "\r\n";

                    if (SceneState.GetMachine().GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.LF)
                        streamWriter.NewLine = "\n";

                    foreach (var prc in zaxisprintrules.GetHeaderLines())
                    {
                        // Null layer and energy arguments leave the CURRENTLAYERNUMBER and
                        // CURRENTLAYERICENRGY tokens untouched in header lines.
                        streamWriter.WriteLine(SubstituteTokens(prc.ReplacePlaceholders(0, GetLayers().Count, SceneState.GetPrintProfile(), SceneState.GetMachine(), 0, 0), GetLayers().Count, null, null));
                    }

                    for (int j = 0; j < GetLayers().Count; j++)
                    {
                        // Snapshot of the cumulative modelWeight. The difference after WriteGroups
                        // becomes layerEnergy, so layer j's template lines receive layer j-1's
                        // value, and 0 for the first layer.
                        num = SceneState.modelWeight;

                        if (j < SceneState.GetPrintProfile().SLANrOfBottomLayers)
                        {
                            SceneState.offsetY = GetBottomSpeed();
                        }
                        else
                        {
                            if (SceneState.GetSlicer().HasUniformLayers())
                            {
                                SceneState.offsetY = GetNormalSpeed();
                            }
                            else
                            {
                                // Linear interpolation of speed from layer spacing, with no clamp.
                                // With thickness 0.025 to 0.1, speed 100 to 50 and spacing 0.05: t
                                // = 0.025 / 0.075 ≈ 0.333, and speed = 100 - 0.333 * 50 ≈ 83.3.
                                // Spacing outside the thickness range extrapolates past the speed
                                // range.
                                float _t = ((float)GetLayers()[j].GetSpacing() - adaptiveThicknessMin) / (adaptiveThicknessMax - adaptiveThicknessMin);

                                SceneState.offsetY = adaptiveSpeedMin - _t * (adaptiveSpeedMin - adaptiveSpeedMax);
                            }
                        }
                        foreach (var prh in zaxisprintrules.GetSliceLines())
                        {
                            streamWriter.WriteLine(SubstituteTokens(prh.ReplacePlaceholders(j, GetLayers().Count, SceneState.GetPrintProfile(), SceneState.GetMachine(), 0, 0), GetLayers().Count, j, layerEnergy));
                        }

                        SceneState.useSystemCulture = true;
                        GetLayers()[j].WriteGroups(streamWriter);

                        layerEnergy = SceneState.modelWeight - num;

                        // Reports j rather than j + 1, so the last report shows one less than the
                        // layer count.
                        ProgressReporter.Log(j, GetLayers().Count, "Creating the g-code...    " + LocalizedStrings.ResourceText1562());
                    }

                    foreach (var prc in zaxisprintrules.GetFooterLines())
                    {
                        streamWriter.WriteLine(SubstituteTokens(prc.ReplacePlaceholders(0, GetLayers().Count, SceneState.GetPrintProfile(), SceneState.GetMachine(), 0, 0), GetLayers().Count, null, null));
                    }
                }
                finally
                {
                    // The writer is disposed before the stream, so buffered text is flushed into
                    // the still-open stream.
                    streamWriter.Dispose();
                }
            }
            finally
            {
                if (stream != null) stream.Dispose();
            }

            stopwatch2.Stop();
            string msg3 = "Writing g-code file. DONE! - (Time: ";
            DebugDraw.LogMessage(msg3 + stopwatch2.ElapsedMilliseconds);
            stopwatch.Stop();
            OnFinishedInMs(stopwatch.ElapsedMilliseconds);
        }
    }

    /// <summary>
    /// Replaces tokens in a fixed order with the case-sensitive string.Replace. Layer-number and
    /// previous-energy tokens are replaced only when their arguments are given. CURRENTLAYERENERGY
    /// uses the cumulative modelWeight and CURRENTLASERSPEED uses modelCost, both with five
    /// decimals. CURRENTLAYERTHICKNESS is the profile thickness divided by 1000, so 50 becomes
    /// "0.05000" under the current culture.
    /// </summary>
    public string SubstituteTokens(string rule, int nrOfLayers, int? currentlayernumber, double? currentlayericenrgy)
    {
        if (currentlayernumber.HasValue)
            rule = rule.Replace("CURRENTLAYERNUMBER", $"{currentlayernumber.Value}");

        if (currentlayericenrgy.HasValue)
            rule = rule.Replace("CURRENTLAYERICENRGY", $"{currentlayericenrgy.Value.ToString("F5")}");

        rule = rule.Replace("NROFLAYERS", $"{nrOfLayers}");

        rule = rule.Replace("CURRENTLAYERENERGY", SceneState.modelWeight.ToString("F5"));
        rule = rule.Replace("CURRENTLASERSPEED", SceneState.modelCost.ToString("F5"));
        rule = rule.Replace("CURRENTLAYERTHICKNESS", ((float)SceneState.GetPrintProfile().LayerThickness / 1000f).ToString("F5"));

        return rule;
    }
}
