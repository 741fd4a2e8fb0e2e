/*
 * Loads a machine from a file and puts it in the scene's settings, and also supplies the rights
 * rules and display text used with machines. LoadMachineFile picks an importer by file extension
 * and lets it parse the file. It fills in any missing machine and print-profile rights through
 * ApplyPrintProfiles, HasMissingRights and GrantAllRights, then adds the machine, keeps its name
 * unique and publishes a list-changed message. The remaining helpers build fallback display
 * strings and return filtered, sorted print-profile lists.
 */
using FCore.pelleria;
using FRights = FCore.pelleria.FRightCodes;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class MachineSettingsHelper
{
    /// <summary>
    /// The method attempts to load and create a new machine from the source file 
    /// </summary>
    public static void LoadMachineFile(string selectedFile, out bool isSucceeded, out string message)
    {
        // These defaults only stand if something throws before the loader runs, because
        // LoadMachine overwrites both out values and the catch block replaces them.
        isSucceeded = true;
        message = string.Empty;

        try
        {
            // Path.GetExtension keeps the leading dot. A null path leaves this null, so the Equals
            // call below throws and the catch reports it.
            var fileExtension = Path.GetExtension(selectedFile);
            MachineFileImporter? machineLoader = null;

            // Equals here is an ordinal, case-sensitive comparison, so an extension differing only
            // in letter case does not match and falls through to the next branch.
            if (fileExtension.Equals(EncodedStringTable.LookupString(-2032516253)))
            {
                machineLoader = new MachineFileParser();
            }
            else if (fileExtension.Equals(EncodedStringTable.LookupString(-2032516267)))
            {
                machineLoader = new MachineJsonImporter();
            }
            else
            {
                // Any other extension, including none at all, goes to MachineSettingsReader.
                machineLoader = new MachineSettingsReader();
            }

            // If the load fails or returns null, nothing below runs and the loader's own message
            // and flag are handed back unchanged.
            var newMachine = machineLoader.LoadMachine(selectedFile, out isSucceeded, out message);

            if (isSucceeded && newMachine != null)
            {
                newMachine.AssignOwnerIds();

                foreach (var profile in newMachine.printprofiles)
                {
                    profile.SyncCustomValues(newMachine);
                }

                // Rights are filled in before the machine joins the settings list, so the list
                // never holds it with unassigned rights.
                ApplyPrintProfiles(newMachine);

                SceneState.GetSettings().Machines2.Add(newMachine);
                // The name is made unique after the machine is added, so the success message below
                // shows the possibly adjusted name.
                SceneState.EnsureUniqueMachineName(newMachine);

                message = LocalizedStrings.ResourceText152() + EncodedStringTable.LookupString(-2032504282) + newMachine.Name + EncodedStringTable.LookupString(-2032514488) + LocalizedStrings.LocalizedText2032497640();

                //Additional notes for imported formats
                if (machineLoader is MachineFileParser || machineLoader is MachineJsonImporter)
                {
                    // These extra lines are added only for the parser and JSON importers; files
                    // read by MachineSettingsReader get the short message.
                    message += System.Environment.NewLine + EncodedStringTable.LookupString(-2032647812) + System.Environment.NewLine + System.Environment.NewLine + EncodedStringTable.LookupString(-2032647708) + System.Environment.NewLine + EncodedStringTable.LookupString(-2032648180) + System.Environment.NewLine + EncodedStringTable.LookupString(-2032648122);
                }

                //Refresh
                MessageBus.GetInstance().Publish<MachineListChangedMessage>(new MachineListChangedMessage());
            }
        }
        catch (Exception ex)
        {
            // Any exception from choosing the importer, loading or post-processing ends up here
            // and replaces the message built so far.
            message = LocalizedStrings.LocalizedText2032499160() + EncodedStringTable.LookupString(-2032513939) + ex.Message;
            isSucceeded = false;
        }
    }

    /// <summary>
    /// Saves the machine as JSON to the given file
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <param name="machine">The machine.</param>
    public static bool ApplyNamedSetting(string fileName, Machine machine)
    {
        // The bool from TrySaveJson is returned as is.
        return JsonFile.TrySaveJson<Machine>(machine, fileName, true);
    }

    /// <summary>
    /// Grants missing machine rights and updates the rights of the print profiles
    /// </summary>
    /// <param name="machine">The machine.</param>
    public static void ApplyPrintProfiles(Machine machine)
    {
        // The machine's rights are reset as a whole: if even one of the fourteen is None,
        // GrantAllRights recomputes all fourteen and overwrites those already set.
        if (HasMissingRights(machine))
        {
            GrantAllRights(machine);
        }

        // Each profile is normalized first and only then checked. Missing profile rights are
        // copied from the machine, whose own rights have just been completed above.
        foreach (var profile in machine.printprofiles)
        {
            PrintProfileRules.NormalizePermissions(profile);
            if (PrintProfileRules.HasMissingRight(profile))
            {
                PrintProfileRules.CopyRightsFromMachine(profile, machine);
            }
        }
    }

    /// <summary>
    /// Checks whether any MRights... value is not assigned
    /// </summary>
    /// <param name="machine">The machine.</param>
    public static bool HasMissingRights(Machine machine)
    {
        // For example, if every right is Granted but MRightsSla is None, this returns true.
        return machine.MRightsGeneralProperties == FRights.None || machine.MRightsLayerThickness == FRights.None || machine.MRightsOtherPrintParameters == FRights.None
            || machine.MRightsDlp == FRights.None || machine.MRightsSla == FRights.None || machine.MRightsZBleedCorrection == FRights.None || machine.MRightsShrinkageCorrection == FRights.None
            || machine.MRightsAntiAliasing == FRights.None || machine.MRightsXYCorrection == FRights.None || machine.MRightsCurveReduction == FRights.None || machine.MRightsPixelDimming == FRights.None
            || machine.MRightsAntiAliasing3D == FRights.None || machine.MRightsNonLinearFilter == FRights.None
            || machine.MRightsCustomSettings == FRights.None;
    }

    /// <summary>
    /// Assigns to bool called MRights...
    /// </summary>
    /// <param name="machine">The machine.</param>
    public static void GrantAllRights(Machine machine)
    {
        // General properties are always granted. Each other right follows its matching section or
        // setting flag; for example, SettingPixelDimming false gives MRightsPixelDimming Denied.
        machine.MRightsGeneralProperties = FRights.Granted;
        machine.MRightsLayerThickness = machine.SectionLayerThickness ? FRights.Granted : FRights.Denied;
        machine.MRightsOtherPrintParameters = machine.SectionOtherPrintParameters ? FRights.Granted : FRights.Denied;
        machine.MRightsDlp = machine.SectionMovementExposureDlp ? FRights.Granted : FRights.Denied;
        machine.MRightsSla = machine.SectionMovementExposureSla ? FRights.Granted : FRights.Denied;
        machine.MRightsZBleedCorrection = machine.SettingZBleedCorrection ? FRights.Granted : FRights.Denied;
        machine.MRightsShrinkageCorrection = machine.SettingShrinkageScaling ? FRights.Granted : FRights.Denied;
        machine.MRightsAntiAliasing = machine.SettingAntiAliasing ? FRights.Granted : FRights.Denied;
        machine.MRightsXYCorrection = machine.SettingXYCorrection ? FRights.Granted : FRights.Denied;
        machine.MRightsCurveReduction = machine.SettingCurveReduction ? FRights.Granted : FRights.Denied;
        machine.MRightsPixelDimming = machine.SettingPixelDimming ? FRights.Granted : FRights.Denied;
        machine.MRightsAntiAliasing3D = machine.SettingAntiAliasing3D ? FRights.Granted : FRights.Denied;
        machine.MRightsNonLinearFilter = machine.SettingNonLinearFilter ? FRights.Granted : FRights.Denied;
        machine.MRightsCustomSettings = machine.SettingCustomSettings ? FRights.Granted : FRights.Denied;
    }

    /// <summary>
    /// Display density
    /// </summary>
    /// <param name="machine">The machine.</param>
    public static string GetDisplayDensity(Machine machine)
    {
        // A null or empty density falls back to a fixed string from the table.
        if (!string.IsNullOrEmpty(machine.DisplayDensity))
        {
            return machine.DisplayDensity;
        }

        return EncodedStringTable.LookupString(-2032641632);
    }


    /// <summary>
    /// Machine = currency Override currency = currency
    /// </summary>
    /// <param name="machine">The machine.</param>
    /// <param name="printProfile">The Print-Profile.</param>
    public static string FormatPriceLabel(Machine machine, PrintProfile printProfile)
    {
        // The profile's currency is used only when OverridePrice is exactly true. If that override
        // currency is empty, the fallback below applies, not the machine's currency.
        var currency = machine.DisplayCurrency;
        if (printProfile.OverridePrice == true)
        {
            currency = printProfile.CostCurrency;
        }

        var pricePer = machine.DisplayPricePer;
        if (string.IsNullOrEmpty(pricePer))
        {
            pricePer = EncodedStringTable.LookupString(-2032641611);
        }

        if (string.IsNullOrEmpty(currency))
        {
            currency = EncodedStringTable.LookupString(-2032643756);
        }
        // The result is the currency, a fixed separator, then the price unit.
        return currency + EncodedStringTable.LookupString(-2032513870) + pricePer;
    }


    /// <summary>
    /// Get Primary print profiles sorted.
    /// </summary>
    /// <param name="selectedMachine">Selected Machine.</param>
    public static List<PrintProfile> GetPrimaryProfiles(Machine selectedMachine)
    {
        // Profiles with PType None appear in both this list and the secondary list. Higher Default
        // values sort first, then names ascend.
        return selectedMachine.printprofiles.Where(t => t.PType == FPrintProfileType.Primary || t.PType == FPrintProfileType.None).OrderByDescending(t => t.Default).ThenBy(t => t.PName).ToList();
    }

    /// <summary>
    /// Get Secondary print profiles sorted.
    /// </summary>
    /// <param name="selectedMachine">Selected Machine.</param>
    public static List<PrintProfile> GetSecondaryProfiles(Machine selectedMachine)
    {
        return selectedMachine.printprofiles.Where(t => t.PType == FPrintProfileType.Secondary || t.PType == FPrintProfileType.None).OrderByDescending(t => t.Default).ThenBy(t => t.PName).ToList();
    }
}
