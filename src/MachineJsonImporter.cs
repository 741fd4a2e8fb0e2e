/*
 * Imports a printer profile stored as JSON into a DLP Machine. ImportFile reads the whole file,
 * deserializes it into a ProfileDocument and passes it to ConvertToMachine. That method copies
 * printer size, resolution, dead zone, projection flips and G-code, then builds one PrintProfile
 * per slice entry of the first material through ApplyProfile. ConvertGCode rewrites each G-code
 * block with a fixed chain of string replacements. Times in seconds become whole milliseconds when
 * stored in the profile.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using FCore.pelleria;

internal sealed class MachineJsonImporter : MachineFileImporter
{
    /// <summary>
    /// Success starts true and is cleared only when deserialization yields null, as for a file
    /// holding the JSON literal null. Exceptions from reading the file or from malformed JSON are
    /// not caught here and reach the caller.
    /// </summary>
    public override Machine ImportFile(string path, out bool success, out string message)
    {
        success = true;
        message = string.Empty;
        ProfileDocument document = JsonSerializer.Deserialize<ProfileDocument>(File.ReadAllText(path));
        if (document == null)
        {
            success = false;
            message = EncodedStringTable.LookupString(-2032647561);
            return null;
        }
        return ConvertToMachine(document);
    }

    public static Machine ConvertToMachine(ProfileDocument document)
    {
        Machine machine = new Machine(MachineType.DLP, EncodedStringTable.LookupString(-2032645880));
        machine.SliceFormatId = SliceFormat.CTBSdk;
        machine.SectionGCode = true;
        machine.GCodeExportForDlp = true;
        machine.GcodeFilename = EncodedStringTable.LookupString(-2032645765);
        PrinterSettings printerinfo = document.printerinfo;
        // Only the enable flag depends on this setting; the four offsets below are copied whether
        // it is set or not.
        if (document.printerinfo.bbuildareaoffsetenable.currentvalue)
        {
            machine.SectionDeadZone = true;
        }
        machine.DeadzoneYmin = (float)printerinfo.buildareaoffsetbottom.currentvalue;
        machine.DeadzoneXmin = (float)printerinfo.buildareaoffsetleft.currentvalue;
        machine.DeadzoneXmax = (float)printerinfo.buildareaoffsetright.currentvalue;
        machine.DeadzoneYmax = (float)printerinfo.buildareaoffsettop.currentvalue;
        // All three G-code blocks come from the first slice of the first material, and First
        // throws if either list is empty. Each ConvertGCode call also sets GCodeExportForDlp
        // again.
        machine.GCodeLayer = ConvertGCode(machine, document.material.First().slice.First().gcode.layergcode.currentvalue);
        machine.GCodeEnd = ConvertGCode(machine, document.material.First().slice.First().gcode.endgcode.currentvalue);
        machine.GCodeStart = ConvertGCode(machine, document.material.First().slice.First().gcode.startgcode.currentvalue);
        machine.SizeZ = (float)printerinfo.machineheight.currentvalue;
        machine.SizeX = (float)printerinfo.machinewidth.currentvalue;
        machine.SizeY = (float)printerinfo.machinedepth.currentvalue;
        machine.PixelsX = printerinfo.resolutionx.currentvalue;
        machine.PixelsY = printerinfo.resolutiony.currentvalue;
        machine.Name = printerinfo.machinename.currentvalue;
        // Value 1 sets FlipX and value 2 sets FlipY. Values outside 0 to 2 leave both flips as the
        // Machine constructor set them.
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
        // Existing print profiles are cleared only when the first material has slices. Each slice
        // then becomes a profile named after its name field.
        if (document.material[0].slice.Count > 0)
        {
            machine.printprofiles.Clear();
        }
        foreach (SliceItem item in document.material[0].slice)
        {
            PrintProfile printProfile = new PrintProfile(machine);
            printProfile.PName = item.name;
            ApplyProfile(printProfile, item);
            machine.printprofiles.Add(printProfile);
        }
        return machine;
    }

    private static void ApplyProfile(PrintProfile profile, SliceItem source)
    {
        // Layer height is scaled by 1000, so 0.05 becomes 50.
        profile.LayerThickness = 1000f * (float)source.print.layerheight.currentvalue;
        profile.AntiAliasing = PrintProfile.ParseAntiAliasing(source.advanced.antialiaslevel.currentvalue);
        // Both XY compensation fields are copied only when the enable flag is set; otherwise they
        // are left untouched.
        if (source.advanced.bbottominnerouttercircleoffsetenable.currentvalue)
        {
            profile.XYCompensationBottom = (float)source.advanced.bottomouttercircleoffset.currentvalue;
            profile.XYCompensation = (float)source.advanced.outtercircleoffset.currentvalue;
        }
        if (source.advanced.enable_scale_compensation.currentvalue)
        {
            profile.ShrinkageScaleCorrection = true;
            // Percentages become factors, so 100.5 becomes 1.005. When the flag is off, none of
            // the shrinkage fields are touched.
            profile.ShrinkageScaleX = (float)source.advanced.compensation_x.currentvalue / 100f;
            profile.ShrinkageScaleY = (float)source.advanced.compensation_y.currentvalue / 100f;
            profile.ShrinkageScaleZ = (float)source.advanced.compensation_z.currentvalue / 100f;
        }
        // Wait mode 1 takes the off times from the light-off times and zeroes all four rest times.
        // Any other mode takes the off times from the rest after retract and copies the lift
        // rests. Truncation to int drops fractions of a millisecond, so 2.5 becomes 2500 and
        // 0.0004 becomes 0.
        if (source.print.printwaitmode.currentvalue == 1)
        {
            profile.ExposureOffTimeBetweenLayersBottom = (int)(source.print.bottomlightofftime.currentvalue * 1000.0);
            profile.ExposureOffTimeBetweenLayers = (int)(source.print.lightofftime.currentvalue * 1000.0);
            profile.RestTimeAfterLift = 0;
            profile.RestTimeAfterLiftBottom = 0;
            profile.RestTimeBeforeLift = 0;
            profile.RestTimeBeforeLiftBottom = 0;
        }
        else
        {
            profile.ExposureOffTimeBetweenLayersBottom = (int)(source.print.bottomresttimeafterretract.currentvalue * 1000.0);
            profile.ExposureOffTimeBetweenLayers = (int)(source.print.normalresttimeafterretract.currentvalue * 1000.0);
            profile.RestTimeAfterLift = (int)(source.print.normalresttimeafterlift.currentvalue * 1000.0);
            profile.RestTimeAfterLiftBottom = (int)(source.print.bottomresttimeafterlift.currentvalue * 1000.0);
            profile.RestTimeBeforeLift = (int)(source.print.normalresttimebeforelift.currentvalue * 1000.0);
            profile.RestTimeBeforeLiftBottom = (int)(source.print.bottomresttimebeforelift.currentvalue * 1000.0);
        }
        profile.ZLiftSpeedBottom = (float)source.print.bottomlayerliftspeed.currentvalue;
        // Lift values with suffix 2 feed the Fast fields. For retract speeds it is the other way
        // round: suffix 2 feeds the slow field and the unsuffixed value the fast one.
        profile.ZLiftSpeedFastBottom = (float)source.print.bottomlayerliftspeed2.currentvalue;
        profile.ZLiftSpeedRetractBottom = (float)source.print.bottomlayerdropspeed2.currentvalue;
        profile.ZLiftSpeedRetractFastBottom = (float)source.print.bottomlayerdropspeed.currentvalue;
        profile.ZLiftDistanceBottom = (float)source.print.bottomlayerliftheight.currentvalue;
        profile.ZLiftDistanceFastBottom = (float)source.print.bottomlayerliftheight2.currentvalue;
        // TwoStageLifting is assigned again below from the normal-layer fast distance, and that
        // second assignment sets the final value.
        profile.TwoStageLifting = profile.ZLiftDistanceFastBottom > 0f;
        profile.ZLiftDistanceRetractSlowBottom = (float)source.print.bottomlayerdropheight2.currentvalue;
        // This is zeroed here and recomputed at the end from the lift and slow retract distances.
        profile.ZLiftDistanceRetractFastBottom = 0f;
        profile.ZLiftSpeed = (float)source.print.normallayerliftspeed.currentvalue;
        profile.ZLiftSpeedFast = (float)source.print.normallayerliftspeed2.currentvalue;
        profile.ZLiftSpeedRetract = (float)source.print.normallayerdropspeed2.currentvalue;
        profile.ZLiftSpeedRetractFast = (float)source.print.normallayerdropspeed.currentvalue;
        profile.ZLiftDistance = (float)source.print.normallayerliftheight.currentvalue;
        profile.ZLiftDistanceFast = (float)source.print.normallayerliftheight2.currentvalue;
        profile.TwoStageLifting = profile.ZLiftDistanceFast > 0f;
        profile.ZLiftDistanceRetractSlow = (float)source.print.normallayerdropheight2.currentvalue;
        profile.ZLiftDistanceRetractFast = 0f;
        profile.ExposureNrOfBottomLayers = source.print.bottomlayercount.currentvalue;
        profile.ExposureTimeBottom = (int)(source.print.bottomlayerexposuretime.currentvalue * 1000.0);
        profile.ExposureTime = (int)(source.print.normalexposuretime.currentvalue * 1000.0);
        profile.TransitionLayers = source.print.transitionlayercount.currentvalue;
        profile.Density = (float)source.resin.resindensity.currentvalue;
        profile.Cost = (float)source.resin.resincost.currentvalue;
        profile.CostCurrency = EncodedStringTable.LookupString(-2032647598);
        // Fast retract covers whatever the two lift stages rose beyond the slow retract, with a
        // floor of 0. Lift 5 plus fast lift 2 minus slow retract 3 gives 4, while a slow retract
        // of 8 gives 0.
        profile.ZLiftDistanceRetractFastBottom = System.Math.Max(0f, profile.ZLiftDistanceBottom + profile.ZLiftDistanceFastBottom - profile.ZLiftDistanceRetractSlowBottom);
        profile.ZLiftDistanceRetractFast = System.Math.Max(0f, profile.ZLiftDistance + profile.ZLiftDistanceFast - profile.ZLiftDistanceRetractSlow);
        // When only the fast retract speed is set, it moves into the slow field and the fast field
        // is cleared, so 0 and 180 become 180 and 0.
        if (profile.ZLiftSpeedRetract == 0f && profile.ZLiftSpeedRetractFast > 0f)
        {
            profile.ZLiftSpeedRetract = profile.ZLiftSpeedRetractFast;
            profile.ZLiftSpeedRetractFast = 0f;
        }
        if (profile.ZLiftSpeedRetractBottom == 0f && profile.ZLiftSpeedRetractFastBottom > 0f)
        {
            profile.ZLiftSpeedRetractBottom = profile.ZLiftSpeedRetractFastBottom;
            profile.ZLiftSpeedRetractFastBottom = 0f;
        }
    }

    private static string ConvertGCode(Machine machine, string gcode)
    {
        machine.GCodeExportForDlp = true;
        // Each replacement runs on the previous result, so changing their order can change the
        // output. The first step removes one token and turns another into the platform newline.
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032501775), string.Empty).Replace(EncodedStringTable.LookupString(-2032645951), System.Environment.NewLine);
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032645926), EncodedStringTable.LookupString(-2032646360));
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032646351), EncodedStringTable.LookupString(-2032646398));
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032646328), EncodedStringTable.LookupString(-2032646309));
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032646271), EncodedStringTable.LookupString(-2032646254));
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032646199), EncodedStringTable.LookupString(-2032646188));
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032646623), EncodedStringTable.LookupString(-2032480250));
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032646643), EncodedStringTable.LookupString(-2032646625));
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032646639), EncodedStringTable.LookupString(-2032646529));
        gcode = gcode.Replace(EncodedStringTable.LookupString(-2032646487), EncodedStringTable.LookupString(-2032646480));
        return gcode;
    }
}
