/*
 * Turns three template texts, a header, a per-layer body and a footer, into lists of
 * ScriptTemplate lines, then writes them into one output file per export call. SplitSections fills
 * the lists; with empty lists the exports write no template lines. Each export expands the header
 * once, the body once for every slice in the job, and the footer once, using the machine's chosen
 * line ending. The lists are shared mutable state reachable through the getters and setters, so
 * callers can replace or extend them between calls. In ink mode ExportGCode also writes a fixed
 * block of settings lines before the header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.fjobV2.machineexportfiles.gcode_zaxis;
using FCore.pelleria;
using FCore.slicer;
using FCore.slicer.creationworkshop;

internal sealed class SliceWriter
{
    /// <summary>
    /// Parsed template lines are kept in input order. Header and footer lines are expanded once per
    /// export, and body lines once per slice.
    /// </summary>
    private List<ScriptTemplate> headerLines;
    private List<ScriptTemplate> bodyLines;
    private List<ScriptTemplate> footerLines;
    /// <summary>
    /// Only ExportGCode reads this flag, to decide whether to write its settings block.
    /// </summary>
    private bool inkMode;

    /// <summary>
    /// Starts with three empty lists so SplitSections can append to them and the exports can
    /// iterate them right away.
    /// </summary>
    public SliceWriter(bool inkMode)
    {
        SetHeaderLines(new List<ScriptTemplate>());
        SetFooterLines(new List<ScriptTemplate>());
        SetBodyLines(new List<ScriptTemplate>());
        SetInkMode(inkMode);
    }

    public List<ScriptTemplate> HeaderLines()
    {
        return headerLines;
    }

    /// <summary>
    /// Stores the list reference itself, so the caller's list is the one later appended to and
    /// read.
    /// </summary>
    public void SetHeaderLines(List<ScriptTemplate> value)
    {
        headerLines = value;
    }

    public List<ScriptTemplate> BodyLines()
    {
        return bodyLines;
    }

    public void SetBodyLines(List<ScriptTemplate> value)
    {
        bodyLines = value;
    }

    public List<ScriptTemplate> FooterLines()
    {
        return footerLines;
    }

    public void SetFooterLines(List<ScriptTemplate> value)
    {
        footerLines = value;
    }

    public bool IsInkMode()
    {
        return inkMode;
    }

    public void SetInkMode(bool value)
    {
        inkMode = value;
    }

    /// <summary>
    /// Each text is split on Environment.NewLine with empty entries kept, so a trailing newline
    /// adds an empty template line, an empty text yields one empty line, and text using a different
    /// line break stays one line. Lines are appended to the current lists without clearing them, so
    /// a second call adds to the first call's lines.
    /// </summary>
    public bool SplitSections(string header, string body, string footer)
    {
        string[] headerParts = header.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        string[] bodyParts = body.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        string[] footerParts = footer.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        // Progress counts all three sections together: with 2 header, 3 body and 1 footer lines,
        // total is 6 and Log is called with current 0 through 5.
        int total = headerParts.Length + bodyParts.Length + footerParts.Length;
        int current = 0;

        foreach (string line in headerParts)
        {
            HeaderLines().Add(new ScriptTemplate(line));
            ProgressReporter.Log(current, total, ResourceStrings2.ParsingTemplateText());
            current++;
        }

        foreach (string line in bodyParts)
        {
            BodyLines().Add(new ScriptTemplate(line));
            ProgressReporter.Log(current, total, ResourceStrings2.ParsingTemplateText());
            current++;
        }

        foreach (string line in footerParts)
        {
            FooterLines().Add(new ScriptTemplate(line));
            ProgressReporter.Log(current, total, ResourceStrings2.ParsingTemplateText());
            current++;
        }

        // Returns false if any line has allSucceeded false or fails HasBalancedBrackets. Every
        // line has already been added by this point, so a false result still leaves the lists
        // filled.
        if (HeaderLines().Where(line => !line.allSucceeded || !line.HasBalancedBrackets()).Count() > 0
            || BodyLines().Where(line => !line.allSucceeded || !line.HasBalancedBrackets()).Count() > 0
            || FooterLines().Where(line => !line.allSucceeded || !line.HasBalancedBrackets()).Count() > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Creates or overwrites the file at path and returns the same path. The file holds the
    /// optional ink block, then the header, then the body repeated per slice, then the footer. For
    /// example, 2 header, 3 body and 1 footer lines over 100 slices give 2 + 300 + 1 = 303 template
    /// lines.
    /// </summary>
    public string ExportGCode(string path, SliceJob job, Machine machine, PrintProfile profile, SliceBuildConfig config)
    {
        int sliceCount = job.Slices.Count;

        // The using block closes the file even if an expansion throws, and the path is returned
        // only when the writing finishes.
        using (StreamWriter writer = new StreamWriter(path))
        {
            // Sets the terminator WriteLine uses from the machine setting; if none of the three
            // values matches, the writer keeps its default Environment.NewLine.
            if (machine.GCodeLineEnding == GCodeEndOfLineChar.CR)
            {
                writer.NewLine = ResourceStrings.GetString(1582508914);
            }
            else if (machine.GCodeLineEnding == GCodeEndOfLineChar.CRLF)
            {
                writer.NewLine = ResourceStrings.GetString(1582508923);
            }
            else if (machine.GCodeLineEnding == GCodeEndOfLineChar.LF)
            {
                writer.NewLine = ResourceStrings.GetString(1582505973);
            }

            // Each line here concatenates resource text with one value from config,
            // config.InkConfig, machine or sliceCount, some formatted through one shared format
            // string. Lines with no value are written as resource text alone.
            if (IsInkMode())
            {
                writer.WriteLine(ResourceStrings.GetString(1582401247));
                writer.WriteLine(ResourceStrings.GetString(1582401261) + string.Format(ResourceStrings.GetString(1582401166), config.DotsPermmX) + ResourceStrings.GetString(1582401208));
                writer.WriteLine(ResourceStrings.GetString(1582401193) + string.Format(ResourceStrings.GetString(1582401166), config.DotsPermmY) + ResourceStrings.GetString(1582401208));
                writer.WriteLine(ResourceStrings.GetString(1582401354) + config.XResolution.ToString() + ResourceStrings.GetString(1582401383));
                writer.WriteLine(ResourceStrings.GetString(1582401310) + config.YResolution.ToString() + ResourceStrings.GetString(1582401383));
                writer.WriteLine(ResourceStrings.GetString(1582401339) + string.Format(ResourceStrings.GetString(1582401166), config.InkConfig.SliceHeight) + ResourceStrings.GetString(1582401492));
                writer.WriteLine(ResourceStrings.GetString(1582401480) + config.InkConfig.LayerTime.ToString() + ResourceStrings.GetString(1582401509));
                writer.WriteLine(ResourceStrings.GetString(1582401433) + config.RenderOutlines.ToString());
                writer.WriteLine(ResourceStrings.GetString(1582401466) + config.OutlineWidth_Inset.ToString());
                writer.WriteLine(ResourceStrings.GetString(1582399575) + config.OutlineWidth_Outset.ToString());
                writer.WriteLine(ResourceStrings.GetString(1582399600) + config.InkConfig.FirstLayerTime.ToString() + ResourceStrings.GetString(1582401509));
                writer.WriteLine(ResourceStrings.GetString(1582399501) + config.InkConfig.NumberofBottomLayers.ToString() + ResourceStrings.GetString(1582401383));
                writer.WriteLine(ResourceStrings.GetString(1582399534) + config.BlankTime.ToString() + ResourceStrings.GetString(1582401509));
                writer.WriteLine(ResourceStrings.GetString(1582399691) + config.Direction + ResourceStrings.GetString(1582499342));
                writer.WriteLine(ResourceStrings.GetString(1582399716) + config.LiftDistance.ToString() + ResourceStrings.GetString(1582401492));
                writer.WriteLine(ResourceStrings.GetString(1582399617) + 0.ToString() + ResourceStrings.GetString(1582499342));
                writer.WriteLine(ResourceStrings.GetString(1582399650) + config.AntiAliasing.ToString() + ResourceStrings.GetString(1582499342));
                writer.WriteLine(ResourceStrings.GetString(1582399871) + config.AntiAliasingValue.ToString() + ResourceStrings.GetString(1582401383));
                writer.WriteLine(ResourceStrings.GetString(1582399768) + string.Format(ResourceStrings.GetString(1582401166), config.LiftFeedRate) + ResourceStrings.GetString(1582399797));
                writer.WriteLine(ResourceStrings.GetString(1582399787) + string.Format(ResourceStrings.GetString(1582401166), config.BottomLiftFeedRate) + ResourceStrings.GetString(1582399797));
                writer.WriteLine(ResourceStrings.GetString(1582399940) + string.Format(ResourceStrings.GetString(1582401166), config.LiftRetractRate) + ResourceStrings.GetString(1582399797));
                writer.WriteLine(ResourceStrings.GetString(1582399969) + config.FlipX.ToString() + ResourceStrings.GetString(1582499342));
                writer.WriteLine(ResourceStrings.GetString(1582399874) + config.FlipY.ToString() + ResourceStrings.GetString(1582499342));
                writer.WriteLine(ResourceStrings.GetString(1582400095));
                writer.WriteLine(ResourceStrings.GetString(1582400113) + sliceCount.ToString());
                writer.WriteLine(ResourceStrings.GetString(1582400013));
                writer.WriteLine(ResourceStrings.GetString(1582400039) + machine.SizeX.ToString() + ResourceStrings.GetString(1582400192));
                writer.WriteLine(ResourceStrings.GetString(1582400245) + machine.SizeY.ToString() + ResourceStrings.GetString(1582400192));
                writer.WriteLine(ResourceStrings.GetString(1582400150) + machine.SizeZ.ToString() + ResourceStrings.GetString(1582400192));
                writer.WriteLine(ResourceStrings.GetString(1582400179));
            }

            AppSettings.ComputeModelTotals();
            // The estimate is truncated toward zero: 12,345.6 ms becomes 12.3456 and then 12
            // seconds.
            int totalSeconds = (int)(profile.EstimateTotalTimeMs(sliceCount) / 1000f);

            // Header and footer lines get 0 as the first and last expansion arguments, where body
            // lines get the slice index and its white_pixel_count.
            foreach (ScriptTemplate line in HeaderLines())
            {
                writer.WriteLine(line.ExpandPlaceholders(0, sliceCount, profile, machine, totalSeconds, 0));
            }

            // With no slices only the header and footer are written. Slice i passes its own index
            // and white_pixel_count, so each body repetition can differ per layer.
            for (int i = 0; i < sliceCount; i++)
            {
                Slice slice = job.Slices[i];
                foreach (ScriptTemplate line in BodyLines())
                {
                    writer.WriteLine(line.ExpandPlaceholders(i, sliceCount, profile, machine, totalSeconds, slice.white_pixel_count));
                }
            }

            foreach (ScriptTemplate line in FooterLines())
            {
                writer.WriteLine(line.ExpandPlaceholders(0, sliceCount, profile, machine, totalSeconds, 0));
            }
        }

        return path;
    }

    /// <summary>
    /// Writes the same header, per-slice body and footer as ExportGCode, with the same line-ending
    /// choice and time estimate. It never writes the ink-mode block, so it takes no build config
    /// and ignores IsInkMode.
    /// </summary>
    public string ExportGCodeLayers(string path, SliceJob job, Machine machine, PrintProfile profile)
    {
        int sliceCount = job.Slices.Count;

        using (StreamWriter writer = new StreamWriter(path))
        {
            if (machine.GCodeLineEnding == GCodeEndOfLineChar.CR)
            {
                writer.NewLine = ResourceStrings.GetString(1582508914);
            }
            else if (machine.GCodeLineEnding == GCodeEndOfLineChar.CRLF)
            {
                writer.NewLine = ResourceStrings.GetString(1582508923);
            }
            else if (machine.GCodeLineEnding == GCodeEndOfLineChar.LF)
            {
                writer.NewLine = ResourceStrings.GetString(1582505973);
            }

            AppSettings.ComputeModelTotals();
            int totalSeconds = (int)(profile.EstimateTotalTimeMs(sliceCount) / 1000f);

            foreach (ScriptTemplate line in HeaderLines())
            {
                writer.WriteLine(line.ExpandPlaceholders(0, sliceCount, profile, machine, totalSeconds, 0));
            }

            for (int i = 0; i < sliceCount; i++)
            {
                Slice slice = job.Slices[i];
                foreach (ScriptTemplate line in BodyLines())
                {
                    writer.WriteLine(line.ExpandPlaceholders(i, sliceCount, profile, machine, totalSeconds, slice.white_pixel_count));
                }
            }

            foreach (ScriptTemplate line in FooterLines())
            {
                writer.WriteLine(line.ExpandPlaceholders(0, sliceCount, profile, machine, totalSeconds, 0));
            }
        }

        return path;
    }
}
