/*
 * Static helpers on print profile rights, permissions and pricing. Rights are either copied
 * straight from a machine's stored values or derived from its section flags, and HasMissingRight
 * reports whether any of the fourteen is still zero. NormalizePermissions resolves the all-off and
 * the all-on-and-locked permission cases. ApplyPriceFormula and ComputeCost choose the profile
 * formula over the machine's only when OverridePrice is set and the profile formula is non-empty.
 * ComputeCost falls back to a volume-based price whenever no formula is available or the formula
 * fails to load.
 */
using FCore.pelleria;

internal static class PrintProfileRules
{
	public static bool GetFlagByName(string name, PrintProfile profile) {
		// Saves the profile as JSON under the given name and returns whether TrySaveJson
		// succeeded.
		bool result = JsonFile.TrySaveJson<PrintProfile>(profile, name, true);
		return result;
    }

	public static bool HasMissingRight(PrintProfile profile) {
        // Checks stop at the first zero right; a profile where all fourteen are non-zero returns
        // false.
        if (profile.RightsGeneralProperties == 0)
            return true;
        if (profile.RightsLayerThickness == 0)
            return true;
        if (profile.RightsOtherPrintParameters == 0)
            return true;
        if (profile.RightsDlp == 0)
            return true;
        if (profile.RightsSla == 0)
            return true;
        if (profile.RightsZBleedCorrection == 0)
            return true;
        if (profile.RightsShrinkageCorrection == 0)
            return true;
        if (profile.RightsAntiAliasing == 0)
            return true;
        if (profile.RightsXYCorrection == 0)
            return true;
        if (profile.RightsCurveReduction == 0)
            return true;
        if (profile.RightsPixelDimming == 0)
            return true;
        if (profile.RightsAntiAliasing3D == 0)
            return true;
        if (profile.RightsNonLinearFilter == 0)
            return true;
        if (profile.RightsCustomSettings == 0)
            return true;

		return false;
    }

    public static void NormalizePermissions(PrintProfile profile) {
        // Example: all four flags false and unlocked turns all four on. This branch never leaves
        // PLocked true, so its result can't trigger the second branch.
        if (!profile.PCanCopy && !profile.PCanDelete && !profile.PCanEdit && !profile.PCanExport && !profile.PLocked)
        {
            profile.PCanDelete = true;
            profile.PCanCopy = true;
            profile.PCanEdit = true;
            profile.PCanExport = true;
        }

        // All four flags true while locked clears the four flags, and PLocked itself stays set.
        // Every other mix is left as it is.
        if (profile.PCanCopy && profile.PCanDelete && profile.PCanEdit && profile.PCanExport && profile.PLocked)
        {
            profile.PCanDelete = false;
            profile.PCanCopy = false;
            profile.PCanEdit = false;
            profile.PCanExport = false;
        }
    }

    /// <summary>
    /// Copies all fourteen rights one to one, overwriting whatever the profile held.
    /// </summary>
    public static void CopyRightsFromMachine(PrintProfile profile, Machine machine) {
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

    public static void MapMachineSections(Machine machine, PrintProfile profile) {
        // General properties always gets 1. Every other right is 1 when its machine flag is set
        // and 3 when it is not, so none ends up zero.
        profile.RightsGeneralProperties = 1;
        profile.RightsLayerThickness = machine.SectionLayerThickness ? 1 : 3;
        profile.RightsOtherPrintParameters = machine.SectionOtherPrintParameters ? 1 : 3;
        profile.RightsDlp = machine.SectionMovementExposureDlp ? 1 : 3;
        profile.RightsSla = machine.SectionMovementExposureSla ? 1 : 3;
        profile.RightsZBleedCorrection = machine.SettingZBleedCorrection ? 1 : 3;
        profile.RightsShrinkageCorrection = machine.SettingShrinkageScaling ? 1 : 3;
        profile.RightsAntiAliasing = machine.SettingAntiAliasing ? 1 : 3;
        profile.RightsXYCorrection = machine.SettingXYCorrection ? 1 : 3;
        profile.RightsCurveReduction = machine.SettingCurveReduction ? 1 : 3;
        profile.RightsPixelDimming = machine.SettingPixelDimming ? 1 : 3;
        profile.RightsAntiAliasing3D = machine.SettingAntiAliasing3D ? 1 : 3;
        profile.RightsNonLinearFilter = machine.SettingNonLinearFilter ? 1 : 3;
        profile.RightsCustomSettings = machine.SettingCustomSettings ? 1 : 3;
    }

    /// <summary>
    /// The profile formula is used only when OverridePrice is set and the formula is non-empty.
    /// Otherwise the machine formula is used, and nothing is passed when both are empty. The SetExpression
    /// result is ignored here.
    /// </summary>
    public static void ApplyPriceFormula(Machine machine, PrintProfile profile, ReportBuilder builder)
	{
		if (profile.OverridePrice && !string.IsNullOrEmpty(profile.PriceFormula))
			builder.SetExpression(profile.PriceFormula);

		else if (!string.IsNullOrEmpty(machine.DisplayPriceFormula))
			builder.SetExpression(machine.DisplayPriceFormula);
	}

	public static float ComputeCost(Machine machine, PrintProfile profile, PreviewBuilder preview, ReportBuilder builder)
	{
		// Example: cost 50 and volume 2,000,000 give 50 * 2,000,000 / 1e6 = 100, the price
		// returned when no formula applies.
		float price = profile.Cost * preview.Volume / 1e6f;

		// Returns the base price when the machine has no formula and the profile offers no usable
		// override.
		if (string.IsNullOrEmpty(machine.DisplayPriceFormula))
			if (!profile.OverridePrice || string.IsNullOrEmpty(profile.PriceFormula))
				return price;

		if (builder == null)
			return price;

		// Same choice as ApplyPriceFormula: the machine formula, replaced by the profile's only
		// when OverridePrice is set and the profile formula is non-empty.
		string tex = machine.DisplayPriceFormula;

		if (profile.OverridePrice)
			if (!string.IsNullOrEmpty(profile.PriceFormula))
				tex = profile.PriceFormula;

		// Any non-empty string from SetExpression falls back to the base price. Only an empty result reaches
		// Evaluate.
		if (!string.IsNullOrEmpty(builder.SetExpression(tex)))
			return price;

		// The profile and the preview are added as providers before Evaluate runs.
		builder.AddProvider(profile);
		builder.AddProvider(preview);

		// The Evaluate result replaces the base price.
		return builder.Evaluate();
	}
}
