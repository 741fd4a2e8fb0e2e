/// <summary>
/// Keeps a print profile's fourteen per-section Rights values and its four P-permission flags in
/// line with a machine and with the profile's lock. HasRestrictedRights, CopyMachineRights and
/// ApplyMachineSections all work on the same fourteen Rights fields. A profile filled by
/// ApplyMachineSections holds only 1s and 3s, so it is never reported as restricted, while one
/// filled by CopyMachineRights depends on the machine's MRights values. The two fill methods
/// overwrite each other, so whichever runs later wins. ApplyProfileLock only changes the permission
/// flags as a group.
/// </summary>
internal static class PrintProfileRights
{

    /// <summary>
    /// Passes the profile, the given property name and true to PropertyAccess.pyn, and returns its
    /// result unchanged.
    /// </summary>
    public static bool GetProfileFlag(string propertyName, FCore.pelleria.PrintProfile profile)
    {
        return PropertyAccess.pyn<FCore.pelleria.PrintProfile>(profile, propertyName, true);
    }

    /// <summary>
    /// Checks the fields in order and returns true at the first one equal to 0, so false means all
    /// fourteen are nonzero; any nonzero value, whether 1, 3 or another number, passes.
    /// </summary>
    public static bool HasRestrictedRights(FCore.pelleria.PrintProfile profile)
    {
        if (profile.RightsGeneralProperties == 0)
        {
            return true;
        }
        if (profile.RightsLayerThickness == 0)
        {
            return true;
        }
        if (profile.RightsOtherPrintParameters == 0)
        {
            return true;
        }
        if (profile.RightsDlp == 0)
        {
            return true;
        }
        if (profile.RightsSla == 0)
        {
            return true;
        }
        if (profile.RightsZBleedCorrection == 0)
        {
            return true;
        }
        if (profile.RightsShrinkageCorrection == 0)
        {
            return true;
        }
        if (profile.RightsAntiAliasing == 0)
        {
            return true;
        }
        if (profile.RightsXYCorrection == 0)
        {
            return true;
        }
        if (profile.RightsCurveReduction == 0)
        {
            return true;
        }
        if (profile.RightsPixelDimming == 0)
        {
            return true;
        }
        if (profile.RightsAntiAliasing3D == 0)
        {
            return true;
        }
        if (profile.RightsNonLinearFilter == 0)
        {
            return true;
        }
        if (profile.RightsCustomSettings == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the four permissions together. If none are granted and the profile is unlocked, all
    /// become granted. If all are granted and it is locked, none remain granted. Every mixed
    /// combination is left untouched. A second call after either change does nothing: for example,
    /// locked with all true goes to all false, and the next call then returns early.
    /// </summary>
    public static void ApplyProfileLock(FCore.pelleria.PrintProfile profile)
    {
        if (!profile.PCanCopy && !profile.PCanDelete && !profile.PCanEdit && !profile.PCanExport)
        {
            if (profile.PLocked)
            {
                return;
            }

            profile.PCanDelete = true;
            profile.PCanCopy = true;
            profile.PCanEdit = true;
            profile.PCanExport = true;
        }
        else
        {
            // Requires all four grants and the lock together; a profile with only some permissions
            // granted is not revoked.
            if (profile.PCanCopy && profile.PCanDelete && profile.PCanEdit && profile.PCanExport && profile.PLocked)
            {
                profile.PCanDelete = false;
                profile.PCanCopy = false;
                profile.PCanEdit = false;
                profile.PCanExport = false;
            }

        }

    }

    /// <summary>
    /// Copies the machine's MRights values field by field, so a 0 on the machine makes
    /// HasRestrictedRights return true for this profile.
    /// </summary>
    public static void CopyMachineRights(FCore.pelleria.PrintProfile profile, FCore.pelleria.Machine machine)
    {
        profile.RightsGeneralProperties = machine.MRightsGeneralProperties;
        profile.RightsLayerThickness = machine.MRightsLayerThickness;
        profile.RightsOtherPrintParameters = machine.MRightsOtherPrintParameters;
        profile.RightsDlp = machine.MRightsDlp;
        profile.RightsSla = machine.MRightsSla;
        profile.RightsZBleedCorrection = machine.MRightsZBleedCorrection;
        profile.RightsShrinkageCorrection = machine.MRightsShrinkageCorrection;
        profile.RightsAntiAliasing = machine.MRightsAntiAliasing;
        profile.RightsXYCorrection = machine.MRightsXYCorrection;
        profile.RightsCurveReduction = machine.MRightsCurveReduction;
        profile.RightsPixelDimming = machine.MRightsPixelDimming;
        profile.RightsAntiAliasing3D = machine.MRightsAntiAliasing3D;
        profile.RightsNonLinearFilter = machine.MRightsNonLinearFilter;
        profile.RightsCustomSettings = machine.MRightsCustomSettings;
    }

    public static void ApplyMachineSections(FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile)
    {
        // General properties get 1 unconditionally; no machine flag controls them.
        profile.RightsGeneralProperties = 1;
        // Each remaining field becomes 1 when the machine's matching section or setting flag is
        // true and 3 when it is false; for example, SectionLayerThickness false gives
        // RightsLayerThickness 3.
        profile.RightsLayerThickness = ((!machine.SectionLayerThickness) ? 3 : 1);
        profile.RightsOtherPrintParameters = ((!machine.SectionOtherPrintParameters) ? 3 : 1);
        profile.RightsDlp = ((!machine.SectionMovementExposureDlp) ? 3 : 1);
        profile.RightsSla = ((!machine.SectionMovementExposureSla) ? 3 : 1);
        profile.RightsZBleedCorrection = ((!machine.SettingZBleedCorrection) ? 3 : 1);
        profile.RightsShrinkageCorrection = ((!machine.SettingShrinkageScaling) ? 3 : 1);
        profile.RightsAntiAliasing = ((!machine.SettingAntiAliasing) ? 3 : 1);
        profile.RightsXYCorrection = ((!machine.SettingXYCorrection) ? 3 : 1);
        profile.RightsCurveReduction = ((!machine.SettingCurveReduction) ? 3 : 1);
        profile.RightsPixelDimming = ((!machine.SettingPixelDimming) ? 3 : 1);
        profile.RightsAntiAliasing3D = ((!machine.SettingAntiAliasing3D) ? 3 : 1);
        profile.RightsNonLinearFilter = ((!machine.SettingNonLinearFilter) ? 3 : 1);
        profile.RightsCustomSettings = ((!machine.SettingCustomSettings) ? 3 : 1);
    }

}
