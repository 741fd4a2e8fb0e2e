/*
 * Turns a JSON project file into a DLP Machine with print profiles. ReadMachine deserializes the
 * file into a ProjectFileRecord, then ToMachine sets fixed machine options, dead zone, build size,
 * resolution and mirroring from the printer info, and rewrites the start, layer and end G-code of
 * the first slice of the first material through ConvertGCode. Each slice of that material becomes
 * one PrintProfile filled by ApplySliceSettings, which converts seconds to milliseconds, turns
 * percentages into factors and derives fast retract distances from the lift heights.
 */
using System;

using System.IO;
using System.Linq;
using System.Text.Json;

using FCore.pelleria;

internal sealed class JsonMachineReader : MachineLocator
{
    
    /// <summary>
    /// Reports failure through result and errormesage only when deserialization yields null, as for
    /// a file holding the JSON literal null; a missing file or malformed JSON throws from
    /// File.ReadAllText or JsonSerializer.Deserialize instead of setting result to false.
    /// </summary>
    public override Machine ReadMachine(string filename, out bool result, out string errormesage)
    {
        result = true;
        errormesage = string.Empty;
        string scontent = File.ReadAllText(filename);
        ProjectFileRecord apfinfo = JsonSerializer.Deserialize<ProjectFileRecord>(scontent);
        if (apfinfo == null)
        {
            result = false;
            errormesage = "error";
            return null;
        }
        else
        {
            return ToMachine(apfinfo);
        }
    }

    public static Machine ToMachine(ProjectFileRecord apfinfo)
    {
        Machine machine = new Machine(MachineType.DLP, "Axtra2 CTB Projects");
        machine.SliceFormatId = SliceFormat.CTBSdk;
        machine.SectionGCode = true;
        machine.GCodeExportForDlp = true;
        machine.GcodeFilename = "MainExposure.gcode";
        PrintSettings printerinfo = apfinfo.printerinfo;
        // Only the SectionDeadZone flag depends on the enable setting; the four offsets below are
        // copied either way.
        if (apfinfo.printerinfo.bbuildareaoffsetenable.currentvalue)
        {
            machine.SectionDeadZone = true;
        }
        machine.DeadzoneYmin = ((float)printerinfo.buildareaoffsetbottom.currentvalue);
        machine.DeadzoneXmin = ((float)printerinfo.buildareaoffsetleft.currentvalue);
        machine.DeadzoneXmax = ((float)printerinfo.buildareaoffsetright.currentvalue);
        // Ymax is read from the top offset.
        machine.DeadzoneYmax = ((float)printerinfo.buildareaoffsettop.currentvalue);
        // First() throws InvalidOperationException when material or its slice list is empty, so a
        // project needs at least one slice; all three G-code blocks come from that first slice
        // only, while later slices contribute only profiles.
        machine.GCodeLayer = ConvertGCode(machine, apfinfo.material.First().slice.First().gcode.layergcode.currentvalue);
        machine.GCodeEnd = ConvertGCode(machine, apfinfo.material.First().slice.First().gcode.endgcode.currentvalue);
        machine.GCodeStart = ConvertGCode(machine, apfinfo.material.First().slice.First().gcode.startgcode.currentvalue);
        machine.SizeZ = ((float)printerinfo.machineheight.currentvalue);
        machine.SizeX = ((float)printerinfo.machinewidth.currentvalue);
        machine.SizeY = ((float)printerinfo.machinedepth.currentvalue);
        machine.PixelsX = printerinfo.resolutionx.currentvalue;
        machine.PixelsY = printerinfo.resolutiony.currentvalue;
        machine.Name = printerinfo.machinename.currentvalue;

        // Project type 0 leaves the image unmirrored, 1 mirrors along X and 2 along Y. Any other
        // value leaves FlipX and FlipY as the Machine constructor set them.
        if (printerinfo.projecttype.currentvalue.Equals(0))
        {
            machine.FlipX = false;
            machine.FlipY = false;
        }
        else if (printerinfo.projecttype.currentvalue.Equals(1))
        {
            machine.FlipX = true;
            machine.FlipY = false;
        }
        else if (printerinfo.projecttype.currentvalue.Equals(2))
        {
            machine.FlipX = false;
            machine.FlipY = true;
        }

        if (apfinfo.material[0].slice.Count > 0)
        {
            // Drops profiles already on the new machine so that only the project's slices remain.
            machine.printprofiles.Clear();
        }
        foreach (SliceItem slice in apfinfo.material[0].slice)
        {
            // Each profile is named after its slice and filled before being added, so the list
            // keeps the slice order.
            PrintProfile profile = new PrintProfile(machine);
            profile.PName = slice.name;
            ApplySliceSettings(profile, slice);
            machine.printprofiles.Add(profile);
        }
        return machine;
    }

    private static void ApplySliceSettings(PrintProfile config, SliceItem slice)
    {
        // Layer height is scaled by 1000, for example 0.05 becomes 50.
        config.LayerThickness = 1000f * ((float)slice.print.layerheight.currentvalue);
        config.AntiAliasing = PrintProfile.ParseAntiAliasing(slice.advanced.antialiaslevel.currentvalue);
        // When the flag is off, both XY compensation values keep whatever the new PrintProfile
        // holds.
        if (slice.advanced.bbottominnerouttercircleoffsetenable.currentvalue)
        {
            config.XYCompensationBottom = ((float)slice.advanced.bottomouttercircleoffset.currentvalue);
            config.XYCompensation = ((float)slice.advanced.outtercircleoffset.currentvalue);
        }
        
        if (slice.advanced.enable_scale_compensation.currentvalue)
        {
            config.ShrinkageScaleCorrection = true;
            // Percentages become factors: 100 gives 1.0 and 101.5 gives 1.015.
            config.ShrinkageScaleX = ((float)slice.advanced.compensation_x.currentvalue) / 100f;
            config.ShrinkageScaleY = ((float)slice.advanced.compensation_y.currentvalue) / 100f;
            config.ShrinkageScaleZ = ((float)slice.advanced.compensation_z.currentvalue) / 100f;
        }        
        // Wait mode 1 takes the off times from the light-off settings and zeroes every rest time;
        // any other mode takes them from the rest times after retract and fills the four lift rest
        // times. Seconds become whole milliseconds by truncation, so 2.5 gives 2500 and 0.0015
        // gives 1.
        if (slice.print.printwaitmode.currentvalue == 1)
        {
            config.ExposureOffTimeBetweenLayersBottom = (int)(slice.print.bottomlightofftime.currentvalue * 1000d);
            config.ExposureOffTimeBetweenLayers = (int)(slice.print.lightofftime.currentvalue * 1000d);
            config.RestTimeAfterLift = 0;
            config.RestTimeAfterLiftBottom = 0;
            config.RestTimeBeforeLift = 0;
            config.RestTimeBeforeLiftBottom = 0;
        }
        else
        {
            config.ExposureOffTimeBetweenLayersBottom = (int)(slice.print.bottomresttimeafterretract.currentvalue * 1000d);
            config.ExposureOffTimeBetweenLayers = (int)(slice.print.normalresttimeafterretract.currentvalue * 1000d);
            config.RestTimeAfterLift = (int)(slice.print.normalresttimeafterlift.currentvalue * 1000d);
            config.RestTimeAfterLiftBottom = (int)(slice.print.bottomresttimeafterlift.currentvalue * 1000d);
            config.RestTimeBeforeLift = (int)(slice.print.normalresttimebeforelift.currentvalue * 1000d);
            config.RestTimeBeforeLiftBottom = (int)(slice.print.bottomresttimebeforelift.currentvalue * 1000d);
        }

        //底层抬升速度
        config.ZLiftSpeedBottom = ((float)slice.print.bottomlayerliftspeed.currentvalue);
        config.ZLiftSpeedFastBottom = ((float)slice.print.bottomlayerliftspeed2.currentvalue);
        //底层撤回速度
        config.ZLiftSpeedRetractBottom = ((float)slice.print.bottomlayerdropspeed2.currentvalue);
        config.ZLiftSpeedRetractFastBottom = ((float)slice.print.bottomlayerdropspeed.currentvalue);
        //底层抬升距离
        config.ZLiftDistanceBottom = ((float)slice.print.bottomlayerliftheight.currentvalue);
        config.ZLiftDistanceFastBottom = ((float)slice.print.bottomlayerliftheight2.currentvalue);
        config.TwoStageLifting = config.ZLiftDistanceFastBottom > 0;
        //底层撤回距离
        config.ZLiftDistanceRetractSlowBottom = ((float)slice.print.bottomlayerdropheight2.currentvalue);
        // Zeroed here and recomputed near the end of the method from the lift heights.
        config.ZLiftDistanceRetractFastBottom = 0;

        //普通层抬升速度
        config.ZLiftSpeed = ((float)slice.print.normallayerliftspeed.currentvalue);
        config.ZLiftSpeedFast = ((float)slice.print.normallayerliftspeed2.currentvalue);
        //普通层撤回速度
        config.ZLiftSpeedRetract = ((float)slice.print.normallayerdropspeed2.currentvalue);
        config.ZLiftSpeedRetractFast = ((float)slice.print.normallayerdropspeed.currentvalue);
        //普通层抬升距离
        config.ZLiftDistance = ((float)slice.print.normallayerliftheight.currentvalue);
        config.ZLiftDistanceFast = ((float)slice.print.normallayerliftheight2.currentvalue);
        // Overwrites the value set from the bottom layers, so TwoStageLifting ends true only when
        // the normal second lift height is above zero.
        config.TwoStageLifting = config.ZLiftDistanceFast > 0;
        //普通层撤回距离
        config.ZLiftDistanceRetractSlow = ((float)slice.print.normallayerdropheight2.currentvalue);
        config.ZLiftDistanceRetractFast = 0;

        //底层参数
        config.ExposureNrOfBottomLayers = slice.print.bottomlayercount.currentvalue;
        config.ExposureTimeBottom = (int)(slice.print.bottomlayerexposuretime.currentvalue * 1000d);
        config.ExposureTime = (int)(slice.print.normalexposuretime.currentvalue * 1000d);
        //过渡层参数
        config.TransitionLayers = slice.print.transitionlayercount.currentvalue;
        //树脂参数
        config.Density = ((float)slice.resin.resindensity.currentvalue);
        config.Cost = ((float)slice.resin.resincost.currentvalue);
        config.CostCurrency = "¥";

        // The fast retract covers whatever of the total lift the slow retract leaves, clamped at
        // zero: lifts of 5 and 2 with a slow retract of 3 give 4, and a slow retract of 8 gives 0.
        config.ZLiftDistanceRetractFastBottom = System.Math.Max(0, config.ZLiftDistanceBottom + config.ZLiftDistanceFastBottom - config.ZLiftDistanceRetractSlowBottom);
        config.ZLiftDistanceRetractFast = System.Math.Max(0, config.ZLiftDistance + config.ZLiftDistanceFast - config.ZLiftDistanceRetractSlow);
        //防止撤回速度为0
        if (config.ZLiftSpeedRetract == 0 && config.ZLiftSpeedRetractFast > 0)
        {
            // Moves the speed into the slow slot and clears the fast one, so a profile with only a
            // fast retract speed, say 0 and 3, ends as 3 and 0.
            config.ZLiftSpeedRetract = config.ZLiftSpeedRetractFast;
            config.ZLiftSpeedRetractFast = 0;
        }
        if (config.ZLiftSpeedRetractBottom == 0 && config.ZLiftSpeedRetractFastBottom > 0)
        {
            config.ZLiftSpeedRetractBottom = config.ZLiftSpeedRetractFastBottom;
            config.ZLiftSpeedRetractFastBottom = 0;
        }
    }
    
    /// <summary>
    /// Rewrites the project's G-code placeholders into this program's names: strips the
    /// #LT&lt;x&gt;# marker, turns $ENTERDATA into line breaks, renames lift and retract heights
    /// and speeds, and deletes slow-height placeholders only where a semicolon follows. Replace is
    /// ordinal and case-sensitive, and a null value throws.
    /// </summary>
    private static string ConvertGCode(Machine machine, string value)
    {
        machine.GCodeExportForDlp = true;
        value = value.Replace("#LT<x>#", "").Replace("$ENTERDATA", Environment.NewLine);
        value = value.Replace("@axis_z_lift_height", "@axis_z_up");
        value = value.Replace("@axis_z_retract_height", "@axis_z_down");

        value = value.Replace("@axis_z_retract_first_height", "@bottom_axis_z_down");

        value = value.Replace("@axis_z_lift_slow_height;", "");
        value = value.Replace("@axis_z_retract_slow_height;", "");

        value = value.Replace("@axis_z_lift_slow_speed", "@slow_axis_z_up");
        value = value.Replace("@axis_z_lift_speed", "@fast_axis_z_up");
        value = value.Replace("@axis_z_retract_slow_speed", "@slow_axis_z_down");
        value = value.Replace("@axis_z_retract_speed", "@fast_axis_z_down");
        return value;
    }
    
}
