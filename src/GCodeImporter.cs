/*
 * Turns a G-code file into a displayable object made of line segments grouped by Z height. Execute
 * reads either a supplied stream or the file at the path, as ASCII with a 2048-byte buffer, and
 * passes the reader to ParseGCode. ParseGCode may first count lines for progress reporting, then
 * walks every line. Blank and comment lines switch the feature colour, while move lines add an
 * ArrowSegment from the previous point to the new one. Segments are filed into the layer
 * dictionary whenever Z changes, the bounds grow with each point, and the finished result is added
 * to Objects.
 */
using FCore;
using FCore.exporters3d;
using FCore.objects;
using FCore.printers.fdm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

[ToolbarHint(".gcode importer", CommandCategory.Open, "\r\n    (GCode file) GCode files contain XYZ coordinates for controlling your FDM/SLA machine. You can import the file to check what you are about to print.\r\n    ", 0)]
internal sealed class GCodeImporter : ImportOperation
{
    /// <summary>
    /// Set only by the stream constructor; when it is present, Execute reads from it instead of
    /// opening the path.
    /// </summary>
    private Stream inputStream;

    private GcodeFileDisplay importResult;

    /// <summary>
    /// When true, the file is read twice: once to count lines and once to parse. The stream
    /// constructor turns it off.
    /// </summary>
    private bool countLines = true;

    public GCodeImporter(MessageCallback messageCallback, LogCallback logCallback, string path)
        : base(messageCallback, logCallback, path)
    {
        CanPromptScale = false;
        AutoArrangeEnabled = false;
    }

    public GCodeImporter(MessageCallback messageCallback, LogCallback logCallback, Stream stream, string path)
        : this(messageCallback, logCallback, path)
    {
        SetInputStream(stream);
        countLines = false;
    }

    private Stream GetInputStream()
    {
        return inputStream;
    }

    private void SetInputStream(Stream value)
    {
        inputStream = value;
    }

    public GcodeFileDisplay GetImportResult()
    {
        return importResult;
    }

    public void SetImportResult(GcodeFileDisplay value)
    {
        importResult = value;
    }

    protected override void Execute()
    {
        if (string.IsNullOrEmpty(GetFilePath()))
        {
            // A path is required even when a stream is given, because the result object is named
            // after the file.
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
        }

        if (GetInputStream() != null)
        {
            // A byte order mark in the data overrides the ASCII encoding.
            using (StreamReader reader = new StreamReader(GetInputStream(), Encoding.ASCII, detectEncodingFromByteOrderMarks: true, 2048))
            {
                ParseGCode(reader);
                return;
            }
        }

        using FileStream stream = File.OpenRead(GetFilePath());
        using StreamReader fileReader = new StreamReader(stream, Encoding.ASCII, detectEncodingFromByteOrderMarks: true, 2048);
        ParseGCode(fileReader);
    }

    public void ParseGCode(StreamReader reader)
    {
        int lineCount = 0;
        if (countLines)
        {
            while (reader.ReadLine() != null)
            {
                lineCount++;
            }

            // Rewinds the stream so the second pass parses from the first line.
            reader.BaseStream.Position = 0L;
        }
        else
        {
            // With no count, progress is measured against a fixed total of 100000 lines.
            lineCount = 100000;
        }

        SetImportResult(new GcodeFileDisplay(GetFileName()));
        Vector33 previous = Vector33.Zero;
        // Min starts at the largest float and max at the smallest, so the first point replaces
        // both. With no move lines, the bounds keep these starting values.
        Vector33 min = new Vector33(float.MaxValue);
        Vector33 max = new Vector33(float.MinValue);
        // For 5000 lines the step is 50, so progress is logged about once every 50 lines. Below
        // 100 lines the step is 0, and progress is logged on every line.
        int progressStep = lineCount / 100;
        int progressCount = 0;
        int lineNumber = 0;
        float z = 0f;
        float width = 1f;
        var segmentColor = SkiaSharp.SKColors.DarkGreen;
        var featureColor = SkiaSharp.SKColors.Red;
        float lastFeed = 0f;
        float feed = 0f;
        var feedColor = SkiaSharp.SKColors.Black;
        List<ArrowSegment> segments = new List<ArrowSegment>();
        // The machine origin shifts X and Y of each point but not Z.
        Vector33 bedOffset = SceneState.GetMachine().GetOrigin();
        // Each distinct feed value gets one random dark colour, which is reused for the rest of
        // the file.
        Dictionary<float, SkiaSharp.SKColor> feedColors = new Dictionary<float, SkiaSharp.SKColor>();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            bool hasX = false;
            bool hasY = false;
            lineNumber++;
            // Blank or comment lines change only featureColor. The first matching marker wins, and
            // a comment without any marker keeps the current colour.
            if (line.Trim() == string.Empty || line.StartsWith(EncodedStringTable.LookupString(-2032512806)))
            {
                if (line.Contains(EncodedStringTable.LookupString(-2032616196)))
                {
                    featureColor = SkiaSharp.SKColors.YellowGreen;
                }
                else if (line.Contains(EncodedStringTable.LookupString(-2032616306)))
                {
                    featureColor = SkiaSharp.SKColors.Orange;
                }
                else if (line.Contains(EncodedStringTable.LookupString(-2032616299)))
                {
                    featureColor = SkiaSharp.SKColors.Red;
                }
                else if (line.Contains(EncodedStringTable.LookupString(-2032616284)))
                {
                    featureColor = SkiaSharp.SKColors.SkyBlue;
                }
                else if (line.Contains(EncodedStringTable.LookupString(-2032617057)))
                {
                    featureColor = SkiaSharp.SKColors.DarkCyan;
                }
            }
            else
            {
                // Of the three move prefixes, the first draws in the current feature colour at
                // width 2, and the other two draw Khaki at width 1. The third also resets x, y and
                // z to zero and counts as having both X and Y.
                if (line.StartsWith(EncodedStringTable.LookupString(-2032616233)) || line.StartsWith(EncodedStringTable.LookupString(-2032616671)) || line.StartsWith(EncodedStringTable.LookupString(-2032616988)))
                {
                    if (line.StartsWith(EncodedStringTable.LookupString(-2032616233)))
                    {
                        segmentColor = featureColor;
                        width = 2f;
                    }
                    else if (line.StartsWith(EncodedStringTable.LookupString(-2032616988)))
                    {
                        segmentColor = SkiaSharp.SKColors.Khaki;
                        width = 1f;
                    }
                    else
                    {
                        segmentColor = SkiaSharp.SKColors.Khaki;
                        width = 1f;
                    }

                    float x = 0f;
                    float y = 0f;
                    if (line.StartsWith(EncodedStringTable.LookupString(-2032616988)))
                    {
                        x = 0f;
                        y = 0f;
                        z = 0f;
                        hasX = true;
                        hasY = true;
                    }
                    else
                    {
                        // Tokens are split on single spaces, so the empty tokens left by repeated
                        // spaces are skipped.
                        string[] parts = line.Split(' ');
                        for (int j = 0; j < parts.Length; j++)
                        {
                            if (parts[j].Length == 0)
                            {
                                continue;
                            }

                            if (parts[j][0] == 'F')
                            {
                                // A feed that fails to parse becomes 0, because TryParse writes
                                // the default value on failure.
                                float.TryParse(parts[j].Replace(EncodedStringTable.LookupString(-2032617097), string.Empty), out feed);
                                if (feed != lastFeed)
                                {
                                    if (!feedColors.ContainsKey(feed))
                                    {
                                        feedColors.Add(feed, DrawingHelpers.RandomDarkColor());
                                    }

                                    feedColor = feedColors[feed];
                                }
                            }

                            if (parts[j][0] == 'X' && float.TryParse(parts[j].Replace(EncodedStringTable.LookupString(-2032607268), string.Empty), out x))
                            {
                                hasX = true;
                            }

                            if (parts[j][0] == 'Y' && float.TryParse(parts[j].Replace(EncodedStringTable.LookupString(-2032607276), string.Empty), out y))
                            {
                                hasY = true;
                            }

                            // Z stays set across lines; a Z that fails to parse becomes 0.
                            if (parts[j][0] == 'Z')
                            {
                                float.TryParse(parts[j].Replace(EncodedStringTable.LookupString(-2032607700), string.Empty), out z);
                            }
                        }
                    }

                    // A move with neither X nor Y is dropped, but a Z it carries stays in effect.
                    // The continue also skips the lastFeed update and the progress step below.
                    if (!hasX && !hasY)
                    {
                        continue;
                    }

                    // When Z changes, the segments gathered so far are filed under the previous
                    // point's Z, appending if that layer already exists. For moves at Z 0.2
                    // followed by a move to Z 0.4, the first batch goes under 0.2 and the new
                    // segment starts the 0.4 batch.
                    if (z != previous.Z)
                    {
                        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032616962) + z);
                        if (GetImportResult().GetLayers().ContainsKey(previous.Z))
                        {
                            GetImportResult().GetLayers()[previous.Z].AddRange(segments);
                        }
                        else
                        {
                            GetImportResult().GetLayers().Add(previous.Z, segments);
                        }

                        segments = new List<ArrowSegment>();
                    }

                    Vector33 point = new Vector33(x + bedOffset.X, y + bedOffset.Y, z);
                    // The first segment starts at Vector33.Zero, which is not shifted by the bed
                    // offset. The feed value travels with each segment in LabelOffset.
                    ArrowSegment item = new ArrowSegment(previous, point, segmentColor, null, width, false, false)
                    {
                        LabelOffset = feed,
                        LabelColor = feedColor
                    };
                    segments.Add(item);
                    // Both endpoints widen the bounds, so the starting zero point is included in
                    // them too.
                    max = Vector33.ComponentMax(previous, max);
                    min = Vector33.ComponentMin(previous, min);
                    max = Vector33.ComponentMax(point, max);
                    min = Vector33.ComponentMin(point, min);
                    previous = point;
                }

                lastFeed = feed;
                string progressText = LocalizedStrings.LocalizedText1422();
                if (progressCount * progressStep < lineNumber)
                {
                    progressCount++;
                    ProgressReporter.Log(lineNumber, lineCount, progressText);
                }
            }
        }

        // Segments still pending after the last line are filed under the final Z.
        if (segments.Count > 0)
        {
            if (GetImportResult().GetLayers().ContainsKey(z))
            {
                GetImportResult().GetLayers()[z].AddRange(segments);
            }
            else
            {
                GetImportResult().GetLayers().Add(z, segments);
            }
        }

        // The same box is used for both the primary and the secondary bounds.
        GetImportResult().SetPrimaryBounds(new BoundingBox2(min, max));
        GetImportResult().SetSecondaryBounds(new BoundingBox2(min, max));
        Objects.Add(GetImportResult());
    }
}
