/// <summary>
/// Imports a machine configuration from a machine file.
/// </summary>
internal sealed class MachineFileParser : MachineFileImporter
{
    /// <summary>
    /// Load a machine configuration out of the machine file.
    /// </summary>
    /// <param name="nonloadpath">File path to load from.</param>
    /// <param name="errorloading">Error flag, set to true.</param>
    /// <param name="errormessages">Error messages, left empty.</param>
    public override FCore.pelleria.Machine LoadMachine(string nonloadpath, out bool errorloading, out string errormessages)
    {
        // Both out parameters are assigned before the file is read, as C# requires for out
        // parameters. Any exception from File.ReadAllLines, such as a missing file or denied
        // access, reaches the caller.
        errorloading = true;
        errormessages = string.Empty;

        return ParseMachine(System.IO.File.ReadAllLines(nonloadpath));
    }

    /// <summary>
    /// Convert the formerly read string array from the machine file
    /// into a machine configuration.
    /// </summary>
    /// <param name="alllines">Array of lines from the machine file.</param>
    /// <returns>The machine configuration.</returns>
    public static FCore.pelleria.Machine ParseMachine(string[] alllines)
    {
        // A new DLP machine is built on every call, so any setting absent from the file keeps the
        // value set by the constructor and by the assignments that follow.
        FCore.pelleria.Machine machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "Imported Machine");
        machine.SliceFormatId = FCore.pelleria.SliceFormat.CTBSdk;
        machine.SectionGCode = true;
        machine.GCodeExportForDlp = true;
        machine.GcodeFilename = "Imported.ctb";

        // The first pass reads machine settings from lines that do not start with ';' and split on
        // ':' into exactly two non-empty parts. 'SizeX:120.5' gives 'SizeX' and '120.5'. 'Name:'
        // gives one part and a value holding another colon gives three, so both are skipped.
        foreach (string l in alllines)
        {
            if (!l.StartsWith(";"))
            {
                if (l.Contains(":"))
                {
                    string[] sp = l.Split(":", System.StringSplitOptions.RemoveEmptyEntries);
                    if (sp.Length == 2)
                    {
                        ApplyMachineSetting(machine, sp[0], sp[1]);
                    }
                }
            }
        }

        // The second pass groups profile lines by profile name. The default comparer makes profile
        // names and setting keys case-sensitive.
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> printprofiles = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();

        foreach (string l in alllines)
        {
            if (l.StartsWith(";"))
            {
                // Splitting ';Resin A;ExpUsualTime:2.5' on ';' with empty entries removed drops
                // the leading empty piece. That leaves the name 'Resin A' and the setting
                // 'ExpUsualTime:2.5'. Lines that give any other number of pieces are ignored.
                string[] sp = l.Split(";", System.StringSplitOptions.RemoveEmptyEntries);
                if (sp.Length == 2)
                {
                    string n = sp[0];
                    string s = sp[1];

                    // The profile is registered as soon as its name appears, even when its setting
                    // fails the colon split below, so a profile can end up with no values.
                    if (!printprofiles.ContainsKey(n))
                    {
                        printprofiles.Add(n, new System.Collections.Generic.Dictionary<string, string>());
                    }

                    string[] sp2 = s.Split(":", System.StringSplitOptions.RemoveEmptyEntries);
                    if (sp2.Length == 2)
                    {
                        // Add throws ArgumentException if one profile repeats a key, and that ends
                        // the whole parse.
                        printprofiles[n].Add(sp2[0], sp2[1]);
                    }
                }
            }
        }

        // Profiles already on the machine are discarded only when the file names at least one
        // profile; otherwise they are kept.
        if (printprofiles.Count > 0)
        {
            machine.printprofiles.Clear();

            foreach (string ppn in printprofiles.Keys)
            {
                FCore.pelleria.PrintProfile printprofile = new FCore.pelleria.PrintProfile(machine);
                printprofile.PName = ppn;
                ApplyPrintProfileSettings(printprofile, printprofiles[ppn]);

                // When only the fast descend speed was given, it moves into the normal slot.
                // DescendSpeedP at 0 with DescendSpeedC at 150 ends as ZLiftSpeedRetract 150 and
                // ZLiftSpeedRetractFast 0. The bottom-layer pair in the next check follows the
                // same rule.
                if (printprofile.ZLiftSpeedRetract == 0 && printprofile.ZLiftSpeedRetractFast > 0)
                {
                    printprofile.ZLiftSpeedRetract = printprofile.ZLiftSpeedRetractFast;
                    printprofile.ZLiftSpeedRetractFast = 0;
                }
                if (printprofile.ZLiftSpeedRetractBottom == 0 && printprofile.ZLiftSpeedRetractFastBottom > 0)
                {
                    printprofile.ZLiftSpeedRetractBottom = printprofile.ZLiftSpeedRetractFastBottom;
                    printprofile.ZLiftSpeedRetractFastBottom = 0;
                }

                machine.printprofiles.Add(printprofile);
            }
        }

        return machine;
    }

    /// <summary>
    /// Retrieve a general machine configuration property from string.
    /// </summary>
    /// <param name="ci">Configuration.</param>
    /// <param name="k">Keyword.</param>
    /// <param name="v">String value.</param>
    public static void ApplyMachineSetting(FCore.pelleria.Machine ci, string k, string v)
    {
        // Keys are compared exactly and case-sensitively. If a numeric key matches but its value
        // does not parse, no later branch matches that key either, so the setting is left
        // unchanged. float.TryParse and int.TryParse use the current culture, so the decimal
        // separator the file needs depends on it.
        float fr = 0;
        int ir = 0;

        if (k.Equals("SectionDeadZone"))
        {
            // Only the exact text 'True' sets the flag. Any other value leaves it as it was, so
            // this key can never clear it.
            if (v.Equals("True"))
            {
                ci.SectionDeadZone = true;
            }

            return;
        }
        else if (
            k.Equals("DeadzoneYmin") && float.TryParse(v, out fr)
        )
        {
            ci.DeadzoneYmin = fr;

            return;
        }
        else if (
            k.Equals("DeadzoneXmin") && float.TryParse(v, out fr)
        )
        {
            ci.DeadzoneXmin = fr;

            return;
        }
        else if (
            k.Equals("DeadzoneYmax") && float.TryParse(v, out fr)
        )
        {
            ci.DeadzoneYmax = fr;

            return;
        }
        else if (
            k.Equals("DeadzoneXmax") && float.TryParse(v, out fr)
        )
        {
            ci.DeadzoneXmax = fr;

            return;
        }
        else if (k.Equals("GCodeLayer"))
        {
            // All three G-code keys pass through ConvertGCode, which also switches
            // GCodeExportForDlp on.
            ci.GCodeLayer = ConvertGCode(ci, v);
            return;
        }
        else if (k.Equals("GCodeEnd"))
        {
            ci.GCodeEnd = ConvertGCode(ci, v);
            return;
        }
        else if (k.Equals("GCodeStart"))
        {
            ci.GCodeStart = ConvertGCode(ci, v);
            return;
        }
        else if (
            k.Equals("SizeZ") && float.TryParse(v, out fr)
        )
        {
            ci.SizeZ = fr;

            return;
        }
        else if (
            k.Equals("SizeY") && float.TryParse(v, out fr)
        )
        {
            ci.SizeY = fr;

            return;
        }
        else if (
            k.Equals("SizeX") && float.TryParse(v, out fr)
        )
        {
            ci.SizeX = fr;

            return;
        }
        else if (
            k.Equals("PixelsX") && int.TryParse(v, out ir)
        )
        {
            ci.PixelsX = ir;

            return;
        }
        else if (
            k.Equals("PixelsY") && int.TryParse(v, out ir)
        )
        {
            ci.PixelsY = ir;

            return;
        }
        else if (k.Equals("Name"))
        {
            // The file's name is kept with ' (Imported)' appended, replacing the name given at
            // construction.
            ci.Name = v + " (Imported)";
        }
        else if (k.Equals("ScreenMirror"))
        {
            // VERTICAL sets only FlipX and HORIZONTAL sets only FlipY. Any other value leaves both
            // flips unchanged.
            if (v.Equals("NORMAL"))
            {
                ci.FlipX = false;
                ci.FlipY = false;
            }
            else if (v.Equals("VERTICAL"))
            {
                ci.FlipX = true;
                ci.FlipY = false;
            }
            else if (v.Equals("HORIZONTAL"))
            {
                ci.FlipX = false;
                ci.FlipY = true;
            }
        }
    }

    /// <summary>
    /// Rewrites G-code text through a fixed sequence of literal, case-sensitive substring
    /// replacements. Each replacement works on the result of the one before, so reordering them can
    /// change the output. Because matching is by substring, a pattern also changes any longer text
    /// that contains it.
    /// </summary>
    private static string ConvertGCode(FCore.pelleria.Machine ci, string v)
    {
        ci.GCodeExportForDlp = true;

        // Removing this prefix and turning each 'Q3' into a line break runs first, so the later
        // patterns see the text already split into lines.
        v = v.Replace("Q1 DELAY 10 Q2 ", string.Empty).Replace("Q3", System.Environment.NewLine);
        v = v.Replace("M106 S%BRIGHTNESS%", "M106 S125");
        v = v.Replace("M117 Building...", "M117 Building layer $AXTRA_LAYERINDEX_OFFSET1");
        v = v.Replace("G1 Z0 F90", "G1 Z0");
        v = v.Replace("M106 S255", "M106 S0");

        // The 0.05 pattern runs before the 5 pattern. Its output 'G4 S 0.005' does not contain 'G4
        // S 5', so the second replacement leaves it alone.
        v = v.Replace("G4 S 0.05", "G4 S 0.005");
        v = v.Replace("G4 S 5", "G4 S 10");

        v = v.Replace("M2200 V%XYCOMP", "$AXTRA_XYCOMP");
        v = v.Replace("M2201 V%XYCOMP0", "$AXTRA_XYCOMP_0");

        v = v.Replace("G1 X%PX_X", "$AXTRA_PX_X");

        return v;
    }

    /// <summary>
    /// Reads key k from d as seconds and returns whole milliseconds, truncated toward zero: '2.5'
    /// gives 2500 and '0.0004' gives 0. A missing key or an unparsable value also gives 0, so
    /// callers cannot tell those cases from an explicit zero.
    /// </summary>
    private static int ParseMilliseconds(string k, System.Collections.Generic.Dictionary<string, string> d)
    {
        if (!d.ContainsKey(k))
        {
            return 0;
        }

        float fr = 0;
        if (!float.TryParse(d[k], out fr))
        {
            return 0;
        }

        return (int)(fr * 1000);
    }

    /// <summary>
    /// Retrieve a print profile property from string.
    /// </summary>
    /// <param name="p">PrintProfile to retrieve values for.</param>
    /// <param name="d">Dictionary with available values.</param>
    private static void ApplyPrintProfileSettings(FCore.pelleria.PrintProfile p, System.Collections.Generic.Dictionary<string, string> d)
    {
        string k;
        string v;
        float fr = 0;
        int ir = 0;

        // Each key is tested against every check below. Each check compares the key exactly, so at
        // most one fires per key, apart from the unconditional resets of the fast retract
        // distances.
        foreach (string l in d.Keys)
        {
            k = l;
            v = d[k];

            if (
                k.Equals("PrintLayerThickness") && float.TryParse(v, out fr)
            )
            {
                // The file value is multiplied by 1000, so 0.05 becomes 50.
                p.LayerThickness = fr * 1000;
            }

            if (
                k.Equals("DLPLightPWM") && int.TryParse(v, out ir)
            )
            {
                p.AntiAliasing = FCore.pelleria.PrintProfile.ParseAntiAliasing(ir);
            }

            if (
                k.Equals("AntiAliasFlag") && int.TryParse(v, out ir)
            )
            {
                // XY compensation is taken only when AntiAliasFlag is 1. Both values are read
                // straight from d, so the order in which keys are visited does not matter.
                if (ir == 1)
                {
                    if (
                        d.ContainsKey("XYCompensation0") && float.TryParse(d["XYCompensation0"], out fr)
                    )
                    {
                        p.XYCompensationBottom = fr;
                    }
                    if (
                        d.ContainsKey("XYCompensation") && float.TryParse(d["XYCompensation"], out fr)
                    )
                    {
                        p.XYCompensation = fr;
                    }
                }
            }

            if (
                k.Equals("BlanklightDelay") && int.TryParse(v, out ir)
            )
            {
                // A value of 1 takes the off delays from BottomOffDelay and OffDelay and zeroes
                // the four rest times. Any other integer takes the off delays from the keys ending
                // in '2' and the rest times from the keys ending in 'C' and 'C2'. Missing keys
                // become 0 through ParseMilliseconds.
                if (ir == 1)
                {
                    p.ExposureOffTimeBetweenLayersBottom = ParseMilliseconds("BottomOffDelay", d);
                    p.ExposureOffTimeBetweenLayers = ParseMilliseconds("OffDelay", d);
                    p.RestTimeAfterLift = 0;
                    p.RestTimeAfterLiftBottom = 0;
                    p.RestTimeBeforeLift = 0;
                    p.RestTimeBeforeLiftBottom = 0;
                }
                else
                {
                    p.ExposureOffTimeBetweenLayersBottom = ParseMilliseconds("BottomOffDelay2", d);
                    p.ExposureOffTimeBetweenLayers = ParseMilliseconds("OffDelay2", d);

                    p.RestTimeAfterLift = ParseMilliseconds("OffDelayC2", d);
                    p.RestTimeAfterLiftBottom = ParseMilliseconds("BottomOffDelayC2", d);
                    p.RestTimeBeforeLift = ParseMilliseconds("OffDelayC", d);
                    p.RestTimeBeforeLiftBottom = ParseMilliseconds("BottomOffDelayC", d);
                }
            }

            if (
                k.Equals("BottomLiftSpeedP") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftSpeedBottom = fr;
            }

            if (
                k.Equals("BottomLiftSpeedC") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftSpeedFastBottom = fr;
            }

            if (
                k.Equals("BottomDescendSpeedP") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftSpeedRetractBottom = fr;
            }

            if (
                k.Equals("BottomDescendSpeedC") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftSpeedRetractFastBottom = fr;
            }

            if (

                k.Equals("BottomLiftHeight") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftDistanceBottom = fr;
            }

            if (
                k.Equals("BottomLiftHeight2") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftDistanceFastBottom = fr;
                // Both this key and LiftHeight2 set TwoStageLifting, so whichever is visited later
                // decides. A bottom second height of 2 with a normal one of 0 therefore gives a
                // result that depends on the dictionary's enumeration order.
                p.TwoStageLifting = (fr > 0);
            }

            if (
                k.Equals("BottomDescendHeight1") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftDistanceRetractSlowBottom = fr;
            }

            // Reset on every pass through the loop; the final value is computed once after it.
            p.ZLiftDistanceRetractFastBottom = 0;

            if (k.Equals("LiftSpeedP") && float.TryParse(v, out fr))
            {
                p.ZLiftSpeed = fr;
            }

            if (
                k.Equals("LiftSpeedC") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftSpeedFast = fr;
            }

            if (
                k.Equals("DescendSpeedP") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftSpeedRetract = fr;
            }

            if (
                k.Equals("DescendSpeedC") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftSpeedRetractFast = fr;
            }

            if (
                k.Equals("LiftHeight") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftDistance = fr;
            }

            if (
                k.Equals("LiftHeight2") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftDistanceFast = fr;
                p.TwoStageLifting = (fr > 0);
            }

            if (
                k.Equals("DescendHeight1") && float.TryParse(v, out fr)
            )
            {
                p.ZLiftDistanceRetractSlow = fr;
            }

            // Reset on every pass through the loop; the final value is computed once after it.
            p.ZLiftDistanceRetractFast = 0;

            if (
                k.Equals("BottomLayers") && int.TryParse(v, out ir)
            )
            {
                p.ExposureNrOfBottomLayers = ir;
            }

            if (
                k.Equals("BottomLayerTime")
            )
            {
                // The key is looked up again through ParseMilliseconds, so a value of '3' becomes
                // 3000.
                p.ExposureTimeBottom = ParseMilliseconds("BottomLayerTime", d);
            }

            if (
                k.Equals("ExpUsualTime")
            )
            {
                p.ExposureTime = ParseMilliseconds("ExpUsualTime", d);
            }

            if (
                k.Equals("TransitionLayer") && int.TryParse(v, out ir)
            )
            {
                p.TransitionLayers = ir;
            }

            if (
                k.Equals("Density") && float.TryParse(v, out fr)
            )
            {
                p.Density = fr;
            }

            if (
                k.Equals("Cost") && float.TryParse(v, out fr)
            )
            {
                p.Cost = fr;
            }

            if (
                k.Equals("Currency")
            )
            {
                p.CostCurrency = v;
            }
        }

        // The fast retract distance is what remains of the total lift after the slow retract,
        // floored at 0. A lift of 5 plus a second stage of 3 minus a slow descend of 6 gives 2; a
        // slow descend of 10 gives 0 rather than -2.
        p.ZLiftDistanceRetractFastBottom = System.Math.Max(0, p.ZLiftDistanceBottom + p.ZLiftDistanceFastBottom - p.ZLiftDistanceRetractSlowBottom);
        p.ZLiftDistanceRetractFast = System.Math.Max(0, p.ZLiftDistance + p.ZLiftDistanceFast - p.ZLiftDistanceRetractSlow);
    }
}
