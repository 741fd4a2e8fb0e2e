/*
 * Finds the white label whose licence file sits next to the executable, then loads that label's
 * branding and behaviour into the static ColorPalette state. GetLicenseWhiteLabel walks the
 * WhiteLabel values, builds the expected file content with ComputeProfileTag, and returns the
 * first label whose file matches it exactly. If no label matches, ApplyProfile ends the process.
 * Otherwise it stores the label, calls ColorPalette.ResetDefaults and dispatches to one step
 * method per branded label. Each step writes resource paths, preview colours, padding and option
 * flags into ColorPalette, and many steps also append to lists ColorPalette already holds, so the
 * outcome builds on whatever the reset leaves in place.
 */
using FCore;
using System;
using System.IO;
using static EncodedStringTable;

/// <summary>
/// The class keeps no state of its own; every value a step produces is written into ColorPalette.
/// The steps are private and reached only through ApplyProfile's dispatch, so ResetDefaults has
/// always run before any of them starts.
/// </summary>
internal static class MachineProfiles
{
    /// <summary>
    /// Builds the exact text a label's licence file must contain. The enum member name from
    /// ToString is joined to a fixed suffix from the string table, and the result goes through
    /// Cipher.Encode. For WhiteLabel.Bratelor, Encode receives "Bratelor" followed by that suffix.
    /// Because the tag depends on ToString, renaming an enum member changes its tag, and files
    /// written for the old name no longer match.
    /// </summary>
    public static string ComputeProfileTag(WhiteLabel whiteLabel) => Cipher.Encode(whiteLabel.ToString() + LookupString(-2032506434));
    /// <summary>
    /// Returns the first label whose licence file exists and holds the expected tag, or null when
    /// none does. The loop follows the order Enum.GetValues returns, which is sorted by the
    /// members' underlying values. If files for two labels both match, the one with the smaller
    /// value wins, and the other is never looked at.
    /// </summary>
    private static WhiteLabel? GetLicenseWhiteLabel()
    {
        // Each pass stands alone: nothing carries over between labels apart from the early return.
        // A label whose file is absent or holds different text falls through to the next value.
        foreach (WhiteLabel whiteLabel in Enum.GetValues(typeof(WhiteLabel)))
        {
            // The tag is computed before the file check, so Cipher.Encode runs once for every
            // value tried, even when that label has no file. This repeats until a match is found
            // or the values run out.
            string lic = ComputeProfileTag(whiteLabel);
            // The file name is the member name plus a suffix from a different lookup than the one
            // inside the tag, placed directly in the executable's directory. With directory D and
            // separator S, the Bratelor file is D, then S, then "Bratelor" followed by that
            // suffix.
            string path = AppStartup.GetExecutableDirectory() + FileSystemHelper.GetSeparator() + whiteLabel.ToString() + LookupString(-2032506479);

            // string.Equals compares ordinally and is case-sensitive, and ReadAllText returns the
            // whole file. So a trailing newline, extra spaces or a change of letter case makes the
            // label fail, even when the tag text is present. File.Exists returns false rather than
            // throwing for missing or unreadable paths. A read that fails after that check is not
            // caught here and propagates to the caller.
            if (File.Exists(path) && File.ReadAllText(path).Equals(lic))
                return whiteLabel;
        }
        // Reached only after every enum value has failed, which includes the case where the
        // directory holds no licence file at all. ApplyProfile treats this null as fatal.
        return null;
    }

    /// <summary>
    /// Runs the whole profile setup in a fixed order: licence search, storing the label, reset, and
    /// then one branded step or none. Any code that reads ColorPalette branding values, slice
    /// formats, connector lists or option flags sees the final values only after this returns.
    /// </summary>
    public static void ApplyProfile( WhiteLabel? whitelabel = null )
    {
        // The search result is held in a nullable local so the no-licence case can be told apart
        // from a real label before the cast in the else branch. The licence directory is searched
        // again on every call.
        WhiteLabel? auxWl = GetLicenseWhiteLabel();
        if (auxWl == null)
        {
            // The logged message comes from the string table. The log call is placed before Exit
            // so the reason is handed to the error logger while the process is still running.
            AppStartup.GetErrorLogger().LogError(LookupString(-2032506398));
            // Environment.Exit ends the process with exit code 1. ResetDefaults and the dispatch
            // below therefore never run without a licensed label, and callers never see
            // ApplyProfile return in that case.
            Environment.Exit(1);
        }
        else
            ColorPalette.SetWhiteLabel((WhiteLabel)auxWl);

        // The reset sits between storing the label and running the step, so whatever it restores
        // is the starting point every step builds on. Any slot a step leaves untouched keeps its
        // post-reset value, and every Add in a step appends to the lists in their post-reset
        // state.
        ColorPalette.ResetDefaults();

        // The branch is chosen by reading the label back through GetWhiteLabel after
        // ResetDefaults. A label with no branch below gets only the defaults. Two branches call
        // steps whose names differ from the label: Tethonware runs ZallaniaWhitLeableStep and
        // VelvivikCam runs VelvivikMagicCamWhitLeableStep.
        if (ColorPalette.GetWhiteLabel() == WhiteLabel.BribeTo)
            BribeToWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.PRIVEVIK)
            PRIVEVIKWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Bratelor)
            BratelorWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.BrileLor3D)
            BrileLor3DWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.CyriBex)
            CyriBexWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Garneria3D)
            Garneria3DWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.MiraTix)
            MiraTixWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.MicroForm)
            MicroFormWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.TalnoNex)
            TalnoNexWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Rensalix)
            RensalixWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.MivimexDental)
            MivimexDentalWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.FENVATO)
            FENVATOWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.CalveDor)
            CalveDorWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Telvetix)
            TelvetixWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Tethonware)
            ZallaniaWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Brinolia)
            BrinoliaWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Qualavik3D)
            Qualavik3DWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.DordaNor)
            DordaNorWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.CytaRel)
            CytaRelWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Intrepid)
            IntrepidWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Eldera)
            ElderaWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.ElderaLTE)
            ElderaLTEWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Sybelix)
            SybelixWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.AlbeRio)
            AlbeRioWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.CylaTec )
            CylaTecWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.TalroLia )
            TalroLiaWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Axtra3d)
            Axtra3dWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Jaltarix )
            JaltarixWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Cyronor3D)
            Cyronor3DWhitLeableStep();
        else if(ColorPalette.GetWhiteLabel() == WhiteLabel.Renvatix3D)
            Renvatix3DWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Lorviro )
            LorviroWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.PelvaVio)
            PelvaVioWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.ValbeNoCamMC )
            ValbeNoCamMCWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.ObleTo)
            ObleToWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Melvivio )
            MelvivioWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.TorreTro )
            TorreTroWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.VelvivikCam )
            VelvivikMagicCamWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.RenbeVik )
            RenbeVikWhitLeableStep();
        else if (ColorPalette.GetWhiteLabel() == WhiteLabel.Ralsarex )
            RalsarexWhitLeableStep();
    }
    #region Steps

    /// <summary>
    /// Full BribeTo setup: the resource block, padding 0.1 and a complete set of preview colours.
    /// Support colours 2 to 4 are all Red, so those support kinds draw alike. The three pad colours
    /// differ from one another. The main support colour is IndianRed, the same as the merged resin
    /// colour.
    /// </summary>
    private static void BribeToWhitLeableStep()
    {
        // Each step sets its own label again even though ApplyProfile stored it before the reset.
        // This way the label holds the step's value whatever ResetDefaults did to it.
        ColorPalette.SetWhiteLabel(WhiteLabel.BribeTo);
        // The eight setters from here down take their values from the string table: TV, 3D
        // support, video and background video paths, the two Mod paths, the profile appendix and
        // the icon file. Most steps repeat this resource block with their own lookups.
        ColorPalette.SetTVPath( LookupString(-2032506867) );
        ColorPalette.SetSupp3DPath( LookupString(-2032506877) );
        ColorPalette.SetVideoPath( LookupString(-2032506860) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032506755) );
        ColorPalette.SetModResponsablePath( LookupString(-2032506768) );
        ColorPalette.SetModNormPath( LookupString(-2032506789) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032506712) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032506701) );
        // layerPaddingHeight is assigned directly, not through a Set method, so this simply
        // overwrites the value the reset left. 0.1 is the value used by the largest group of
        // steps.
        ColorPalette.layerPaddingHeight = 0.1f;
        // SKColor(r, g, b) gives an opaque colour with alpha 255. (127, 127, 127) is a mid grey,
        // and MiraTix uses the same value for its base colour.
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(127, 127, 127) );
        ColorPalette.SetpicColorSupportNoWhiteLabel( SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( SkiaSharp.SKColors.White   );
        // Support colours 2, 3 and 4 are all Red for BribeTo, whereas labels such as Eldera give
        // each of those slots a different colour.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2( SkiaSharp.SKColors.Red     );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3( SkiaSharp.SKColors.Red     );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4( SkiaSharp.SKColors.Red      );
        // Pad colours 1 to 3 are Yellow, (32, 250, 32) and Blue. The green in pad slot 2 is the
        // same value AlbeRio and CylaTec put in that slot.
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel( SkiaSharp.SKColors.Yellow        );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2( new SkiaSharp.SKColor(32, 250, 32) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3( SkiaSharp.SKColors.Blue);
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( SkiaSharp.SKColors.IndianRed );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( SkiaSharp.SKColors.LightPink );
        // Main support repeats the merged resin colour set above, IndianRed, so both draw in the
        // same colour. Changing one without the other makes them diverge.
        ColorPalette.SetColorMainSupp( SkiaSharp.SKColors.IndianRed );
    }
    /// <summary>
    /// PRIVEVIK sets only resources and padding, so every preview colour stays at its default.
    /// </summary>
    private static void PRIVEVIKWhitLeableStep()
    {
        // This step writes values and reads none back from ColorPalette, so no line depends on an
        // earlier one here. Every colour slot and list keeps what the reset left.
        ColorPalette.SetWhiteLabel( WhiteLabel.PRIVEVIK );
        ColorPalette.SetTVPath( LookupString(-2032506658) );
        ColorPalette.SetSupp3DPath( LookupString(-2032507089) );
        ColorPalette.SetVideoPath( LookupString(-2032507104) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032507134) );
        ColorPalette.SetModResponsablePath( LookupString(-2032507115) );
        ColorPalette.SetModNormPath( LookupString(-2032507013) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032507064) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032506962) );
        ColorPalette.layerPaddingHeight = 0.1f;
    }
    /// <summary>
    /// Bratelor also sets an extra resource path, which only this step does.
    /// </summary>
    private static void BratelorWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Bratelor );
        ColorPalette.SetTVPath( LookupString(-2032506883) );
        ColorPalette.SetSupp3DPath( LookupString(-2032506937) );
        ColorPalette.SetVideoPath( LookupString(-2032506920) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032507380) );
        ColorPalette.SetModResponsablePath( LookupString(-2032507385) );
        ColorPalette.SetModNormPath( LookupString(-2032507266) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032507277) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032507309) );
        ColorPalette.SetExtraResourcePath( LookupString(-2032507141) );

        // The base colour (255, 227, 210) is a light tint. Merged resin and main support share the
        // stronger (251, 102, 12), set on the next line and the one after it.
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(255, 227, 210) );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(new SkiaSharp.SKColor(251, 102, 12));
        ColorPalette.SetColorMainSupp( new SkiaSharp.SKColor(251, 102, 12) );
        // The two finger colours are a darker and a lighter shade, (3, 160, 227) and (78, 219,
        // 255), so the two finger kinds can be told apart.
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(new SkiaSharp.SKColor(3, 160, 227));
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(78, 219, 255) );
        // Bratelor appends CWS and Png24_MonoScreenXDir to the inherited format list. Adding a
        // format that is already present yields a second entry in a List.
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.CWS);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.Png24_MonoScreenXDir);
        // This key/value pair is one of the pairs Renvatix3D also adds in its batch.
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032512281), LookupString(-2032507596)));
        // Two string-table entries are appended to deviceDriveletterRequired. Bratelor is the only
        // step that touches this collection, so every other label keeps whatever the reset leaves
        // there.
        ColorPalette.deviceDriveletterRequired.Add( LookupString(-2032507625));
        ColorPalette.deviceDriveletterRequired.Add(LookupString(-2032507524));
        // SetDeviceModMergeServerKey is called only in this step, so every other label runs with
        // the value left by the reset.
        ColorPalette.SetDeviceModMergeServerKey( LookupString(-2032507573) );
    }
    /// <summary>
    /// BrileLor3D leaves layerPaddingHeight and the base model colour at their defaults and sets
    /// only the resin, support and finger colours.
    /// </summary>
    private static void BrileLor3DWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.BrileLor3D );
        ColorPalette.SetTVPath( LookupString(-2032507563)                   );
        ColorPalette.SetSupp3DPath( LookupString(-2032507488)            );
        ColorPalette.SetVideoPath( LookupString(-2032507463)              );
        ColorPalette.SetBkgVideoPath( LookupString(-2032507518)         );
        ColorPalette.SetModResponsablePath( LookupString(-2032507498)   );
        ColorPalette.SetModNormPath( LookupString(-2032507402)           );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032507452) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032507868) );
        // Merged resin and main support both take (237, 28, 36). The finger pair is (37, 135, 32)
        // and (118, 200, 100).
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(          new SkiaSharp.SKColor(237, 28, 36) );
        ColorPalette.SetColorMainSupp( new SkiaSharp.SKColor(237, 28, 36) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel( new SkiaSharp.SKColor(37, 135, 32) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(118, 200, 100) );
    }
    /// <summary>
    /// CyriBex sets every transparent support and pad slot. Support colours 2 to 4 and pad colours
    /// 1 to 3 share the same three values.
    /// </summary>
    private static void CyriBexWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.CyriBex );
        ColorPalette.SetTVPath( LookupString(-2032507828)       );
        ColorPalette.SetSupp3DPath( LookupString(-2032507839)   );
        ColorPalette.SetVideoPath( LookupString(-2032507814) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032507764)   );
        ColorPalette.SetModResponsablePath( LookupString(-2032507776) );
        ColorPalette.SetModNormPath( LookupString(-2032507670) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032507655) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032507709) );

        // The base colour is (214, 230, 214) and plain supports are pure white (255, 255, 255).
        // Transparent supports use the grey (205, 205, 205).
        ColorPalette.SetpicColorNoWhiteLabel(            new SkiaSharp.SKColor(214, 230, 214) );
        ColorPalette.SetpicColorSupportNoWhiteLabel(     new SkiaSharp.SKColor(255, 255, 255) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( new SkiaSharp.SKColor(205, 205, 205) );
        // CyriBex also sets the extended merged resin colour, (17, 174, 139). Many labels leave
        // that slot at its reset value.
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(  new SkiaSharp.SKColor(17, 174, 139) );
        // Main support on the next line repeats this merged resin value, (30, 144, 255), so the
        // two stay identical.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor(30, 144, 255) );
        ColorPalette.SetColorMainSupp(                   new SkiaSharp.SKColor(30, 144, 255) );
        // CyriBex sets all three finger colours. The third finger slot is written only by CyriBex,
        // MicroForm and FENVATO.
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(    new SkiaSharp.SKColor(13, 136, 108) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(   new SkiaSharp.SKColor(128, 64, 64)  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel3(   new SkiaSharp.SKColor(230, 255, 255) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(   new SkiaSharp.SKColor(210, 105, 30) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(   new SkiaSharp.SKColor(128, 255, 0)  );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(   new SkiaSharp.SKColor(30, 144, 25)  );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(       new SkiaSharp.SKColor(210, 105, 30) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(       new SkiaSharp.SKColor(128, 255, 0)  );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(       new SkiaSharp.SKColor(30, 144, 25)  );
    }
    /// <summary>
    /// Garneria3D also sets votPIP and uses the smallest padding, 0.05, which only ObleTo shares.
    /// </summary>
    private static void Garneria3DWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Garneria3D );
        ColorPalette.SetTVPath( LookupString(-2032508051) );
        ColorPalette.SetSupp3DPath( LookupString(-2032508033) );
        ColorPalette.SetVideoPath( LookupString(-2032508048) );
        ColorPalette.SetBkgVideoPath(LookupString(-2032508079));
        ColorPalette.SetModResponsablePath( LookupString(-2032507995) );
        ColorPalette.SetModNormPath( LookupString(-2032508028) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032508006) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032507911) );
        // votPIP is 32 here, 16 for FENVATO and 24 for Brinolia. Other labels keep the value they
        // inherit.
        ColorPalette.votPIP = 32;
        // The finger pair is a dark and a light shade of one hue, (94, 55, 67) and (214, 147,
        // 168).
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel( new SkiaSharp.SKColor(94, 55, 67)    );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(214, 147, 168) );
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(243, 243, 243) );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor(0, 160, 175)   );
        ColorPalette.layerPaddingHeight = 0.05f;
        // Main support matches merged resin, (0, 160, 175). Padding is written between the colour
        // calls, but no line in this step reads a value back, so its position does not change any
        // colour.
        ColorPalette.SetColorMainSupp( new SkiaSharp.SKColor(0, 160, 175) );
    }
    /// <summary>
    /// MiraTix sets a response-challenge key but no layer padding.
    /// </summary>
    private static void MiraTixWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.MiraTix );
        ColorPalette.SetTVPath( LookupString(-2032508416) );
        ColorPalette.SetSupp3DPath( LookupString(-2032508394) );
        ColorPalette.SetVideoPath( LookupString(-2032508305));
        ColorPalette.SetBkgVideoPath( LookupString(-2032508337) );
        ColorPalette.SetModResponsablePath( LookupString(-2032508349) );
        ColorPalette.SetModNormPath( LookupString(-2032508250) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032508236) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032508257) );

        // A response-challenge key is set only for MiraTix, MicroForm, Telvetix, TalroLia,
        // Brinolia and Renvatix3D.
        ColorPalette.SetResponseChallengeKey( LookupString(-2032508636) );
        // The transparent support colour (6, 6, 6) is almost black, much darker than the light
        // greys most labels put in this slot.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( new SkiaSharp.SKColor(6, 6, 6) );
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(127, 127, 127) );
        // Plain supports get (193, 193, 193), lighter than the (127, 127, 127) base colour set
        // just above.
        ColorPalette.SetpicColorSupportNoWhiteLabel( new SkiaSharp.SKColor(193, 193, 193) );
    }
    /// <summary>
    /// MicroForm writes each preview colour as one packed 32-bit value instead of separate
    /// channels. It sets a response-challenge key among its paths and uses padding 0.14, a value no
    /// other step uses.
    /// </summary>
    private static void MicroFormWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.MicroForm );
        ColorPalette.SetTVPath( LookupString(-2032508614) );
        ColorPalette.SetSupp3DPath( LookupString(-2032508662) );
        // The challenge key is written between the path setters. None of these calls reads the
        // key, so its position among them has no effect.
        ColorPalette.SetResponseChallengeKey( LookupString(-2032508669) );
        ColorPalette.SetVideoPath( LookupString(-2032508654));
        ColorPalette.SetBkgVideoPath( LookupString(-2032508597) );
        ColorPalette.SetModResponsablePath( LookupString(-2032508577) );
        ColorPalette.SetModNormPath( LookupString(-2032508484) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032508494) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032508521) );

        // SKColor(uint) reads its argument as ARGB, with alpha in the top byte followed by red,
        // green and blue. Every value in this step is at least 0xFF000000, so each colour is fully
        // opaque.
        ColorPalette.SetpicColorNoWhiteLabel(             new SkiaSharp.SKColor((uint) 4293588211) );
        // uint.MaxValue is 0xFFFFFFFF, which is opaque white. The same value also fills the first
        // transparent pad slot below.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(      new SkiaSharp.SKColor((uint)uint.MaxValue) );
        ColorPalette.SetpicColorSupportNoWhiteLabel( new SkiaSharp.SKColor((uint)4285690482) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(new SkiaSharp.SKColor((uint)4288039755) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(new SkiaSharp.SKColor((uint)4283143755) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(new SkiaSharp.SKColor((uint)4283124630) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(  new SkiaSharp.SKColor((uint)uint.MaxValue) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2( new SkiaSharp.SKColor((uint)4290822336) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3( new SkiaSharp.SKColor((uint)4284243036) );
        // Merged resin and main support use the same packed value, 4294767540, so they draw
        // identically.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor((uint)4294767540) );
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel( new SkiaSharp.SKColor((uint)4294924716) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel( new SkiaSharp.SKColor((uint)4278206592) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor((uint)4280063652) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel3( new SkiaSharp.SKColor((uint)4294901760) );
        ColorPalette.SetColorMainSupp( new SkiaSharp.SKColor((uint)4294767540) );
        ColorPalette.layerPaddingHeight = 0.14f;
    }
    /// <summary>
    /// TalnoNex sets support and pad colours 3 and 4 (pad 2 and 3) to the same pair of values.
    /// </summary>
    private static void TalnoNexWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.TalnoNex );
        ColorPalette.SetTVPath( LookupString(-2032508866) );
        ColorPalette.SetSupp3DPath( LookupString(-2032508920) );
        ColorPalette.SetVideoPath( LookupString(-2032508927) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032508851) );
        ColorPalette.SetModResponsablePath( LookupString(-2032508862) );
        ColorPalette.SetModNormPath( LookupString(-2032508767) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032508752) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032508777) );

        // TalnoNex sets support and pad colours only from support 3 and pad 2 onward. Support 2,
        // pad 1, plain supports, transparent supports and finger 3 keep their reset values.
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(209, 216, 228) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(  new SkiaSharp.SKColor(85, 253, 176) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4( new SkiaSharp.SKColor(16, 52, 90)   );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(  new SkiaSharp.SKColor(85, 253, 176) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3( new SkiaSharp.SKColor(16, 52, 90)   );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(  new SkiaSharp.SKColor(54, 106, 162) );
        // The extended merged resin colour (232, 189, 6) differs from merged resin (54, 106, 162),
        // and main support copies the merged resin value at the end.
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(   new SkiaSharp.SKColor(232, 189, 6)   );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(  new SkiaSharp.SKColor(161, 100, 28)  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(  new SkiaSharp.SKColor(247, 182, 106) );
        ColorPalette.SetColorMainSupp(                   new SkiaSharp.SKColor(54, 106, 162) );
    }
    /// <summary>
    /// Rensalix sets its 3D support path before its TV path. The setters are independent, so order
    /// does not matter here.
    /// </summary>
    private static void RensalixWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Rensalix );
        ColorPalette.SetSupp3DPath( LookupString(-2032525512) );
        ColorPalette.SetTVPath( LookupString(-2032525519) );
        ColorPalette.SetVideoPath( LookupString(-2032525544) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032525444) );
        ColorPalette.SetModResponsablePath( LookupString(-2032525454) );
        ColorPalette.SetModNormPath( LookupString(-2032525485) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032525407) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032525438) );
        // 0.085 is a padding value only Rensalix uses.
        ColorPalette.layerPaddingHeight = 0.085f;
        ColorPalette.SetpicColorNoWhiteLabel(             new SkiaSharp.SKColor(234, 234, 234) );
        // Support 3 with pad 2, and support 4 with pad 3, use (247, 133, 37) and (137, 71, 158).
        // Tethonware and Qualavik3D use the same pairs.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3( new SkiaSharp.SKColor(247, 133, 37) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(new SkiaSharp.SKColor(137, 71, 158) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2( new SkiaSharp.SKColor(247, 133, 37) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(new SkiaSharp.SKColor(137, 71, 158) );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(    new SkiaSharp.SKColor(147, 74, 170) );
        // The finger pair (239, 63, 48) and (247, 157, 61) is shared with Tethonware and Brinolia.
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(     new SkiaSharp.SKColor(239, 63, 48)  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(    new SkiaSharp.SKColor(247, 157, 61) );
        ColorPalette.SetColorMainSupp( new SkiaSharp.SKColor(147, 74, 170) );
        // CTBSdk is appended to the list the reset left. This is the only slice format Rensalix
        // adds.
        ColorPalette.availableSliceFormats.Add( pelleria.SliceFormat.CTBSdk );
    }
    /// <summary>
    /// MivimexDental sets no preview colours and adds four legacy and SDK formats.
    /// </summary>
    private static void MivimexDentalWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.MivimexDental );
        ColorPalette.SetSupp3DPath( LookupString(-2032525777) );
        ColorPalette.SetTVPath( LookupString(-2032525792) );
        ColorPalette.SetVideoPath( LookupString(-2032525769) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032525808) );
        ColorPalette.SetModResponsablePath( LookupString(-2032525717) );
        ColorPalette.SetModNormPath( LookupString(-2032525745) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032525732) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032525658) );
        ColorPalette.layerPaddingHeight = 0.1f;
        // MivimexDental appends four formats. The shared CTBSdk also appears in several other
        // steps, and each step adds it to its own inherited list.
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.Cbddlp);
        // Cbddlp, Cbddlp_V2 and CTB, together with CTBSdk, also appear in the format sets of
        // Qualavik3D and Lorviro.
        ColorPalette.availableSliceFormats.Add( pelleria.SliceFormat.Cbddlp_V2 );
        ColorPalette.availableSliceFormats.Add( pelleria.SliceFormat.CTB );
        ColorPalette.availableSliceFormats.Add( pelleria.SliceFormat.CTBSdk );
    }
    /// <summary>
    /// FENVATO is the only step that adds four progress entries and sets votPIP to 16.
    /// </summary>
    private static void FENVATOWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.FENVATO );
        ColorPalette.SetTVPath( LookupString(-2032525604));
        ColorPalette.SetSupp3DPath( LookupString(-2032525614) );
        ColorPalette.SetVideoPath( LookupString(-2032526037) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032526069) );
        ColorPalette.SetModResponsablePath( LookupString(-2032526054) );
        ColorPalette.SetModNormPath( LookupString(-2032525955) );
        // The profile appendix uses the same lookup as MivimexDental, so these two labels end up
        // with the same appendix value.
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032525732) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032526003) );
        ColorPalette.layerPaddingHeight = 0.1f;
        ColorPalette.votPIP = 16;
        // Four progress pairs are added, each built from two string-table entries. If
        // ppSliceProgress already holds entries after the reset, these are added alongside them.
        ColorPalette.ppSliceProgress.Add( new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032525892), LookupString(-2032525940)  ) );
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032525949), LookupString(-2032525933)));
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032525850), LookupString(-2032525879)   ));
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032525864), LookupString(-2032526297)) );

        // FENVATO draws the base model in Black and uses Orange for all three finger slots, so the
        // finger kinds are not distinguished by colour.
        ColorPalette.SetpicColorNoWhiteLabel( SkiaSharp.SKColors.Black   );
        ColorPalette.SetpicColorSupportNoWhiteLabel(         new SkiaSharp.SKColor(104, 104, 104) );
        // Transparent supports use the light grey (200, 200, 200), and support 2 to 4 use three
        // darker tones. FENVATO sets no pad colours and no main support colour, so those keep
        // their reset values.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(          new SkiaSharp.SKColor(200, 200, 200) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(         new SkiaSharp.SKColor(97, 25, 37)    );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(         new SkiaSharp.SKColor(62, 152, 78)   );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(         new SkiaSharp.SKColor(11, 65, 123)   );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(  new SkiaSharp.SKColor(72, 3, 82) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(  SkiaSharp.SKColors.Orange  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( SkiaSharp.SKColors.Orange  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel3( SkiaSharp.SKColors.Orange  );
        ColorPalette.availableSliceFormats.Add( pelleria.SliceFormat.CTBSdk                                        );
        // This configContext pair is also the first pair in the Renvatix3D batch and in Qualavik3D
        // and Lorviro.
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032526287), LookupString(-2032526325))       );

    }
    /// <summary>
    /// CalveDor, AlbeRio and CylaTec add the same two progress pairs, and Telvetix adds only the
    /// first of them.
    /// </summary>
    private static void CalveDorWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.CalveDor );
        ColorPalette.SetTVPath(LookupString(-2032526227));
        ColorPalette.SetSupp3DPath( LookupString(-2032526219) );
        ColorPalette.SetVideoPath( LookupString(-2032526258)    );
        ColorPalette.SetBkgVideoPath( LookupString(-2032526254) );
        ColorPalette.SetModResponsablePath( LookupString(-2032526176)    );
        ColorPalette.SetModNormPath( LookupString(-2032526198));
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032526182) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032526084) );
        // CalveDor changes only five preview slots plus main support. Transparent support and
        // finger 1 share DarkSlateGray, and merged resin and main support share CornflowerBlue.
        ColorPalette.layerPaddingHeight = 0.1f;

        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(        SkiaSharp.SKColors.DarkSlateGray );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3( SkiaSharp.SKColors.MidnightBlue );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(    SkiaSharp.SKColors.CornflowerBlue );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(    SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(  SkiaSharp.SKColors.DarkSlateGray );
        ColorPalette.ppSliceProgress.Add( new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032526579), LookupString(-2032526566))    );
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032526494), LookupString(-2032526476))); 
        // Png24_MonoScreenXDir is also added by Bratelor.
        ColorPalette.availableSliceFormats.Add( pelleria.SliceFormat.Png24_MonoScreenXDir );
        ColorPalette.SetColorMainSupp( SkiaSharp.SKColors.CornflowerBlue );
    }
    /// <summary>
    /// Axtra3d is the only step that plugs callbacks into ColorPalette: an SDK start and stop pair
    /// and handlers for saving, adding and deleting support and print profiles, all in
    /// ProfileManager, plus a refresh handler in AxtraErpBridge. It is also the only step that sets
    /// a feature support check and shows the advanced setup.
    /// </summary>
    private static void Axtra3dWhitLeableStep()
    {
        // A new FeatureSupportCheck is created on each call and handed to ColorPalette, before any
        // label or path is written.
        ColorPalette.SetFeatureSupportCheck(new FeatureSupportCheck());

        // These lines use = rather than +=, so each stores a single handler instead of adding to a
        // chain.
        ColorPalette.SdkInitializer = ProfileManager.InitializeSdk;
        ColorPalette.SdkTerminator = ProfileManager.TerminateSdk;
        // Saved and Added both point to SaveSupportProfile, so creating a support profile and
        // saving one run the same routine. The print profile lines below follow the same pattern
        // with SaveMaterialProfile.
        ColorPalette.SupportProfileSaved = ProfileManager.SaveSupportProfile;
        ColorPalette.SupportProfileAdded = ProfileManager.SaveSupportProfile;
        ColorPalette.SupportProfileDeleted = ProfileManager.DeleteSupportProfile;
        ColorPalette.PrintProfileSaved = ProfileManager.SaveMaterialProfile;
        ColorPalette.PrintProfileAdded = ProfileManager.SaveMaterialProfile;
        ColorPalette.PrintProfileDeleted = ProfileManager.DeleteMaterialProfile;
        ColorPalette.PrintProfileEditor = ProfileManager.EditPrintProfile;
        // The refresh request is routed to AxtraErpBridge.MarkFilesDone, the only handler here
        // that does not come from ProfileManager.
        ColorPalette.RefreshRequested = AxtraErpBridge.MarkFilesDone;
        // The challenge flag is turned off here and in many later steps. Lorviro is the only step
        // that sets it on explicitly.
        ColorPalette.SetResponeChallenge(false);
        ColorPalette.SetWhiteLabel( WhiteLabel.Axtra3d );
        ColorPalette.SetSupp3DPath(LookupString(-2032517723));
        ColorPalette.SetTVPath(LookupString(-2032517698));
        ColorPalette.SetVideoPath(LookupString(-2032517709));
        ColorPalette.SetBkgVideoPath(LookupString(-2032517742));
        ColorPalette.SetModResponsablePath(LookupString(-2032517657));
        ColorPalette.SetModNormPath(LookupString(-2032517689));
        // Axtra3d, Jaltarix, Cyronor3D and Lorviro share this appendix lookup, so they produce
        // the same profile appendix.
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032517674));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032518086));
        // Support 2 with pad 1, support 3 with pad 2, and support 4 with pad 3 are written in
        // matched pairs of one colour each. Jaltarix and Cyronor3D follow the same pattern.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(new SkiaSharp.SKColor(149, 130, 184));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(new SkiaSharp.SKColor(149, 130, 184));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(new SkiaSharp.SKColor(236, 157, 117));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(new SkiaSharp.SKColor(236, 157, 117));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(new SkiaSharp.SKColor(154, 223, 176));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(new SkiaSharp.SKColor(154, 223, 176));
        // Axtra3d sets the extended merged resin colour (212, 201, 88) separately from merged
        // resin (110, 182, 183), which is written a few lines further down.
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(new SkiaSharp.SKColor(212, 201, 88));
        ColorPalette.layerPaddingHeight = 0.2f;
        ColorPalette.SetpicColorNoWhiteLabel(new SkiaSharp.SKColor(222, 226, 229));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(SkiaSharp.SKColors.LightGray);
        ColorPalette.SetpicColorSupportNoWhiteLabel(SkiaSharp.SKColors.White);
        // Main support on the next line repeats this merged resin value, (110, 182, 183).
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(new SkiaSharp.SKColor(110, 182, 183));
        ColorPalette.SetColorMainSupp(new SkiaSharp.SKColor(110, 182, 183));
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(new SkiaSharp.SKColor(144, 123, 98));
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(new SkiaSharp.SKColor(188, 182, 175));
        // Discrete Z options and advanced setup are switched on last. Eldera, ElderaLTE, Lorviro
        // and Melvivio also turn on discrete Z options.
        ColorPalette.SetUsesDiscreteZOptions(true);
        ColorPalette.SetShowAdvSetup(true);
    }
    /// <summary>
    /// Jaltarix builds its support colours from one base colour with per-side offsets instead of
    /// listing each colour.
    /// </summary>
    private static void JaltarixWhitLeableStep()
    {
        // The challenge flag is cleared before the label is set. Cyronor3D and ElderaLTE start the
        // same way.
        ColorPalette.SetResponeChallenge(false);
        ColorPalette.SetWhiteLabel(WhiteLabel.Jaltarix);
        ColorPalette.SetSupp3DPath(LookupString(-2032518074));
        ColorPalette.SetTVPath(LookupString(-2032518049));
        ColorPalette.SetVideoPath(LookupString(-2032517983));
        ColorPalette.SetBkgVideoPath(LookupString(-2032518010));
        ColorPalette.SetModResponsablePath(LookupString(-2032517991));
        ColorPalette.SetModNormPath(LookupString(-2032517895));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032517674));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032517938));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(new SkiaSharp.SKColor(211, 50, 71));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(new SkiaSharp.SKColor(211, 50, 71));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(new SkiaSharp.SKColor(52, 152, 218));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(new SkiaSharp.SKColor(52, 152, 218));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(new SkiaSharp.SKColor(52, 126, 151));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(new SkiaSharp.SKColor(52, 126, 151));
        ColorPalette.layerPaddingHeight = 0.06f;
        ColorPalette.SetpicColorNoWhiteLabel(new SkiaSharp.SKColor(222, 226, 229));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(SkiaSharp.SKColors.LightGray);
        ColorPalette.SetpicColorSupportNoWhiteLabel(SkiaSharp.SKColors.White);
        // Merged resin (211, 50, 71) matches support 2 and pad 1 above. It does not match auxColor
        // (230, 49, 74), which drives the main and side colours below.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(new SkiaSharp.SKColor(211, 50, 71));
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(new SkiaSharp.SKColor(96, 91, 92));
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(new SkiaSharp.SKColor(213, 212, 198));
        // auxColor is the single source for main support, extended main support and side A.
        // Changing it moves all three together.
        var auxColor = new SkiaSharp.SKColor(230, 49, 74);
        // Main support receives auxColor through OffsetChannels with offset 0, while extended main
        // support below takes auxColor directly.
        ColorPalette.SetColorMainSupp(DrawingHelpers.OffsetChannels(auxColor, 0));
        // Randomised support colours are off for Jaltarix, unlike Melvivio, TorreTro, VelvivikCam
        // and RenbeVik.
        ColorPalette.SetSuportsColorRandomized(false);
        ColorPalette.SetColorMainSuppExt(auxColor);
        // Side A is auxColor offset by -30, the same offset Melvivio, VelvivikCam and RenbeVik
        // apply to their own side A colours.
        ColorPalette.SetColorSideA(DrawingHelpers.OffsetChannels(auxColor, -30));
        // Sides B to D come from lookups that Eldera, Melvivio, VelvivikCam, RenbeVik and
        // Ralsarex also use, so those labels share these side colours.
        ColorPalette.SetColorSideB(DrawingHelpers.ParseColor(LookupString(-2032531594)));
        ColorPalette.SetColorSideC(DrawingHelpers.ParseColor(LookupString(-2032531644)));
        ColorPalette.SetColorSideD(DrawingHelpers.ParseColor(LookupString(-2032517478)));
    }
    /// <summary>
    /// Cyronor3D reuses Jaltarix's blue pad and support colours and its finger colours, and differs
    /// only in red, padding and resources.
    /// </summary>
    private static void Cyronor3DWhitLeableStep()
    {
        ColorPalette.SetResponeChallenge(false);
        ColorPalette.SetWhiteLabel(WhiteLabel.Cyronor3D);
        ColorPalette.SetSupp3DPath(LookupString(-2032518374));
        ColorPalette.SetTVPath(LookupString(-2032518381));
        ColorPalette.SetVideoPath(LookupString(-2032518276));
        ColorPalette.SetBkgVideoPath(LookupString(-2032518313));
        ColorPalette.SetModResponsablePath(LookupString(-2032518236));
        ColorPalette.SetModNormPath(LookupString(-2032518262));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032517674));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032518241));
        // (192, 0, 0) fills support 2, pad 1 and, further down, merged resin. This is where
        // Cyronor3D's colours differ from Jaltarix's.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(new SkiaSharp.SKColor(192, 0, 0));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(new SkiaSharp.SKColor(192, 0, 0));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(new SkiaSharp.SKColor(52, 152, 218));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(new SkiaSharp.SKColor(52, 152, 218));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(new SkiaSharp.SKColor(52, 126, 151));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(new SkiaSharp.SKColor(52, 126, 151));
        // Cyronor3D uses padding 0.2, shared with Axtra3d and Lorviro.
        ColorPalette.layerPaddingHeight = 0.2f;
        ColorPalette.SetpicColorNoWhiteLabel(new SkiaSharp.SKColor(222, 226, 229));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(SkiaSharp.SKColors.LightGray);
        ColorPalette.SetpicColorSupportNoWhiteLabel(SkiaSharp.SKColors.White);
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(new SkiaSharp.SKColor(192, 0, 0));
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(new SkiaSharp.SKColor(96, 91, 92));
        // Cyronor3D stops after the finger colours. It sets no main support, extended main
        // support, side colours or randomisation flag, so all of those keep their reset values,
        // unlike in Jaltarix.
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(new SkiaSharp.SKColor(213, 212, 198));
    }
    /// <summary>
    /// AlbeRio sets support colours 2 to 4 to the same DarkGoldenrod, so they share one colour in
    /// the preview.
    /// </summary>
    private static void AlbeRioWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.AlbeRio );
        ColorPalette.SetSupp3DPath( LookupString(-2032526514) );
        ColorPalette.SetTVPath( LookupString(-2032526521) );
        ColorPalette.SetVideoPath( LookupString(-2032526509) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032526416) );
        ColorPalette.SetModResponsablePath( LookupString(-2032526459)    );
        ColorPalette.SetModNormPath( LookupString(-2032526353));
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032526338) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032526400) );
        // Padding 0.15 is shared only with CylaTec.
        ColorPalette.layerPaddingHeight = 0.15f;
        // The base colour is (213, 208, 255). Merged resin (105, 93, 199) is set further down and
        // repeated as main support at the end.
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(213, 208, 255) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(     SkiaSharp.SKColors.DarkGoldenrod );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(    SkiaSharp.SKColors.DarkGoldenrod );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(    SkiaSharp.SKColors.DarkGoldenrod  );
        // The three pad colours stay distinct (DodgerBlue, (32, 250, 32) and Purple), even though
        // support colours 2 to 4 are identical.
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(     SkiaSharp.SKColors.DodgerBlue    );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(    new SkiaSharp.SKColor(32, 250, 32)  );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(    SkiaSharp.SKColors.Purple  );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(            new SkiaSharp.SKColor(105, 93, 199) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(      SkiaSharp.SKColors.DarkSlateGray );
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032526579), LookupString(-2032526566))); 
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032526494), LookupString(-2032526476))); 
        ColorPalette.SetColorMainSupp( new SkiaSharp.SKColor(105, 93, 199) );
    }
    /// <summary>
    /// CylaTec has the same layout as AlbeRio, with black support colours and its own blues.
    /// </summary>
    private static void CylaTecWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.CylaTec );
        ColorPalette.SetTVPath(LookupString(-2032526826));
        ColorPalette.SetSupp3DPath( LookupString(-2032526751)      );
        ColorPalette.SetVideoPath( LookupString(-2032526726)       );
        ColorPalette.SetBkgVideoPath(LookupString(-2032526753) );
        ColorPalette.SetModResponsablePath(LookupString(-2032526676));
        ColorPalette.SetModNormPath( LookupString(-2032526708)   );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032526717) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032526621) );
        ColorPalette.layerPaddingHeight = 0.15f;
        ColorPalette.SetpicColorNoWhiteLabel(  new SkiaSharp.SKColor(176, 229, 244) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( SkiaSharp.SKColors.LightGray  );
        // Support colours 2 to 4 are all Black where AlbeRio uses DarkGoldenrod, and pad 1 is
        // DarkBlue instead of DodgerBlue.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2( SkiaSharp.SKColors.Black   );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(    SkiaSharp.SKColors.Black   );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(    SkiaSharp.SKColors.Black   );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(     SkiaSharp.SKColors.DarkBlue    );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(    new SkiaSharp.SKColor(32, 250, 32)  );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(    SkiaSharp.SKColors.Purple  );
        // Merged resin (24, 161, 201) is repeated as main support at the end. The finger pair
        // (232, 101, 40) and (236, 156, 118) is CylaTec's own.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(          new SkiaSharp.SKColor(24, 161, 201)  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(236, 156, 118) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel( new SkiaSharp.SKColor(232, 101, 40) );
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032526579), LookupString(-2032526566))); 
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032526494), LookupString(-2032526476))); 
        ColorPalette.SetColorMainSupp( new SkiaSharp.SKColor(24, 161, 201) );
    }
    /// <summary>
    /// Telvetix sets its challenge key after the colours; the setters are independent.
    /// </summary>
    private static void TelvetixWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Telvetix );
        ColorPalette.SetTVPath( LookupString(-2032527098) );
        ColorPalette.SetSupp3DPath( LookupString(-2032527082)         );
        ColorPalette.SetVideoPath( LookupString(-2032526993) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032527029) );
        ColorPalette.SetModResponsablePath(LookupString(-2032527016));
        ColorPalette.SetModNormPath( LookupString(-2032526920)      );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032526961) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032526872) );
        // Padding 0.1 is assigned before any colour. The colour block below changes only five
        // slots.
        ColorPalette.layerPaddingHeight = 0.1f;

        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(        SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3( SkiaSharp.SKColors.MidnightBlue );
        // Merged resin (93, 174, 207) is set, but Telvetix sets no main support colour, so main
        // support keeps its reset value.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(    new SkiaSharp.SKColor(93, 174, 207) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(    SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(  SkiaSharp.SKColors.DarkSlateGray );
        ColorPalette.SetResponseChallengeKey( LookupString(-2032527304) );
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032526579), LookupString(-2032526566))); 
    }
    /// <summary>
    /// TalroLia sets support colours 2 to 4 to one amber value, (255, 193, 71).
    /// </summary>
    private static void TalroLiaWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.TalroLia );
        ColorPalette.SetTVPath( LookupString(-2032527348) );
        ColorPalette.SetSupp3DPath( LookupString(-2032527334) );
        ColorPalette.SetVideoPath( LookupString(-2032527341) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032527288) );
        ColorPalette.SetModResponsablePath( LookupString(-2032527293) );
        ColorPalette.SetModNormPath( LookupString(-2032527170) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032527181) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032527122) );
        ColorPalette.layerPaddingHeight = 0.1f;

        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2( new SkiaSharp.SKColor(255, 193, 71) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3( new SkiaSharp.SKColor(255, 193, 71) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4( new SkiaSharp.SKColor(255, 193, 71) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3( SkiaSharp.SKColors.MidnightBlue );
        // Merged resin is (33, 117, 128). As in Telvetix, no main support colour is set. Pad 1 and
        // pad 2 keep their reset values, and only pad 3 becomes MidnightBlue.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor(33, 117, 128) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel( SkiaSharp.SKColors.DarkSlateGray );
        ColorPalette.SetResponseChallengeKey( LookupString(-2032527561) );
    }
    /// <summary>
    /// CytaRel uses the same resin and finger colours as BrileLor3D but a lighter base colour.
    /// </summary>
    private static void CytaRelWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.CytaRel );
        // CytaRel sets no padding, so layerPaddingHeight keeps the value the reset left.
        ColorPalette.SetSupp3DPath(LookupString(-2032529992));
        ColorPalette.SetTVPath(LookupString(-2032529999));
        ColorPalette.SetVideoPath(LookupString(-2032530020));
        ColorPalette.SetBkgVideoPath(LookupString(-2032529922));
        ColorPalette.SetModResponsablePath(LookupString(-2032529935));
        ColorPalette.SetModNormPath(LookupString(-2032529967));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032530394));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032530426));
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor(237, 28, 36)  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(  new SkiaSharp.SKColor(37, 135, 32) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(118, 200, 100) );
        // The base colour (245, 245, 245) is also used by Intrepid, Eldera, ElderaLTE, PelvaVio,
        // ValbeNoCamMC and ObleTo.
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(245, 245, 245) );
    }
    /// <summary>
    /// Intrepid uses padding 0.06, the same as Jaltarix and DordaNor.
    /// </summary>
    private static void IntrepidWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Intrepid );
        ColorPalette.SetSupp3DPath(LookupString(-2032530260)         );
        ColorPalette.SetTVPath(LookupString(-2032530267));
        ColorPalette.SetVideoPath(LookupString(-2032530252));
        ColorPalette.SetBkgVideoPath( LookupString(-2032530287) );
        ColorPalette.SetModResponsablePath(LookupString(-2032530203));
        ColorPalette.SetModNormPath(LookupString(-2032530231)      );
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032530209));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032530653));
        ColorPalette.layerPaddingHeight = 0.06f;
        // Merged resin is (58, 184, 234), and the finger pair is (26, 38, 46) and (65, 81, 92). No
        // main support colour is set, so it keeps its reset value.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor(58, 184, 234) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(  new SkiaSharp.SKColor(26, 38, 46)  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(65, 81, 92) );
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(245, 245, 245) );
    }
    /// <summary>
    /// Eldera is the only label besides ElderaLTE with a secondary video path, per-Z supports
    /// and a colour lookup for the Z toolbar.
    /// </summary>
    private static void ElderaWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Eldera );
        // hideReAddLastLayers is set only for Eldera and ElderaLTE.
        ColorPalette.hideReAddLastLayers = true;
        // The 3D support, video, secondary video, background video, Mod path, appendix and icon
        // lookups here are the same ones ElderaLTE uses.
        ColorPalette.SetSupp3DPath(LookupString(-2032530614)      );
        ColorPalette.SetTVPath(LookupString(-2032530621));
        ColorPalette.SetVideoPath(LookupString(-2032530520)      );
        // Only the two Eldera labels set a secondary video path.
        ColorPalette.SetSecondaryVideoPath(LookupString(-2032530560));
        ColorPalette.SetBkgVideoPath( LookupString(-2032530435));
        ColorPalette.SetModResponsablePath(LookupString(-2032530448)    );
        ColorPalette.SetModNormPath(LookupString(-2032530905)   );
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032530892));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032530837));
        ColorPalette.layerPaddingHeight = 0.1f;
        // Every colour from here down to pad 3 is repeated value for value in ElderaLTE, so a
        // change to one step's colour block usually belongs in both.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor(51, 180, 234) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(  new SkiaSharp.SKColor(30, 46, 84)   );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(95, 111, 151) );
        ColorPalette.SetpicColorNoWhiteLabel(           new SkiaSharp.SKColor(245, 245, 245)  );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(     new SkiaSharp.SKColor(175, 188, 219) );
        // Support 2 to 4 and pad 1 to 3 form matched pairs: Orange, DeepPink and GreenYellow.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(         SkiaSharp.SKColors.Orange );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(        SkiaSharp.SKColors.DeepPink );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(        SkiaSharp.SKColors.GreenYellow );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel( SkiaSharp.SKColors.Orange );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(SkiaSharp.SKColors.DeepPink );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(SkiaSharp.SKColors.GreenYellow );
        // SetSupportsPerZ and discrete Z options are both turned on here, and ElderaLTE sets
        // them the same way.
        ColorPalette.SetSupportsPerZ(true);
        ColorPalette.SetUsesDiscreteZOptions( true );
        // CHF is added only for Eldera, not for ElderaLTE.
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.CHF);
        // The Z toolbar setting receives the looked-up string as it is. Unlike the colour lines
        // below, it is not parsed into an SKColor here.
        ColorPalette.SetColorAccordingToZToolbar(LookupString(-2032530752));
        // Main support and extended main support parse the same lookup, so for Eldera they always
        // hold the same colour.
        ColorPalette.SetColorMainSupp(DrawingHelpers.ParseColor(LookupString(-2032531694)));
        ColorPalette.SetColorMainSuppExt(DrawingHelpers.ParseColor(LookupString(-2032531694)));
        // Side A to side D are each parsed from a lookup by DrawingHelpers.ParseColor. Sides B and
        // C use the same lookups as Jaltarix, so those two side colours match it.
        ColorPalette.SetColorSideA(DrawingHelpers.ParseColor(LookupString(-2032531616)));
        ColorPalette.SetColorSideB(DrawingHelpers.ParseColor(LookupString(-2032531594)));
        ColorPalette.SetColorSideC(DrawingHelpers.ParseColor(LookupString(-2032531644)));
        ColorPalette.SetColorSideD(DrawingHelpers.ParseColor(LookupString(-2032531622)));
        // The fingers colour (56, 56, 56) is the same grey RenbeVik later uses for its grayWww
        // local.
        ColorPalette.SetColorFingers(new SkiaSharp.SKColor(56, 56, 56));
        // The random margin angle is 20 here and in ElderaLTE; Ralsarex uses 3.
        ColorPalette.SetColorFingersOClockRandomizedMarginAngle(20);
        // Random damage colours and random main colours for supports are both enabled. The second
        // is a direct field write, not a Set call.
        ColorPalette.SetDamageColorRandomized(true);
        ColorPalette.colorMainForSupportsRandomized = true;
        // Eldera and TorreTro are the only labels that set tooltip text for settings.
        ColorPalette.SetSettingsTooltipTitle( LookupString(-2032531544) );
        ColorPalette.SetSettingsTooltipText( LookupString(-2032531531) );
    }
    /// <summary>
    /// This mirrors Eldera with a few differences. It turns the response challenge off, uses its
    /// own TV path and side D lookup, and appends extra format names. It does not add CHF, set a
    /// fingers colour or set tooltip text.
    /// </summary>
    private static void ElderaLTEWhitLeableStep()
    {
        ColorPalette.SetResponeChallenge(false);
        ColorPalette.SetWhiteLabel( WhiteLabel.ElderaLTE );
        ColorPalette.hideReAddLastLayers = true;
        ColorPalette.SetSupp3DPath(LookupString(-2032530614)      );
        ColorPalette.SetTVPath(LookupString(-2032531556));
        ColorPalette.SetVideoPath(LookupString(-2032530520)      );
        ColorPalette.SetSecondaryVideoPath(LookupString(-2032530560));
        ColorPalette.SetBkgVideoPath( LookupString(-2032530435));
        ColorPalette.SetModResponsablePath(LookupString(-2032530448)    );
        ColorPalette.SetModNormPath(LookupString(-2032530905)   );
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032530892));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032530837));
        ColorPalette.layerPaddingHeight = 0.1f;
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor(51, 180, 234) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(  new SkiaSharp.SKColor(30, 46, 84)   );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(95, 111, 151) );
        ColorPalette.SetpicColorNoWhiteLabel(           new SkiaSharp.SKColor(245, 245, 245)  );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(     new SkiaSharp.SKColor(175, 188, 219) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(         SkiaSharp.SKColors.Orange );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(        SkiaSharp.SKColors.DeepPink );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(        SkiaSharp.SKColors.GreenYellow );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel( SkiaSharp.SKColors.Orange );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(SkiaSharp.SKColors.DeepPink );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(SkiaSharp.SKColors.GreenYellow );
        ColorPalette.SetUsesDiscreteZOptions( true );
        ColorPalette.SetSupportsPerZ(true);
        // Each id is looked up and the resulting name is appended in array order. Reordering the
        // array changes the order in which names are added, and removing an id drops that name for
        // ElderaLTE.
        int[] formatNameIds =
        {
            -2032531487, -2032531470, -2032531492, -2032531928, -2032531956, -2032531952, -2032531856, -2032531902, -2032531794, -2032531791, -2032531820, -2032531723, -2032531754, -2032532170,
            -2032532224, -2032532206, -2032532100, -2032532146, -2032532135, -2032532059, -2032532072, -2032531993, -2032532024, -2032532014,
            -2032532419, -2032532478, -2032532379, -2032532365, -2032532390, -2032532313, -2032532337, -2032532330, -2032532234, -2032532258, -2032532703, -2032532734, -2032532633, -2032532662, -2032532655, -2032532553, -2032532590, -2032532488,
            -2032532514, -2032532954, -2032532978, -2032532971, -2032532866, -2032532924, -2032532818, -2032532806, -2032532858, -2032532848, -2032532740, -2032532785, -2032532778, -2032533216,
            -2032533237, -2032533143, -2032533176, -2032533073, -2032533070, -2032533093, -2032532997, -2032533025, -2032533465, -2032533489, -2032533481, -2032533377, -2032533412, -2032533337, -2032533367, -2032533269, -2032533261, -2032533296, -2032517327, -2032517360,
            -2032517251, -2032517286, -2032517195, -2032517228, -2032517125,
            -2032517157, -2032517569, -2032517622, -2032517523, -2032517519, -2032517541, -2032517467,
            -2032517489
        };
        // The names are added after whatever additionalFormatNames holds after the reset. This
        // loop neither removes entries nor checks for names already present.
        foreach (int formatNameId in formatNameIds)
            ColorPalette.additionalFormatNames.Add(LookupString(formatNameId));
        // From here on ElderaLTE matches Eldera's toolbar, main, extended and side A to C colours.
        // Side D uses the lookup shared with Jaltarix and the later brand steps instead.
        ColorPalette.SetColorAccordingToZToolbar(LookupString(-2032530752));
        ColorPalette.SetColorMainSupp(DrawingHelpers.ParseColor(LookupString(-2032531694)));
        ColorPalette.SetColorMainSuppExt(DrawingHelpers.ParseColor(LookupString(-2032531694)));
        ColorPalette.SetColorSideA(DrawingHelpers.ParseColor(LookupString(-2032531616)));
        ColorPalette.SetColorSideB(DrawingHelpers.ParseColor(LookupString(-2032531594)));
        ColorPalette.SetColorSideC(DrawingHelpers.ParseColor(LookupString(-2032531644)));
        ColorPalette.SetColorSideD(DrawingHelpers.ParseColor(LookupString(-2032517478)));
        ColorPalette.SetColorFingersOClockRandomizedMarginAngle(20);
        ColorPalette.SetDamageColorRandomized(true);
        ColorPalette.colorMainForSupportsRandomized = true;
    }
    /// <summary>
    /// Sybelix sets pad colours 1 to 3 to the same values as support colours 2 to 4.
    /// </summary>
    private static void SybelixWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel(WhiteLabel.Sybelix);
        // Sybelix sets the video path before the 3D support path. These are independent writes, so
        // the order changes nothing here.
        ColorPalette.SetTVPath(LookupString(-2032517400));
        ColorPalette.SetVideoPath(LookupString(-2032517386));
        ColorPalette.SetSupp3DPath(LookupString(-2032517424));
        ColorPalette.SetBkgVideoPath(LookupString(-2032517847));
        ColorPalette.SetModResponsablePath(LookupString(-2032517826));
        ColorPalette.SetModNormPath(LookupString(-2032517881));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032517868));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032517763));
        // Padding 0.12 is used by no other step.
        ColorPalette.layerPaddingHeight = 0.12f;
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(new SkiaSharp.SKColor(240, 139, 139));
        // Finger 1 (8, 40, 126) is also support 2 and pad 1, so these three slots draw in the same
        // blue.
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(new SkiaSharp.SKColor(8, 40, 126));
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(new SkiaSharp.SKColor(86, 118, 202));
        ColorPalette.SetpicColorNoWhiteLabel(new SkiaSharp.SKColor(240, 240, 240));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(new SkiaSharp.SKColor(175, 175, 175));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(new SkiaSharp.SKColor(8, 40, 126));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(new SkiaSharp.SKColor(100, 100, 100));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(SkiaSharp.SKColors.Red);
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(new SkiaSharp.SKColor(8, 40, 126));
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(new SkiaSharp.SKColor(100, 100, 100));
        // Sybelix sets merged resin but no main support or extended merged resin colour, so those
        // two keep their reset values.
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(SkiaSharp.SKColors.Red);
    }
    /// <summary>
    /// Renvatix3D starts from all formats and all connectors and removes what it does not offer,
    /// rather than adding.
    /// </summary>
    private static void Renvatix3DWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Renvatix3D );
        ColorPalette.SetTVPath(LookupString(-2032527614));
        ColorPalette.SetSupp3DPath(LookupString(-2032527508));
        // A branding path is set for Renvatix3D and for several later labels. Labels that don't set
        // it keep the value they inherit.
        ColorPalette.SetBrandingPath(LookupString(-2032527515));
        ColorPalette.SetResponseChallengeKey(LookupString(-2032516006));
        ColorPalette.SetVideoPath(LookupString(-2032527503));
        ColorPalette.SetBkgVideoPath(LookupString(-2032515928));
        ColorPalette.SetModResponsablePath(LookupString(-2032527526));
        ColorPalette.SetModNormPath(LookupString(-2032515918));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032527455));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032527488));
        // Assigning a fresh list built from Enum.GetValues discards the list the reset left.
        // Renvatix3D therefore ends up with every SliceFormat value, in the order GetValues
        // returns, minus the four removed below.
        ColorPalette.availableSliceFormats = System.Linq.Enumerable.ToList<pelleria.SliceFormat>(System.Linq.Enumerable.Cast<pelleria.SliceFormat>(Enum.GetValues(typeof(pelleria.SliceFormat))));
        // List.Remove deletes only the first matching entry. It returns false without throwing
        // when the value is absent, so these removals never fail.
        ColorPalette.availableSliceFormats.Remove(pelleria.SliceFormat.Bmp1);
        ColorPalette.availableSliceFormats.Remove(pelleria.SliceFormat.Bmp1_Reversed);
        ColorPalette.availableSliceFormats.Remove(pelleria.SliceFormat.Welbetia_3MF);
        // TorreTro_RAV and Welbetia_3MF are removed here, yet TorreTroWhitLeableStep and
        // ValbeNoCamMCWhitLeableStep add them for their own labels. Each format stays tied to its
        // brand.
        ColorPalette.availableSliceFormats.Remove(pelleria.SliceFormat.TorreTro_RAV);
        // The skip list starts as every connector type, and the two removals below leave only
        // EvreVia and ValbeNoDeskMC5_Connector usable. A connector type added to the enum later
        // is skipped for this label by default.
        ColorPalette.deviceConnectorTypesToSkip = System.Linq.Enumerable.ToList<pelleria.FDeviceConnectorType>(System.Linq.Enumerable.Cast < pelleria.FDeviceConnectorType >(Enum.GetValues(typeof(pelleria.FDeviceConnectorType))));
        // Like the format list, the skip list is replaced wholesale rather than edited, so
        // Renvatix3D ignores the skip list the reset left.
        ColorPalette.deviceConnectorTypesToSkip.Remove(pelleria.FDeviceConnectorType.EvreVia);
        ColorPalette.deviceConnectorTypesToSkip.Remove(pelleria.FDeviceConnectorType.ValbeNoDeskMC5_Connector);
        // The ids come in key/value pairs: each even position is a key and the next odd position
        // is its value. The array has to keep an even length. The loop reads configEntryIds[i + 1]
        // for every even i, so an odd length would read past the end and throw
        // IndexOutOfRangeException.
        int[] configEntryIds =
        {
            -2032526287, -2032526325,
            -2032527860, -2032527866,
            -2032527761, -2032527748,
            -2032527807, -2032527785,
            -2032527691, -2032527729,
            -2032527727, -2032527637,
            -2032527675, -2032527656,
            -2032528067, -2032528080,
            -2032528019, -2032528032,
            -2032528036, -2032528041,
            -2032527988, -2032527993,
            -2032527876, -2032527881,
            -2032528338, -2032528352,
            -2032528378, -2032528360,
            -2032528285, -2032528266,
            -2032528299, -2032528216,
            -2032528205, -2032528250,
            -2032528159, -2032528140,
            -2032528172, -2032528599,
            -2032512281, -2032507596,
            -2032528626, -2032528640,
            -2032528536, -2032528516,
            -2032528576, -2032528550,
            -2032528450, -2032528464,
            -2032528489, -2032528406,
            -2032528437, -2032528418,
            -2032528835, -2032528848,
            -2032528878, -2032528795,
            -2032528830, -2032528812,
            -2032528709, -2032528755,
            -2032528659, -2032528669,
            -2032528703, -2032528677,
            -2032529120, -2032529093,
            -2032529124, -2032529129,
            -2032529032, -2032529037,
            -2032529057, -2032529070
        };
        // With 72 ids the loop runs for i = 0, 2, and so on up to 70, adding 36 TemplateEntry
        // objects after whatever configContext already holds. i = 0 pairs ids 0 and 1, and i = 70
        // pairs ids 70 and 71.
        for (int i = 0; i < configEntryIds.Length; i += 2)
            ColorPalette.configContext.Add(new TemplateEntry(LookupString(configEntryIds[i]), LookupString(configEntryIds[i + 1])));
    }
    /// <summary>
    /// Turns on wiping in layer time before anything else, then applies the resource block, padding
    /// 0.11 and the colours. It is the only step that writes heightCompensationInfoIsRequired as
    /// false.
    /// </summary>
    private static void ZallaniaWhitLeableStep()
    {
        // Wiping time is included in layer time for this label and for ValbeNoCamMC, ObleTo,
        // Melvivio and RenbeVik.
        ColorPalette.SetIncludeWipingInLayerTime(true);
        ColorPalette.SetWhiteLabel( WhiteLabel.Tethonware );
        ColorPalette.SetSupp3DPath(LookupString(-2032528972));
        ColorPalette.SetTVPath(LookupString(-2032529011));
        ColorPalette.SetVideoPath(LookupString(-2032528994));
        ColorPalette.SetBkgVideoPath(LookupString(-2032528926));
        ColorPalette.SetModResponsablePath(LookupString(-2032528905));
        ColorPalette.SetModNormPath(LookupString(-2032528939));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032529372));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032529407));
        // The explicit false overrides the reset value. PelvaVio, ValbeNoCamMC, ObleTo, Melvivio,
        // TorreTro, VelvivikCam and RenbeVik write true, and the remaining steps leave the reset
        // value alone.
        ColorPalette.heightCompensationInfoIsRequired = false;
        ColorPalette.layerPaddingHeight = 0.11f;
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(212, 212, 212) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(  new SkiaSharp.SKColor(247, 133, 37) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4( new SkiaSharp.SKColor(137, 71, 158) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2( new SkiaSharp.SKColor(247, 133, 37) );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3( new SkiaSharp.SKColor(137, 71, 158) );
        // Merged resin is the neutral grey (122, 122, 122). Main support at the end takes (247,
        // 133, 37), the support 3 and pad 2 value, not the resin colour.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(  new SkiaSharp.SKColor(122, 122, 122) );
        // The extended merged resin is (0, 254, 58). Brinolia uses DeepSkyBlue in the same slot.
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel( new SkiaSharp.SKColor(0, 254, 58) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel( new SkiaSharp.SKColor(239, 63, 48)  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2( new SkiaSharp.SKColor(247, 157, 61)    );


        ColorPalette.SetColorMainSupp(    new SkiaSharp.SKColor(247, 133, 37) );
    }
    /// <summary>
    /// Brinolia derives two paths from its TV path, so its setter order matters.
    /// </summary>
    private static void BrinoliaWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Brinolia );
        ColorPalette.SetSupp3DPath(LookupString(-2032529240));
        ColorPalette.SetTVPath(LookupString(-2032529247));
        ColorPalette.SetVideoPath(LookupString(-2032529269));
        ColorPalette.SetBkgVideoPath(LookupString(-2032529178));
        // GetTVPath reads back the value SetTVPath stored three lines up, so this line has to stay
        // below it. Moved above, it would build on the TV path that was current before. With a TV
        // path P, the responsible path becomes P followed by the looked-up suffix.
        ColorPalette.SetModResponsablePath(ColorPalette.GetTVPath() + LookupString(-2032529158));
        ColorPalette.SetModNormPath(LookupString(-2032529210));
        // The profile appendix is built from the TV path in the same way, so changing Brinolia's
        // TV path lookup also changes its appendix and responsible path.
        ColorPalette.SetWhiteLabelProfileAppendix(ColorPalette.GetTVPath() + LookupString(-2032529196));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032529601));
        ColorPalette.layerPaddingHeight = 0.11f;
        // votPIP is 24 for Brinolia.
        ColorPalette.votPIP = 24;
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(212, 212, 212) );
        // Support 3 and pad 2 are Gold, and support 4 and pad 3 are ForestGreen, in the same slot
        // pattern Tethonware uses with its own colours.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3( SkiaSharp.SKColors.Gold );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(SkiaSharp.SKColors.ForestGreen );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(SkiaSharp.SKColors.Gold );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(SkiaSharp.SKColors.ForestGreen );
        // Merged resin (122, 122, 122) and the finger pair match Tethonware. Brinolia sets no main
        // support colour.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( new SkiaSharp.SKColor(122, 122, 122) );
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(SkiaSharp.SKColors.DeepSkyBlue );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(new SkiaSharp.SKColor(239, 63, 48)  );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(new SkiaSharp.SKColor(247, 157, 61) );

        ColorPalette.SetResponseChallengeKey(LookupString(-2032529595));
    }


    /// <summary>
    /// Qualavik3D adds seven formats and four config pairs. Lorviro adds the same set except GOO.
    /// </summary>
    private static void Qualavik3DWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Qualavik3D );
        ColorPalette.SetSupp3DPath(LookupString(-2032529579));
        ColorPalette.SetTVPath(LookupString(-2032529490));
        ColorPalette.SetVideoPath(LookupString(-2032529473));
        ColorPalette.SetBkgVideoPath(LookupString(-2032529518));
        ColorPalette.SetModResponsablePath(LookupString(-2032529440));
        ColorPalette.SetModNormPath(LookupString(-2032529461));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032529448));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032529867));
        ColorPalette.layerPaddingHeight = 0.11f;
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(212, 212, 212) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(     new SkiaSharp.SKColor(247, 133, 37)  );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(    new SkiaSharp.SKColor(137, 71, 158)  );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(    new SkiaSharp.SKColor(247, 133, 37)  );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(    new SkiaSharp.SKColor(137, 71, 158) );
        // Merged resin is parsed from the same lookup the main support line uses at the end of
        // this step, so the two always match.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(     DrawingHelpers.ParseColor(LookupString(-2032529853))   );
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(    SkiaSharp.SKColors.Yellow );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(    new SkiaSharp.SKColor(51, 89, 89)    );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(    new SkiaSharp.SKColor(135, 157, 157) );
        // The seven formats are appended one by one to the list the reset left. Nothing here
        // checks whether a format is already present.
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.PHZ_SonicMini);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.CTB);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.Cbddlp);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.Cbddlp_V2);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.CTBSdk);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.PRZ);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.GOO);
        // The first three pairs match entries in the Renvatix3D batch, and Lorviro adds the same
        // four pairs in the same order.
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032526287), LookupString(-2032526325)));
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032527860), LookupString(-2032527866)));
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032528172), LookupString(-2032528599)));
        // The value half of this pair uses a different lookup from the matching key in the
        // Renvatix3D batch.
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032528709), LookupString(-2032529839)));
        ColorPalette.SetColorMainSupp(DrawingHelpers.ParseColor(LookupString(-2032529853)));
    }
    /// <summary>
    /// DordaNor keeps the main support colour equal to the merged resin colour, (109, 209, 237).
    /// </summary>
    private static void DordaNorWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.DordaNor );
        ColorPalette.SetSupp3DPath(LookupString(-2032529734));
        ColorPalette.SetTVPath(LookupString(-2032529741));
        ColorPalette.SetVideoPath(LookupString(-2032529769));
        ColorPalette.SetBkgVideoPath(LookupString(-2032529720));
        ColorPalette.SetModResponsablePath(LookupString(-2032529700));
        ColorPalette.SetModNormPath(LookupString(-2032530143));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032530121));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032530157));
        // Padding 0.06 is shared with Jaltarix and Intrepid.
        ColorPalette.layerPaddingHeight = 0.06f;
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(204, 224, 230) );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(  new SkiaSharp.SKColor(109, 209, 237) );
        // The finger colours are two greys, (125, 125, 125) and (201, 201, 201).
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel( new SkiaSharp.SKColor(125, 125, 125) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(   new SkiaSharp.SKColor(201, 201, 201) );
        ColorPalette.SetColorMainSupp(                  new SkiaSharp.SKColor(109, 209, 237) );
    }
    /// <summary>
    /// Lorviro sets the challenge flag on and turns on discrete Z options before setting the
    /// label.
    /// </summary>
    private static void LorviroWhitLeableStep()
    {
        ColorPalette.SetResponeChallenge(true);
        ColorPalette.SetUsesDiscreteZOptions(true);
        ColorPalette.SetWhiteLabel( WhiteLabel.Lorviro );
        ColorPalette.SetSupp3DPath(LookupString(-2032518619));
        ColorPalette.SetTVPath(LookupString(-2032518594));
        ColorPalette.SetVideoPath(LookupString(-2032518645)  );
        ColorPalette.SetBkgVideoPath(LookupString(-2032518549)     );
        ColorPalette.SetModResponsablePath(LookupString(-2032518535));
        ColorPalette.SetModNormPath(LookupString(-2032518565)       );
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032517674));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032518488));
        // redLorviro (227, 0, 15) is one value reused for support 2, pad 1, merged resin and main
        // support, so changing it recolours all four slots.
        SkiaSharp.SKColor redLorviro = new SkiaSharp.SKColor(227, 0, 15);
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2( redLorviro );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel( redLorviro );
        ColorPalette.layerPaddingHeight = 0.2f;
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(240, 240, 240) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( SkiaSharp.SKColors.LightGray );
        ColorPalette.SetpicColorSupportNoWhiteLabel( SkiaSharp.SKColors.White );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( redLorviro );
        ColorPalette.SetColorMainSupp( redLorviro );
        // The finger pair (96, 91, 92) and (213, 212, 198) is the same as in Jaltarix and
        // Cyronor3D.
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(    new SkiaSharp.SKColor(96, 91, 92) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(    new SkiaSharp.SKColor(213, 212, 198) );
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.PHZ_SonicMini);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.CTB);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.Cbddlp);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.Cbddlp_V2);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.CTBSdk);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.PRZ);
        // These four pairs, including the last one with its own value lookup, are identical to
        // Qualavik3D's. Any edit meant for both labels needs making in both steps.
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032526287), LookupString(-2032526325)));
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032527860), LookupString(-2032527866)));
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032528172), LookupString(-2032528599)));
        ColorPalette.configContext.Add(new TemplateEntry(LookupString(-2032528709), LookupString(-2032529839)));
        // Like ObleTo, this adds to the existing skip list, so Chitubox_SDCP joins whatever was
        // already excluded.
        ColorPalette.deviceConnectorTypesToSkip.Add(pelleria.FDeviceConnectorType.Chitubox_SDCP);
    }
    /// <summary>
    /// PelvaVio turns on height compensation info and padding 0.11, the same as the later brand
    /// steps.
    /// </summary>
    private static void PelvaVioWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.PelvaVio );
        ColorPalette.SetResponeChallenge( false );
        // The 3D support path reuses Rensalix's lookup, so PelvaVio and Rensalix share that path.
        ColorPalette.SetSupp3DPath( LookupString(-2032525512) );
        ColorPalette.SetTVPath( LookupString(-2032518412) );
        ColorPalette.SetVideoPath( LookupString(-2032518444) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032518860) );
        ColorPalette.SetModResponsablePath( LookupString(-2032518904) );
        ColorPalette.SetModNormPath( LookupString(-2032518806) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032518792) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032518831) );
        // heightCompensationInfoIsRequired becomes true here and in ValbeNoCamMC, ObleTo,
        // Melvivio, TorreTro, VelvivikCam and RenbeVik. Ralsarex leaves it unchanged.
        ColorPalette.heightCompensationInfoIsRequired = true;
        ColorPalette.layerPaddingHeight = 0.11f;
        ColorPalette.SetpicColorNoWhiteLabel(                      new SkiaSharp.SKColor(245, 245, 245) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel( new SkiaSharp.SKColor(210, 210, 210) );
        ColorPalette.SetpicColorSupportNoWhiteLabel(    SkiaSharp.SKColors.White   );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(   new SkiaSharp.SKColor(213, 102, 42) );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(   new SkiaSharp.SKColor(102, 42, 213)  );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(   new SkiaSharp.SKColor(42, 213, 188) );
        // Pad 1 to 3 are read back from support 2 to 4 right after those are written, so they copy
        // the values just set: pad 1 gets (213, 102, 42), pad 2 gets (102, 42, 213) and pad 3 gets
        // (42, 213, 188). If these lines were moved above the support setters, they would copy the
        // reset values instead.
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(  ColorPalette.GetpicColorTransparentSupportNoWhiteLabel2() );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(  ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3() );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(  ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4() );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(     new SkiaSharp.SKColor(17, 128, 188)  );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(     new SkiaSharp.SKColor(17, 128, 188)   );
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(     new SkiaSharp.SKColor(213, 42, 153)    );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(     new SkiaSharp.SKColor(42, 153, 213) );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(    new SkiaSharp.SKColor(92, 203, 255)  );
        // The four option colours reuse values from above. Mono matches merged resin (17, 128,
        // 188), supports match support 2, and the pad and fingers options read support 3 and
        // support 4 back through the getters.
        ColorPalette.SetColorMonoOption( new SkiaSharp.SKColor(17, 128, 188) );
        ColorPalette.SetColorSupportsOption(                    new SkiaSharp.SKColor(213, 102, 42) );
        ColorPalette.SetColorPadOption( ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3() );
        ColorPalette.SetColorFingersOption(   ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4()   );
        // The transparent frame colour is set to Gray here and in ValbeNoCamMC, ObleTo, Melvivio,
        // TorreTro, VelvivikCam and Ralsarex. No step before PelvaVio sets it.
        ColorPalette.SetpicColorTransparentFrameColor(   SkiaSharp.SKColors.Gray   );
    }
    /// <summary>
    /// ValbeNoCamMC resets the connector skip list before setting anything else.
    /// </summary>
    private static void ValbeNoCamMCWhitLeableStep()
    {
        // Clear discards whatever skip list this step inherited, so for this label exactly one
        // connector type, ValbeNoDeskMC5_Connector, is skipped.
        ColorPalette.deviceConnectorTypesToSkip.Clear();
        ColorPalette.deviceConnectorTypesToSkip.Add(pelleria.FDeviceConnectorType.ValbeNoDeskMC5_Connector);

        ColorPalette.SetWhiteLabel( WhiteLabel.ValbeNoCamMC );
        ColorPalette.SetResponeChallenge( false );
        ColorPalette.SetSupp3DPath( LookupString(-2032518670)  );
        ColorPalette.SetTVPath( LookupString(-2032518709)      );
        ColorPalette.SetVideoPath( LookupString(-2032518702)   );
        ColorPalette.SetBkgVideoPath( LookupString(-2032519117)   );
        ColorPalette.SetBrandingPath( LookupString(-2032519168) );
        ColorPalette.SetModResponsablePath( LookupString(-2032519072) );
        ColorPalette.SetModNormPath( LookupString(-2032519076)     );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032519085) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032519034) );
        ColorPalette.heightCompensationInfoIsRequired = true;
        ColorPalette.layerPaddingHeight = 0.11f;
        ColorPalette.SetIncludeWipingInLayerTime( true );
        // blueWww and greenWww are reused below for merged resin, extended resin, both fingers,
        // the mono option and main support, so changing one of them moves several slots at once.
        SkiaSharp.SKColor blueWww = new SkiaSharp.SKColor(0, 120, 203);
        SkiaSharp.SKColor greenWww = new SkiaSharp.SKColor(207, 219, 1);
        ColorPalette.SetpicColorNoWhiteLabel(                          new SkiaSharp.SKColor(245, 245, 245)           );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(     new SkiaSharp.SKColor(210, 210, 210)  );
        ColorPalette.SetpicColorSupportNoWhiteLabel(        SkiaSharp.SKColors.White                          );
        // Support 2 to 4 are parsed from string-table lookups rather than given as channels. Pad 1
        // to 3 then copy them through the getters, as in PelvaVio.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel2(       DrawingHelpers.ParseColor(LookupString(-2032518959))   );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(       DrawingHelpers.ParseColor(LookupString(-2032519385))   );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel4(       DrawingHelpers.ParseColor(LookupString(-2032519371))   );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel(        ColorPalette.GetpicColorTransparentSupportNoWhiteLabel2()   );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3()  );
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel3(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4()  );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(            blueWww        );
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(           greenWww       );
        // Finger 1 is greenWww passed through OffsetChannels with -40, while finger 2 is greenWww
        // itself.
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(           DrawingHelpers.OffsetChannels(greenWww, -40));
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(           greenWww);
        ColorPalette.SetColorMonoOption(           blueWww );
        // The supports and pad options both read support 4, and the fingers option reads support
        // 3. Both slots were set earlier in this step, so the options follow the parsed lookups.
        ColorPalette.SetColorSupportsOption(           ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4() );
        ColorPalette.SetColorPadOption(           ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4() );
        ColorPalette.SetColorFingersOption(           ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3() );
        ColorPalette.SetpicColorTransparentFrameColor(     SkiaSharp.SKColors.Gray);
        // Main support repeats merged resin, blueWww (0, 120, 203).
        ColorPalette.SetColorMainSupp(                          blueWww);
        // Welbetia_3MF is added only for this label; Renvatix3D removes it from its full list.
        ColorPalette.availableSliceFormats.Add( pelleria.SliceFormat.Welbetia_3MF );
    }

    /// <summary>
    /// ObleTo adds EvreVia to the skip list before setting its label.
    /// </summary>
    private static void ObleToWhitLeableStep()
    {
        // This appends to the inherited skip list instead of replacing it, so any types already
        // skipped stay skipped and EvreVia is added on top.
        ColorPalette.deviceConnectorTypesToSkip.Add(pelleria.FDeviceConnectorType.EvreVia);

        ColorPalette.SetWhiteLabel( WhiteLabel.ObleTo );
        ColorPalette.SetResponeChallenge( false );
        ColorPalette.SetSupp3DPath( LookupString(-2032519413) );
        ColorPalette.SetTVPath( LookupString(-2032519396)     );
        ColorPalette.SetVideoPath( LookupString(-2032519316) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032519307) );
        ColorPalette.SetBrandingPath( LookupString(-2032519352) );
        ColorPalette.SetModResponsablePath( LookupString(-2032519233) );
        ColorPalette.SetModNormPath( LookupString(-2032519268)    );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032519279) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032519219) );
        ColorPalette.heightCompensationInfoIsRequired = true;
        ColorPalette.layerPaddingHeight = 0.05f;
        ColorPalette.SetIncludeWipingInLayerTime( true );
        // Here greenWww (152, 211, 128) is the resin and mono colour, and blueWww (2, 82, 77) is
        // the finger base. The names match ValbeNoCamMC's locals, but the values differ.
        SkiaSharp.SKColor greenWww = new SkiaSharp.SKColor(152, 211, 128);
        SkiaSharp.SKColor blueWww = new SkiaSharp.SKColor(2, 82, 77);
        ColorPalette.SetpicColorNoWhiteLabel(                          new SkiaSharp.SKColor(245, 245, 245)  );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(     new SkiaSharp.SKColor(210, 210, 210)  );
        ColorPalette.SetpicColorSupportNoWhiteLabel(        SkiaSharp.SKColors.White    );
        // ObleTo writes no support colour 2, 3 or 4. The three option calls below therefore take
        // those slots as the getters return them at that point.
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(       greenWww  );
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(       SkiaSharp.SKColors.Yellow );
        // Finger 1 is blueWww itself, and finger 2 on the next line is blueWww offset by 60.
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(        blueWww);
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(       DrawingHelpers.OffsetChannels(blueWww, 60)   );
        ColorPalette.SetColorMonoOption(       greenWww   );
        ColorPalette.SetColorSupportsOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4()  );
        ColorPalette.SetColorPadOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4()  );
        ColorPalette.SetColorFingersOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3()  );
        ColorPalette.SetpicColorTransparentFrameColor(     SkiaSharp.SKColors.Gray);
        // The offset pool is shown for ObleTo and TorreTro.
        ColorPalette.SetShowOffsetPool(          true);
        // Main support is greenWww passed through OffsetChannels with 0, whereas merged resin took
        // greenWww directly.
        ColorPalette.SetColorMainSupp(                          DrawingHelpers.OffsetChannels(greenWww, 0));
        // A single progress pair is added, built from lookups no other step uses.
        ColorPalette.ppSliceProgress.Add(new System.Collections.Generic.KeyValuePair<string, string>(LookupString(-2032519655), LookupString(-2032519573)));
        // ObleTo is the only label that hides the parameters editor.
        ColorPalette.SetShowParamsEditor(false);
    }

    /// <summary>
    /// Melvivio turns on random support colours. The main colour is redWww offset by 0, side A is
    /// offset by -30, and sides B to D come from shared lookups.
    /// </summary>
    private static void MelvivioWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Melvivio );
        ColorPalette.SetResponeChallenge( false );
        ColorPalette.SetSupp3DPath( LookupString(-2032519559) );
        ColorPalette.SetTVPath( LookupString(-2032519565)     );
        ColorPalette.SetVideoPath( LookupString(-2032519596) );
        ColorPalette.SetBkgVideoPath( LookupString(-2032519539) );
        ColorPalette.SetBrandingPath( LookupString(-2032519551) );
        ColorPalette.SetModResponsablePath( LookupString(-2032519455) );
        ColorPalette.SetModNormPath( LookupString(-2032519457)    );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032519891) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032519934) );
        ColorPalette.heightCompensationInfoIsRequired = true;
        ColorPalette.layerPaddingHeight = 0.11f;
        ColorPalette.SetIncludeWipingInLayerTime( true );
        // Discrete Z options are on for Melvivio, as for Axtra3d, Eldera, ElderaLTE and Lorviro.
        ColorPalette.SetUsesDiscreteZOptions( true );
        // redWww (231, 68, 44) feeds merged resin, main support, extended main support and side A.
        // grayWww (100, 100, 100) feeds finger 1, finger 2 through a +60 offset, and the mono
        // option.
        SkiaSharp.SKColor redWww = new SkiaSharp.SKColor(231, 68, 44);
        SkiaSharp.SKColor grayWww = new SkiaSharp.SKColor(100, 100, 100);
        // The base colour is written as a new (100, 100, 100) rather than through grayWww, so
        // changing grayWww does not change it.
        ColorPalette.SetpicColorNoWhiteLabel(                          new SkiaSharp.SKColor(100, 100, 100)  );
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(     new SkiaSharp.SKColor(210, 210, 210)  );
        ColorPalette.SetpicColorSupportNoWhiteLabel(        new SkiaSharp.SKColor(50, 50, 50)    );
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(       redWww    );
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(       SkiaSharp.SKColors.Yellow);
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(        grayWww   );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(       DrawingHelpers.OffsetChannels(grayWww, 60)     );
        ColorPalette.SetColorMonoOption(       grayWww  );
        // Melvivio does not set support colours 3 or 4 itself, so these options take the values
        // the getters return at this point.
        ColorPalette.SetColorSupportsOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4() );
        ColorPalette.SetColorPadOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4() );
        ColorPalette.SetColorFingersOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3() );
        ColorPalette.SetpicColorTransparentFrameColor(      SkiaSharp.SKColors.Gray );
        ColorPalette.SetColorMainSupp(                          DrawingHelpers.OffsetChannels(redWww, 0) );
        ColorPalette.SetSuportsColorRandomized(            true);
        ColorPalette.SetColorMainSuppExt(redWww);
        ColorPalette.SetColorSideA(DrawingHelpers.OffsetChannels(redWww, -30));
        ColorPalette.SetColorSideB(DrawingHelpers.ParseColor(LookupString(-2032531594)));
        ColorPalette.SetColorSideC(DrawingHelpers.ParseColor(LookupString(-2032531644)));
        ColorPalette.SetColorSideD(DrawingHelpers.ParseColor(LookupString(-2032517478)));
        ColorPalette.SetDamageColorRandomized(              true);
        ColorPalette.colorMainForSupportsRandomized = true;
    }

    /// <summary>
    /// TorreTro reuses the Bratelor 3D support path lookup and is the only label that sets a second
    /// base colour.
    /// </summary>
    private static void TorreTroWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel(WhiteLabel.TorreTro);
        ColorPalette.SetResponeChallenge(false);
        ColorPalette.SetSupp3DPath(LookupString(-2032506937));
        ColorPalette.SetTVPath(LookupString(-2032519766));
        ColorPalette.SetVideoPath(string.Empty);
        ColorPalette.SetBkgVideoPath(LookupString(-2032519755));
        ColorPalette.SetBrandingPath(LookupString(-2032519800));
        ColorPalette.SetModResponsablePath(LookupString(-2032519704));
        ColorPalette.SetModNormPath(LookupString(-2032519736));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032519715));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032520140));
        ColorPalette.heightCompensationInfoIsRequired = true;
        ColorPalette.layerPaddingHeight = 0.11f;
        // orangeColor holds (40, 250, 195) and is used for support 3, pad 2 and main support.
        // blackColor (75, 75, 75) drives both finger colours. blackColor3 is parsed from a lookup
        // and serves merged resin and the mono option.
        SkiaSharp.SKColor orangeColor = new SkiaSharp.SKColor(40, 250, 195);
        SkiaSharp.SKColor blackColor = new SkiaSharp.SKColor(75, 75, 75);
        SkiaSharp.SKColor blackColor3 = DrawingHelpers.ParseColor(LookupString(-2032520110));
        ColorPalette.SetpicColorNoWhiteLabel(       DrawingHelpers.ParseColor(LookupString(-2032520032))    );
        // The second base colour and side B below parse the same lookup, so the two always hold
        // the same colour.
        ColorPalette.SetpicColorNoWhiteLabel2(      DrawingHelpers.ParseColor(LookupString(-2032520010)));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(new SkiaSharp.SKColor(210, 210, 210));
        ColorPalette.SetpicColorSupportNoWhiteLabel(        new SkiaSharp.SKColor(50, 50, 50));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel3(       orangeColor);
        ColorPalette.SetpicColorTransparentPadNoWhiteLabel2(       orangeColor);
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(        blackColor3);
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(       SkiaSharp.SKColors.Yellow);
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(        blackColor);
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(       DrawingHelpers.OffsetChannels(blackColor, 60));
        ColorPalette.SetColorMonoOption(             blackColor3);
        // TorreTro sets support 3 but not support 4. The supports and pad options take support 4
        // as the getter returns it, while the fingers option reads support 3 and so equals
        // orangeColor.
        ColorPalette.SetColorSupportsOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4());
        ColorPalette.SetColorPadOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4());
        ColorPalette.SetColorFingersOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3());
        ColorPalette.SetpicColorTransparentFrameColor(                 SkiaSharp.SKColors.Gray);
        ColorPalette.SetColorMainSupp(                          orangeColor);
        ColorPalette.SetSuportsColorRandomized(            true);
        // Extended main support and sides A and B come from TorreTro's own lookups, while sides C
        // and D use the lookups shared with Jaltarix and the other brand steps.
        ColorPalette.SetColorMainSuppExt(DrawingHelpers.ParseColor(LookupString(-2032520060)));
        ColorPalette.SetColorSideA(DrawingHelpers.ParseColor(LookupString(-2032520038)));
        ColorPalette.SetColorSideB(DrawingHelpers.ParseColor(LookupString(-2032520010)));
        ColorPalette.SetColorSideC(DrawingHelpers.ParseColor(LookupString(-2032531644)));
        ColorPalette.SetColorSideD(DrawingHelpers.ParseColor(LookupString(-2032517478)));
        ColorPalette.SetDamageColorRandomized(              true);
        ColorPalette.colorMainForSupportsRandomized = true;
        ColorPalette.SetShowOffsetPool(true);
        // TorreTro_RAV is added only for TorreTro; Renvatix3D removes it from its full list.
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.TorreTro_RAV);
        ColorPalette.SetSettingsTooltipTitle(LookupString(-2032519960));
        ColorPalette.SetSettingsTooltipText(LookupString(-2032519944));
    }
    /// <summary>
    /// This step is called for the VelvivikCam label.
    /// </summary>
    private static void VelvivikMagicCamWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.VelvivikCam );
        ColorPalette.SetResponeChallenge(false);
        ColorPalette.SetSupp3DPath(LookupString(-2032519991));
        ColorPalette.SetTVPath(LookupString(-2032519998));
        ColorPalette.SetVideoPath(LookupString(-2032520403));
        ColorPalette.SetBkgVideoPath(LookupString(-2032520435));
        ColorPalette.SetBrandingPath(LookupString(-2032520447));
        ColorPalette.SetModResponsablePath(LookupString(-2032520347));
        ColorPalette.SetModNormPath(LookupString(-2032520379));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032520358));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032520271));
        ColorPalette.heightCompensationInfoIsRequired = true;
        ColorPalette.layerPaddingHeight = 0.11f;
        // redPpp is parsed once from a lookup and reused for merged resin, main support, extended
        // main support and, offset by -30, side A.
        SkiaSharp.SKColor redPpp = DrawingHelpers.ParseColor(LookupString(-2032520232));
        // blackColor (40, 48, 78) is finger 1 and the mono option, and finger 2 offsets it by 60.
        SkiaSharp.SKColor blackColor = new SkiaSharp.SKColor(40, 48, 78);
        // The base colour (100, 100, 100), transparent support (210, 210, 210) and plain support
        // (50, 50, 50) match Melvivio's values.
        ColorPalette.SetpicColorNoWhiteLabel(                          new SkiaSharp.SKColor(100, 100, 100));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(            new SkiaSharp.SKColor(210, 210, 210));
        ColorPalette.SetpicColorSupportNoWhiteLabel(        new SkiaSharp.SKColor(50, 50, 50));
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(       redPpp);
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(       SkiaSharp.SKColors.Yellow);
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(        blackColor);
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(       DrawingHelpers.OffsetChannels(blackColor, 60));
        ColorPalette.SetColorMonoOption(       blackColor);
        // VelvivikCam sets neither support colour 3 nor 4, so these options follow whatever those
        // getters hold at this point.
        ColorPalette.SetColorSupportsOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4());
        ColorPalette.SetColorPadOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4());
        ColorPalette.SetColorFingersOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3());
        ColorPalette.SetpicColorTransparentFrameColor(                 SkiaSharp.SKColors.Gray);
        ColorPalette.SetColorMainSupp(                          redPpp);
        ColorPalette.SetSuportsColorRandomized(            true);
        ColorPalette.SetColorMainSuppExt(redPpp);
        ColorPalette.SetColorSideA(DrawingHelpers.OffsetChannels(redPpp, -30));
        ColorPalette.SetColorSideB(DrawingHelpers.ParseColor(LookupString(-2032531594)));
        ColorPalette.SetColorSideC(DrawingHelpers.ParseColor(LookupString(-2032531644)));
        ColorPalette.SetColorSideD(DrawingHelpers.ParseColor(LookupString(-2032517478)));
        ColorPalette.SetDamageColorRandomized(              true);
        ColorPalette.colorMainForSupportsRandomized = true;
    }
    /// <summary>
    /// RenbeVik appends four formats before setting its label; the format list does not depend on
    /// the label.
    /// </summary>
    private static void RenbeVikWhitLeableStep()
    {
        // These four formats also appear in the Qualavik3D set.
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.GOO);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.CTBSdk);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.PRZ);
        ColorPalette.availableSliceFormats.Add(pelleria.SliceFormat.PHZ_SonicMini);

        ColorPalette.SetWhiteLabel( WhiteLabel.RenbeVik );
        ColorPalette.SetResponeChallenge(false);
        ColorPalette.SetSupp3DPath(LookupString(-2032520658));
        ColorPalette.SetTVPath(LookupString(-2032520665));
        ColorPalette.SetVideoPath(LookupString(-2032520654));
        ColorPalette.SetBkgVideoPath(LookupString(-2032520593));
        ColorPalette.SetBrandingPath(LookupString(-2032520605));
        ColorPalette.SetModResponsablePath(LookupString(-2032520635));
        ColorPalette.SetModNormPath(LookupString(-2032520539));
        ColorPalette.SetWhiteLabelProfileAppendix(LookupString(-2032520518));
        ColorPalette.SetWhiteLabelIconURLFile(LookupString(-2032520559));
        ColorPalette.heightCompensationInfoIsRequired = true;
        ColorPalette.layerPaddingHeight = 0.11f;
        // redWww (195, 32, 0) and grayWww (56, 56, 56) fill the same roles as Melvivio's locals of
        // the same names: resin, main and side A for red, and fingers and mono for gray.
        SkiaSharp.SKColor redWww = new SkiaSharp.SKColor(195, 32, 0);
        SkiaSharp.SKColor grayWww = new SkiaSharp.SKColor(56, 56, 56);
        // The base colour (82, 82, 82) is its own value and does not come from grayWww.
        ColorPalette.SetpicColorNoWhiteLabel(                          new SkiaSharp.SKColor(82, 82, 82));
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(     new SkiaSharp.SKColor(210, 210, 210));
        ColorPalette.SetpicColorSupportNoWhiteLabel(        new SkiaSharp.SKColor(50, 50, 50));
        ColorPalette.SetpicColorMergedResinNoWhiteLabel(       redWww);
        ColorPalette.SetpicColorMergedResinExtNoWhiteLabel(       SkiaSharp.SKColors.Yellow);
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel(        grayWww);
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(       DrawingHelpers.OffsetChannels(grayWww, 60));
        ColorPalette.SetColorMonoOption(       grayWww);
        // RenbeVik sets neither support colour 3 nor 4, so these options follow whatever those
        // getters return when this step runs.
        ColorPalette.SetColorSupportsOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4());
        ColorPalette.SetColorPadOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel4());
        ColorPalette.SetColorFingersOption(       ColorPalette.GetpicColorTransparentSupportNoWhiteLabel3());
        ColorPalette.SetpicColorTransparentFrameColor(                 SkiaSharp.SKColors.Gray);
        ColorPalette.SetColorMainSupp(                          redWww);
        ColorPalette.SetSuportsColorRandomized(            true);
        ColorPalette.SetColorMainSuppExt(redWww);
        ColorPalette.SetColorSideA(DrawingHelpers.OffsetChannels(redWww, -30));
        ColorPalette.SetColorSideB(DrawingHelpers.ParseColor(LookupString(-2032531594)));
        ColorPalette.SetColorSideC(DrawingHelpers.ParseColor(LookupString(-2032531644)));
        ColorPalette.SetColorSideD(DrawingHelpers.ParseColor(LookupString(-2032517478)));
        ColorPalette.SetDamageColorRandomized(              true);
        ColorPalette.colorMainForSupportsRandomized = true;
        // Wiping in layer time is turned on last here, while Tethonware, ValbeNoCamMC, ObleTo and
        // Melvivio switch it on earlier in their steps. It is a single flag write, so its position
        // has no effect on the other lines.
        ColorPalette.SetIncludeWipingInLayerTime(true);
    }
    /// <summary>
    /// Ralsarex turns random support colours off but keeps a random margin angle of 3.
    /// </summary>
    private static void RalsarexWhitLeableStep()
    {
        ColorPalette.SetWhiteLabel( WhiteLabel.Ralsarex );
        ColorPalette.SetTVPath( LookupString(-2032520953) );
        ColorPalette.SetSupp3DPath( LookupString(-2032520941) );
        ColorPalette.SetVideoPath( LookupString(-2032520860));
        ColorPalette.SetBkgVideoPath( LookupString(-2032520888) );
        ColorPalette.SetModResponsablePath( LookupString(-2032520868) );
        ColorPalette.SetModNormPath( LookupString(-2032520771) );
        ColorPalette.SetWhiteLabelProfileAppendix( LookupString(-2032520781) );
        ColorPalette.SetWhiteLabelIconURLFile( LookupString(-2032520809) );
        ColorPalette.layerPaddingHeight = 0.1f;
        // Ralsarex writes neither the height compensation flag nor the wiping flag, so both keep
        // their reset values, unlike in the brand steps from PelvaVio to RenbeVik.
        ColorPalette.SetBrandingPath( LookupString(-2032521182) );
        ColorPalette.SetResponeChallenge( false );
        // cyanColor (0, 174, 239) drives merged resin, the fingers option, main support, extended
        // main support and side A. indigoColor (46, 49, 146) is both finger colours and the mono
        // option.
        SkiaSharp.SKColor cyanColor = new SkiaSharp.SKColor(0, 174, 239);
        SkiaSharp.SKColor indigoColor = new SkiaSharp.SKColor(46, 49, 146);
        ColorPalette.SetpicColorMergedResinNoWhiteLabel( cyanColor );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel2(  indigoColor );
        ColorPalette.SetpicColorTransparentFingersNoWhiteLabel( indigoColor );
        ColorPalette.SetpicColorNoWhiteLabel( new SkiaSharp.SKColor(232, 232, 232) );
        ColorPalette.SetpicColorSupportNoWhiteLabel( SkiaSharp.SKColors.LightGray );
        // The transparent support colour is parsed from a lookup that no other step uses.
        ColorPalette.SetpicColorTransparentSupportNoWhiteLabel(            DrawingHelpers.ParseColor(LookupString(-2032521209)) );
        ColorPalette.SetColorMonoOption(            indigoColor );
        // The supports and pad option colours are given directly, as Red and Orange, instead of
        // being read back from support slots as in the earlier brand steps.
        ColorPalette.SetColorSupportsOption(           SkiaSharp.SKColors.Red  );
        ColorPalette.SetColorPadOption(           SkiaSharp.SKColors.Orange  );
        ColorPalette.SetColorFingersOption( cyanColor );
        ColorPalette.SetpicColorTransparentFrameColor(SkiaSharp.SKColors.Gray );
        ColorPalette.SetColorMainSupp( cyanColor );
        ColorPalette.SetSuportsColorRandomized(false);
        ColorPalette.SetColorMainSuppExt(cyanColor);
        // Side A is cyanColor offset by +30, the opposite direction from the -30 that Jaltarix,
        // Melvivio, VelvivikCam and RenbeVik use for side A.
        ColorPalette.SetColorSideA(DrawingHelpers.OffsetChannels(cyanColor, 30) );
        ColorPalette.SetColorSideB(DrawingHelpers.ParseColor(LookupString(-2032531594)));
        ColorPalette.SetColorSideC(DrawingHelpers.ParseColor(LookupString(-2032531644)));
        ColorPalette.SetColorSideD(DrawingHelpers.ParseColor(LookupString(-2032517478)));
        // The margin angle is 3 here, against 20 for the Eldera labels.
        ColorPalette.SetColorFingersOClockRandomizedMarginAngle(3);
    }
    #endregion
}
