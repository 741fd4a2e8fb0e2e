/*
 * Turns three blocks of template text (header, per-slice body and footer) into GcodeTemplate
 * lists, then expands those lists into a G-code file for a sliced job. ParseAndValidate or the
 * setters must fill the lists first, because WriteGCodeFile only replays what the three lists
 * hold: header lines once, slice lines once per slice, then footer lines once. The lists are the
 * state shared between the two steps. The extendedHeader flag only affects the overload that takes
 * a SliceBuildConfig, where it adds a block of build settings before the templates. Line endings
 * follow the machine's GCodeLineEnding setting.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using FMLib2.fmpro.eepromeditor.dialogs;
using System.Security.Cryptography;
using FMaterials2;
using FCore.luwak;
using FMLib2.fmpro.printprofilesdlgs;
using FMLib2.fmpro.interfacecomponents.eepromnameselector;
using FCore.debully;
using FMLib2.fmpro.aa_toolsmodulestags.FPrinterMaintenance;
using FMaterials2.PrintResin;
using FMaterials2.Profile;
using FMaterials2.ResetProfile;
using FMLib2.GamifiedMaintenance;
using FMLib2.fmpro.interfacecomponents.acesswindow;
using FMLib2.fmpro.jobExport;
using FMLib2.fmpro.PreJobManager;
using FMLib2.fmpro;
using FMLib2.fmpro.dnd;
using FMLib2.fmpro.locationEditor;
using FCore.fjobV2;
using FMLib2.fmpro.printtimeestimate;
using FCore.pelleria;
using FEngine;
using FMLib2.fmpro.buildareapreview;
using FCore.fcalozd_logo;
using FCore.fcalozd_calibration;
using FCore.fcalozd_icons;
using FCore.calozdData.plato_calibration_and_logo_tool;
using FMLib2.controllers.plato_calibration;
using FMLib2.controllers.plato_calibration.logo_calibration;
using FMLib2.fmpro.materialprofilemanagement;
using FMLib2.fmpro.materialprofilemanagement.MaterialLinkManager;
using FMLib2.fmpro.materialprofilemanagement.material_editing_system;
using FMLib2.fmpro.materialprofilemanagement.materialmapping;
using FJada;
using FMLib2.workstation2;
using FMLib2.fmpro.GCodeRTC;
using FCommon.machine_image_review.jobmgmt;
using FMLib2.fmpro.advisoryview;
using FMLib2.fmpro.jobrestrictions;
using FCore.fprintqueue.queue_validator;
using FClip;
using FMLib2.common;
using FMLib2.fmpro.workstation;
using FCore.fprintqueue;
using FMLib2.fmpro.txreconcile;
using FMLib2.fmpro.yrevision;
using FMLib2.fmpro.yrevision.redoModeTool;
using FMLib2.fmpro.yrevision.stageSelector;
using FMLib2.fmpro.yrevision.stair_step_yr;
using FMLib2.fmpro.geometrics;
using FMLib2.fmpro.settingsexporterimporter;
using FMLib2.fmpro.serialexchange;
using FMLib2.fmpro.uniformitycalibration;
using FMLib2.common.scanners.acuityscanner;
using FCommon.edgeusage;
using FClipper2;
using Avalonia.Controls.PanAndZoom;
using System.Windows;
using FCore.fserial.commands.material_printing;
using FCommon.machine_architecture;
using FClip.ClipperLib;
using FEngine.scene;
using FMLib2.common.zoompan;
using FMLib2.printProgress4X;
using FMLib2.common.adheliasetter;
using FCore.machinesjobme;
using System.IO;
using System.Xml.Serialization;
using FCommon.util;
using FClip;

internal sealed class GCodeWriter
{
    /// <summary>
    /// Template lines written once, before any slice. ParseAndValidate appends to this list rather
    /// than replacing it.
    /// </summary>
    private List<GcodeTemplate> headerLines;
    /// <summary>
    /// Template lines repeated for every slice, each time with that slice's index and white pixel
    /// count.
    /// </summary>
    private List<GcodeTemplate> sliceLines;
    private List<GcodeTemplate> footerLines;
    /// <summary>
    /// Read only by the WriteGCodeFile overload that takes a SliceBuildConfig. The other overload
    /// ignores it.
    /// </summary>
    private Boolean extendedHeader;

    /// <summary>
    /// Starts with three empty lists, so a fresh writer outputs nothing from templates until
    /// ParseAndValidate or the setters supply lines.
    /// </summary>
    public GCodeWriter(Boolean extendedHeader)
    {
        SetHeaderLines(new List<GcodeTemplate>());
        SetFooterLines(new List<GcodeTemplate>());
        SetSliceLines(new List<GcodeTemplate>());
        SetExtendedHeader(extendedHeader);
    }

    public List<GcodeTemplate> GetHeaderLines()
    {
        return headerLines;
    }

    /// <summary>
    /// Stores the caller's list reference, not a copy, so later changes to that list appear in
    /// written output. ParseAndValidate also appends into the caller's list.
    /// </summary>
    public void SetHeaderLines(List<GcodeTemplate> json)
    {
        headerLines = json;
    }

    public List<GcodeTemplate> GetSliceLines()
    {
        return sliceLines;
    }

    public void SetSliceLines(List<GcodeTemplate> json)
    {
        sliceLines = json;
    }

    public List<GcodeTemplate> GetFooterLines()
    {
        return footerLines;
    }

    public void SetFooterLines(List<GcodeTemplate> json)
    {
        footerLines = json;
    }

    public Boolean IsExtendedHeader()
    {
        return extendedHeader;
    }

    public void SetExtendedHeader(Boolean value)
    {
        extendedHeader = value;
    }

    /// <summary>
    /// Splits each text on Environment.NewLine and wraps every piece in a GcodeTemplate, logging
    /// progress after each line. It returns false if any line in any section has ExpressionsOk
    /// false or IsValid false. Every parsed line stays in the lists even when validation fails.
    /// </summary>
    public Boolean ParseAndValidate(String headerText, String sliceText, String footerText)
    {
        // StringSplitOptions.None keeps empty pieces. Empty text yields one empty template line,
        // and a trailing newline adds an empty last line. Text that uses a different line break
        // than Environment.NewLine stays as a single line.
        String[] headerSplit = headerText.Split(new String[] { Environment.NewLine }, StringSplitOptions.None);
        String[] sliceSplit = sliceText.Split(new String[] { Environment.NewLine }, StringSplitOptions.None);
        String[] footerSplit = footerText.Split(new String[] { Environment.NewLine }, StringSplitOptions.None);
        // Progress is measured against the sum of all three piece counts. For example, 2 header, 3
        // slice and 1 footer pieces give a total of 6, with progress calls for counters 0 through
        // 5.
        Int32 totalLines = headerSplit.Length + sliceSplit.Length + footerSplit.Length;
        Int32 lineCounter = 0;
        foreach (String headerLine in headerSplit)
        {
            GetHeaderLines().Add(new GcodeTemplate(headerLine));
            ProgressReporter.Log(lineCounter, totalLines, LocalizedStrings.riu());
            lineCounter++;
        }

        foreach (String sliceLine in sliceSplit)
        {
            GetSliceLines().Add(new GcodeTemplate(sliceLine));
            ProgressReporter.Log(lineCounter, totalLines, LocalizedStrings.riu());
            lineCounter++;
        }

        foreach (String footerLine in footerSplit)
        {
            GetFooterLines().Add(new GcodeTemplate(footerLine));
            ProgressReporter.Log(lineCounter, totalLines, LocalizedStrings.riu());
            lineCounter++;
        }
        // Validation runs only after all three sections are parsed, so an invalid header line
        // still lets the slice and footer lines be added.
        if (GetHeaderLines().Where(line => line.ExpressionsOk == false || line.IsValid() == false).Count() > 0 ||
            GetSliceLines().Where(line => line.ExpressionsOk == false || line.IsValid() == false).Count() > 0 ||
            GetFooterLines().Where(line => line.ExpressionsOk == false || line.IsValid() == false).Count() > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the file at path and returns that same path. Header lines are expanded with slice
    /// index 0 and pixel count 0. Then every slice template is repeated for each slice with its own
    /// index and white pixel count, and the footer uses the same arguments as the header. For
    /// example, 4 slice templates over 250 slices produce 1000 body lines.
    /// </summary>
    public String WriteGCodeFile(String path, FCore.slicer.SliceJob job, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, FCore.slicer.creationworkshop.SliceBuildConfig config)
    {
        Int32 i;
        StreamWriter writer;
        // Read once and used for the extended block, for placeholder expansion and as the loop
        // bound.
        Int32 sliceCount = job.Slices.Count;
        // Created before the try, so if the file cannot be opened the exception is thrown without
        // reaching the finally. A StreamWriter opened on a path overwrites any existing file.
        writer = new StreamWriter(path);
        try
        {
            // Picks the writer's line terminator from the machine's GCodeLineEnding. A value other
            // than these three leaves the StreamWriter default, Environment.NewLine.
            if (machine.GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.CR)
            {
                writer.NewLine = EncodedStringTable.LookupString(-2032505382);
            }
            else if (machine.GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.CRLF)
            {
                writer.NewLine = EncodedStringTable.LookupString(-2032505407);
            }
            else if (machine.GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.LF)
            {
                writer.NewLine = EncodedStringTable.LookupString(-2032516999);
            }

            // Written before any template line, so these settings lines come first in the file
            // when the flag is set. Several numeric values go through the same format string. One
            // line writes a literal 0 whatever the config holds.
            if (IsExtendedHeader())
            {
                writer.WriteLine(EncodedStringTable.LookupString(-2032624590));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624544) + String.Format(EncodedStringTable.LookupString(-2032624573), config.DotsPermmX) + EncodedStringTable.LookupString(-2032624467));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624452) + String.Format(EncodedStringTable.LookupString(-2032624573), config.DotsPermmY) + EncodedStringTable.LookupString(-2032624467));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624481) + config.XResolution.ToString() + EncodedStringTable.LookupString(-2032624390));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624397) + config.YResolution.ToString() + EncodedStringTable.LookupString(-2032624390));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624850) + String.Format(EncodedStringTable.LookupString(-2032624573), config.InkConfig.SliceHeight) + EncodedStringTable.LookupString(-2032624887));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624867) + config.InkConfig.LayerTime.ToString() + EncodedStringTable.LookupString(-2032624776));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624820) + config.RenderOutlines.ToString());
                writer.WriteLine(EncodedStringTable.LookupString(-2032624721) + config.OutlineWidth_Inset.ToString());
                writer.WriteLine(EncodedStringTable.LookupString(-2032624758) + config.OutlineWidth_Outset.ToString());
                writer.WriteLine(EncodedStringTable.LookupString(-2032624667) + config.InkConfig.FirstLayerTime.ToString() + EncodedStringTable.LookupString(-2032624776));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624704) + config.InkConfig.NumberofBottomLayers.ToString() + EncodedStringTable.LookupString(-2032624390));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625117) + config.BlankTime.ToString() + EncodedStringTable.LookupString(-2032624776));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625122) + config.Direction + EncodedStringTable.LookupString(-2032509569));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625031) + config.LiftDistance.ToString() + EncodedStringTable.LookupString(-2032624887));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625068) + 0 + EncodedStringTable.LookupString(-2032509569));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624969) + config.AntiAliasing.ToString() + EncodedStringTable.LookupString(-2032509569));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625006) + config.AntiAliasingValue.ToString() + EncodedStringTable.LookupString(-2032624390));
                writer.WriteLine(EncodedStringTable.LookupString(-2032624947) + String.Format(EncodedStringTable.LookupString(-2032624573), config.LiftFeedRate) + EncodedStringTable.LookupString(-2032625368));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625346) + String.Format(EncodedStringTable.LookupString(-2032624573), config.BottomLiftFeedRate) + EncodedStringTable.LookupString(-2032625368));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625383) + String.Format(EncodedStringTable.LookupString(-2032624573), config.LiftRetractRate) + EncodedStringTable.LookupString(-2032625368));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625292) + config.FlipX.ToString() + EncodedStringTable.LookupString(-2032509569));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625321) + config.FlipY.ToString() + EncodedStringTable.LookupString(-2032509569));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625230));
                // Uses the same slice count that bounds the slice loop below.
                writer.WriteLine(EncodedStringTable.LookupString(-2032625180) + sliceCount);
                writer.WriteLine(EncodedStringTable.LookupString(-2032625216));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625606) + machine.SizeX.ToString() + EncodedStringTable.LookupString(-2032625643));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625560) + machine.SizeY.ToString() + EncodedStringTable.LookupString(-2032625643));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625589) + machine.SizeZ.ToString() + EncodedStringTable.LookupString(-2032625643));
                writer.WriteLine(EncodedStringTable.LookupString(-2032625498));
            }

            SceneState.RefreshPreview();
            // The profile's estimate is divided by 1000 and then truncated toward zero by the
            // cast, so 12999 becomes 12. The same value is passed to every header, slice and
            // footer line.
            Int32 estimatedTime = (Int32)(profile.EstimateTotalTime(sliceCount) / 1000f);
            foreach (GcodeTemplate headerLine in GetHeaderLines())
            {
                writer.WriteLine(headerLine.ReplacePlaceholders(0, sliceCount, profile, machine, estimatedTime, 0));
            }

            // Slices are read by position from 0 to sliceCount - 1, so the order of the job's
            // Slices list is the output order.
            for (i = 0; i < sliceCount; i++)
            {
                FCore.slicer.Slice slice = job.Slices[i];
                foreach (GcodeTemplate sliceLine in GetSliceLines())
                {
                    // Every slice template gets the current position i and this slice's
                    // white_pixel_count, unlike the header and footer, which get 0 for both.
                    writer.WriteLine(sliceLine.ReplacePlaceholders(i, sliceCount, profile, machine, estimatedTime, slice.white_pixel_count));
                }
            }

            foreach (GcodeTemplate footerLine in GetFooterLines())
            {
                writer.WriteLine(footerLine.ReplacePlaceholders(0, sliceCount, profile, machine, estimatedTime, 0));
            }
        }
        finally
        {
            // Disposing in finally closes the file even if a template expansion throws, leaving
            // whatever was written so far on disk.
            writer.Dispose();
        }

        return path;
    }

    /// <summary>
    /// Produces the same output as the config overload but never writes the extended settings
    /// block, whatever IsExtendedHeader returns.
    /// </summary>
    public String WriteGCodeFile(String path, FCore.slicer.SliceJob job, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile)
    {
        Int32 i;
        StreamWriter writer;
        Int32 sliceCount = job.Slices.Count;
        writer = new StreamWriter(path);
        try
        {
            if (machine.GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.CR)
            {
                writer.NewLine = EncodedStringTable.LookupString(-2032505382);
            }
            else if (machine.GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.CRLF)
            {
                writer.NewLine = EncodedStringTable.LookupString(-2032505407);
            }
            else if (machine.GCodeLineEnding == FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar.LF)
            {
                writer.NewLine = EncodedStringTable.LookupString(-2032516999);
            }

            SceneState.RefreshPreview();
            Int32 estimatedTime = (Int32)(profile.EstimateTotalTime(sliceCount) / 1000f);
            foreach (GcodeTemplate headerLine in GetHeaderLines())
            {
                writer.WriteLine(headerLine.ReplacePlaceholders(0, sliceCount, profile, machine, estimatedTime, 0));
            }

            for (i = 0; i < sliceCount; i++)
            {
                FCore.slicer.Slice slice = job.Slices[i];
                foreach (GcodeTemplate sliceLine in GetSliceLines())
                {
                    writer.WriteLine(sliceLine.ReplacePlaceholders(i, sliceCount, profile, machine, estimatedTime, slice.white_pixel_count));
                }
            }

            foreach (GcodeTemplate footerLine in GetFooterLines())
            {
                writer.WriteLine(footerLine.ReplacePlaceholders(0, sliceCount, profile, machine, estimatedTime, 0));
            }
        }
        finally
        {
            writer.Dispose();
        }

        return path;
    }
}
