/*
 * Builds a DLP Machine from the lines of a text settings file. ReadMachine reads the file and
 * hands its lines to ParseMachineLines, which makes two passes: lines without the profile marker
 * are split into a key and value for ApplyMachineSetting, and marker lines are grouped by profile
 * name into per-profile dictionaries. Each group becomes a PrintProfile filled by
 * ApplyProfileSettings, which uses ReadMilliseconds for values given in seconds, while
 * ConvertGCode rewrites the text of the three G-code machine keys. Unrecognized keys are ignored,
 * and lines that do not split into exactly two pieces are skipped rather than reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FCore.pelleria;

class MachineFileImporter : MachineLocator
{
    /// <summary>
    /// Reports success unconditionally; failures inside File.ReadAllLines, such as a missing file,
    /// surface as exceptions rather than through error.
    /// </summary>
    public override Machine ReadMachine(string path, out bool success, out string error)
    {
        success = true;
        error = string.Empty;
        return ParseMachineLines(File.ReadAllLines(path));
    }

    public static Machine ParseMachineLines(string[] lines)
    {
        // Starts from a DLP machine with a fixed default name; a name key in the file replaces it
        // in ApplyMachineSetting.
        Machine machine = new Machine(MachineType.DLP, ResourceStrings.GetString(1582486383));


        machine.SliceFormatId = SliceFormat.CTBSdk;

        //Assign default set gcode for CTB Machines.
        machine.SectionGCode = true;
        // Set here and again inside ConvertGCode, so export is on whether or not the file carries
        // any G-code keys.
        machine.GCodeExportForDlp = true;
        machine.GcodeFilename = ResourceStrings.GetString(1582486328);


        #region Machine Setup

        // First pass, machine-level settings. Only lines that split into exactly two non-empty
        // pieces are applied; a value that itself contains the separator yields three or more
        // pieces and the line is ignored, as is a line with an empty value.
        foreach (string line in lines)
        {
            if (!line.StartsWith(ResourceStrings.GetString(1582486312)))
            {
                if (line.Contains(ResourceStrings.GetString(1582503551)))
                {
                    string[] parts = line.Split(ResourceStrings.GetString(1582503551), StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        ApplyMachineSetting(machine,
                            parts[0], parts[1]);
                    }
                }
            }
        }

        #endregion

        #region Multi profile

        // Second pass, grouping profile lines by name. A line shaped <m>Draft<m>setting, with <m>
        // the marker, splits into Draft and setting because the empty piece before the first
        // marker is dropped; a line with the marker only at its start gives one piece and is
        // skipped.
        var profileSettings = new Dictionary<string, Dictionary<string, string>>();
        foreach (string line in lines)
        {
            if (line.StartsWith(ResourceStrings.GetString(1582486312)))
            {
                string[] parts = line.Split(ResourceStrings.GetString(1582486312), StringSplitOptions.RemoveEmptyEntries); //remove parameter name indication
                if (parts.Length == 2)
                {
                    string profileName = parts[0];
                    string setting = parts[1];

                    // Profiles are created on first sight, so the settings for one name may be
                    // scattered over the file.
                    if (!profileSettings.ContainsKey(profileName))
                    {
                        profileSettings.Add(profileName, new Dictionary<string, string>());
                    }

                    string[] settingParts = setting.Split(ResourceStrings.GetString(1582503551), StringSplitOptions.RemoveEmptyEntries);


                    if (settingParts.Length == 2)
                    {
                        // Dictionary.Add throws ArgumentException when the same setting key
                        // appears twice for one profile, which ends the whole parse.
                        profileSettings[profileName].Add(settingParts[0], settingParts[1]);
                    }
                }
            }
        }

        // The machine's starting profiles are replaced only when the file defines at least one
        // profile; otherwise they stay as constructed.
        if (profileSettings.Count > 0)
        {
            machine.printprofiles.Clear();
            foreach (var profileName in profileSettings.Keys)
            {
                var profile = new PrintProfile(machine);
                profile.PName = profileName;
                ApplyProfileSettings(profile, profileSettings[profileName]);
                // A profile that gives only a fast retract speed has it moved into the normal
                // retract slot: retract 0 and fast 150 become retract 150 and fast 0. A positive
                // normal retract speed is left as it is.
                if (profile.ZLiftSpeedRetract == 0 && profile.ZLiftSpeedRetractFast > 0)
                {
                    profile.ZLiftSpeedRetract = profile.ZLiftSpeedRetractFast;
                    profile.ZLiftSpeedRetractFast = 0;
                }

                // Same normalization for the bottom-layer retract speeds.
                if (profile.ZLiftSpeedRetractBottom == 0 && profile.ZLiftSpeedRetractFastBottom > 0)
                {
                    profile.ZLiftSpeedRetractBottom = profile.ZLiftSpeedRetractFastBottom;
                    profile.ZLiftSpeedRetractFastBottom = 0;
                }

                machine.printprofiles.Add(profile);
            }
        }

        #endregion

        return machine;
    }


    /// <summary>
    /// Compares the key against each known key in turn and returns after the first one it applies.
    /// Numeric keys are applied only when the value parses as the field's type; if parsing fails
    /// the field keeps its value and the remaining comparisons run. Unknown keys change nothing.
    /// </summary>
    public static void ApplyMachineSetting(FCore.pelleria.Machine machine, string key, string value)
    {
        float floatValue = 0;
        int intValue = 0;

        // This flag is only ever switched on; a matching key with any other value leaves
        // SectionDeadZone as it was.
        if (key.Equals(ResourceStrings.GetString(1582486307)))
        {
            if (value.Equals(ResourceStrings.GetString(1582472944)))
            {
                machine.SectionDeadZone = true;
                return;
            }
        }

        if (key.Equals(ResourceStrings.GetString(1582486470)) && float.TryParse(value, out floatValue))
        {
            machine.DeadzoneYmin = floatValue;
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582486506)) && float.TryParse(value, out floatValue))
        {
            machine.DeadzoneXmin = floatValue;
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582486412)) && float.TryParse(value, out floatValue))
        {
            machine.DeadzoneYmax = floatValue;
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582486455)) && float.TryParse(value, out floatValue))
        {
            machine.DeadzoneXmax = floatValue;
            return;
        }

        // The three G-code keys pass their text through ConvertGCode, which also switches on DLP
        // G-code export.
        if (key.Equals(ResourceStrings.GetString(1582488664)))
        {
            machine.GCodeLayer = ConvertGCode(machine, value);
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582488651)))
        {
            machine.GCodeEnd = ConvertGCode(machine, value);
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582488696)))
        {
            machine.GCodeStart = ConvertGCode(machine, value);
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582488683)) && float.TryParse(value, out floatValue))
        {
            machine.SizeZ = floatValue;
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582488599)) && float.TryParse(value, out floatValue))
        {
            machine.SizeY = floatValue;
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582488576)) && float.TryParse(value, out floatValue))
        {
            machine.SizeX = floatValue;
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582488621)) && int.TryParse(value, out intValue))
        {
            machine.PixelsX = intValue;
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582488799)) && int.TryParse(value, out intValue))
        {
            machine.PixelsY = intValue;
            return;
        }

        if (key.Equals(ResourceStrings.GetString(1582488777)))
        {
            // The stored name is the file's value with a fixed suffix appended.
            machine.Name = value + ResourceStrings.GetString(1582488827);
            return;
        }

        // Three recognized values map to flip combinations and any other value leaves both flags
        // unchanged; none of them sets FlipX and FlipY together.
        if (key.Equals(ResourceStrings.GetString(1582488807)))
        {
            if (value.Equals(ResourceStrings.GetString(1582488721)))
            {
                machine.FlipX = false;
                machine.FlipY = false;
                return;
            }

            if (value.Equals(ResourceStrings.GetString(1582488704)))
            {
                machine.FlipX = true;
                machine.FlipY = false;
                return;
            }

            if (value.Equals(ResourceStrings.GetString(1582488755)))
            {
                machine.FlipX = false;
                machine.FlipY = true;
            }
        }
    }

    /// <summary>
    /// Rewrites G-code text through a fixed sequence of plain substring replacements: one string is
    /// removed, another becomes Environment.NewLine so a single-line value expands to several
    /// lines, and then nine pairs are substituted. Order matters, because each Replace works on the
    /// output of the earlier ones.
    /// </summary>
    private static string ConvertGCode(FCore.pelleria.Machine machine, string gcode)
    {
        machine.GCodeExportForDlp = true;

        gcode = gcode.Replace(ResourceStrings.GetString(1582507373), string.Empty).Replace(ResourceStrings.GetString(1582488742), Environment.NewLine);
        gcode = gcode.Replace(ResourceStrings.GetString(1582488921), ResourceStrings.GetString(1582488911));
        gcode = gcode.Replace(ResourceStrings.GetString(1582488950), ResourceStrings.GetString(1582488929));
        gcode = gcode.Replace(ResourceStrings.GetString(1582488879), ResourceStrings.GetString(1582489048));
        gcode = gcode.Replace(ResourceStrings.GetString(1582489062), ResourceStrings.GetString(1582488977));
        gcode = gcode.Replace(ResourceStrings.GetString(1582489006), ResourceStrings.GetString(1582489179));
        gcode = gcode.Replace(ResourceStrings.GetString(1582489158), ResourceStrings.GetString(1582531355));
        gcode = gcode.Replace(ResourceStrings.GetString(1582489202), ResourceStrings.GetString(1582489116));
        gcode = gcode.Replace(ResourceStrings.GetString(1582489110), ResourceStrings.GetString(1582489148));
        gcode = gcode.Replace(ResourceStrings.GetString(1582489294), ResourceStrings.GetString(1582489335));

        return gcode;
    }

    /// <summary>
    /// Converts a seconds value to whole milliseconds, truncating toward zero: 2.5 gives 2500 and
    /// 0.0015 gives 1. A missing key or an unparsable value gives 0, so callers overwrite their
    /// profile field with 0 in those cases.
    /// </summary>
    private static int ReadMilliseconds(string key, Dictionary<string, string> settings)
    {
        if (!settings.ContainsKey(key))
        {
            return 0;
        }

        float seconds = 0;
        if (!float.TryParse(settings[key], out seconds))
        {
            return 0;
        }



        return (int)(seconds * 1000);
    }



    /// <summary>
    /// Walks every key of one profile and applies the matching field. Most float fields change only
    /// when the value parses, while exposure and rest times go through ReadMilliseconds and become
    /// 0 on a bad value. Outputs that depend on several keys are settled either inside a flag key's
    /// branch, which looks up its companion keys directly, or after the loop, so key order does not
    /// matter for them.
    /// </summary>
    private static void ApplyProfileSettings(PrintProfile profile, Dictionary<string, string> settings)
    {
        foreach (var key in settings.Keys)
        {
            var value = settings[key];

            float floatValue = 0;
            int intValue = 0;

            if (key.Equals(ResourceStrings.GetString(1582489315)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    // The file value is multiplied by 1000: 0.05 becomes 50.
                    profile.LayerThickness = 1000 * floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582489229)) && int.TryParse(value, out intValue))
            {
                // The integer is mapped by PrintProfile.ParseAntiAliasing, which decides the
                // accepted range.
                profile.AntiAliasing = PrintProfile.ParseAntiAliasing(intValue);
            }

            // Compensation values are read only when this flag key is exactly 1; with the flag
            // absent or any other number, both compensation fields keep their defaults even if
            // their keys are in the file.
            if (key.Equals(ResourceStrings.GetString(1582489272)) && int.TryParse(value, out intValue))
            {
                if (intValue == 1)
                {
                    if (settings.ContainsKey(ResourceStrings.GetString(1582489421)) && float.TryParse(settings[ResourceStrings.GetString(1582489421)], out floatValue))
                    {
                        profile.XYCompensationBottom = floatValue;
                    }

                    if (settings.ContainsKey(ResourceStrings.GetString(1582489458)) && float.TryParse(settings[ResourceStrings.GetString(1582489458)], out floatValue))
                    {
                        profile.XYCompensation = floatValue;
                    }
                }
            }

            // A flag of 1 takes both off-times from one pair of keys and zeroes all four rest
            // times; any other integer reads the off-times from a second pair of keys and the rest
            // times from four more. Without a parsable flag key this method leaves all six fields
            // alone.
            if (key.Equals(ResourceStrings.GetString(1582489365)) && int.TryParse(value, out intValue))
            {
                if (intValue == 1)
                {
                    profile.ExposureOffTimeBetweenLayersBottom = ReadMilliseconds(ResourceStrings.GetString(1582489345), settings);
                    profile.ExposureOffTimeBetweenLayers = ReadMilliseconds(ResourceStrings.GetString(1582489384), settings);
                    profile.RestTimeAfterLift = 0;
                    profile.RestTimeAfterLiftBottom = 0;
                    profile.RestTimeBeforeLift = 0;
                    profile.RestTimeBeforeLiftBottom = 0;
                }
                else
                {
                    profile.ExposureOffTimeBetweenLayersBottom = ReadMilliseconds(ResourceStrings.GetString(1582489557), settings);
                    profile.ExposureOffTimeBetweenLayers = ReadMilliseconds(ResourceStrings.GetString(1582489588), settings);
                    profile.RestTimeAfterLift = ReadMilliseconds(ResourceStrings.GetString(1582489495), settings);
                    profile.RestTimeAfterLiftBottom = ReadMilliseconds(ResourceStrings.GetString(1582489525), settings);
                    profile.RestTimeBeforeLift = ReadMilliseconds(ResourceStrings.GetString(1582487643), settings);
                    profile.RestTimeBeforeLiftBottom = ReadMilliseconds(ResourceStrings.GetString(1582487672), settings);
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487577)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftSpeedBottom = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487554)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftSpeedFastBottom = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487590)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftSpeedRetractBottom = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487754)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftSpeedRetractFastBottom = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487791)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftDistanceBottom = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487699)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftDistanceFastBottom = floatValue;
                    // Two-stage lifting follows whether the fast distance is positive. The bottom
                    // and normal fast-distance keys both write this flag, so whichever of them is
                    // enumerated later decides it.
                    profile.TwoStageLifting = (floatValue > 0);
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487734)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftDistanceRetractSlowBottom =
                        floatValue;
                }
            }

            // Reset on every key and recomputed after the loop, so no value set here survives.
            profile.ZLiftDistanceRetractFastBottom = 0;

            if (key.Equals(ResourceStrings.GetString(1582487893)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftSpeed = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487934)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftSpeedFast = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487906)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftSpeedRetract = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487814)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftSpeedRetractFast = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582487851)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftDistance = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582488015)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftDistanceFast = floatValue;
                    profile.TwoStageLifting = (floatValue > 0);
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582488050)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.ZLiftDistanceRetractSlow = floatValue;
                }
            }

            // Reset on every key like the bottom counterpart, then recomputed after the loop.
            profile.ZLiftDistanceRetractFast = 0;

            if (key.Equals(ResourceStrings.GetString(1582487953)) && int.TryParse(value, out intValue))
            {
                profile.ExposureNrOfBottomLayers = intValue;
            }

            // Reads the same key through ReadMilliseconds, so 8 seconds becomes 8000 and a
            // non-numeric value sets 0.
            if (key.Equals(ResourceStrings.GetString(1582487998)))
            {
                profile.ExposureTimeBottom = ReadMilliseconds(ResourceStrings.GetString(1582487998), settings);
            }

            // Same seconds-to-milliseconds conversion for the normal exposure time.
            if (key.Equals(ResourceStrings.GetString(1582488156)))
            {
                profile.ExposureTime = ReadMilliseconds(ResourceStrings.GetString(1582488156), settings);
            }

            if (key.Equals(ResourceStrings.GetString(1582488135)) && int.TryParse(value, out intValue))
            {
                profile.TransitionLayers = intValue;
            }

            if (key.Equals(ResourceStrings.GetString(1582488168)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.Density = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582488085)))
            {
                if (float.TryParse(value, out floatValue))
                {
                    profile.Cost = floatValue;
                }
            }

            if (key.Equals(ResourceStrings.GetString(1582488068)))
            {
                // Kept as raw text; unlike the other keys it needs no parsing.
                profile.CostCurrency = value;
            }
        }

        // The fast retract distance is whatever remains of the total lift after the slow retract,
        // floored at 0. With lift 5, fast lift 3 and slow retract 6 it is 2; with slow retract 10
        // the raw -2 becomes 0. It is computed after the loop so all three inputs are known
        // whatever the key order.
        profile.ZLiftDistanceRetractFastBottom = Math.Max(0, profile.ZLiftDistanceBottom +
                                                             profile.ZLiftDistanceFastBottom -
                                                             profile.ZLiftDistanceRetractSlowBottom);
        profile.ZLiftDistanceRetractFast = Math.Max(0, profile.ZLiftDistance +
                                                       profile.ZLiftDistanceFast -
                                                       profile.ZLiftDistanceRetractSlow);


    }
}
