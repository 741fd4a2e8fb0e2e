/// <summary>
/// Imports a machine definition and registers it as the current machine. ImportFile picks a reader
/// by file extension and lets it fill success and message. On success it stamps owner and machine
/// ids onto the profiles, normalises rights through ApplyPrintProfiles, adds the machine to the
/// user's list, selects it, and publishes ProfileChangedMessage. Any exception becomes a failure
/// message and sets success to false.
/// </summary>
internal static class MachineImporter {
    public static void ImportFile(string path, out bool success, out string message) {
        success = true;
        message = string.Empty;
        try {
            // Extensions other than the two checked here go to DefaultFileLoader.
            string extension = System.IO.Path.GetExtension(path);
            MachineLocator reader;
            if (extension.Equals(ResourceStrings.GetString(1582505215))) {
                reader = new MachineFileImporter();
            } else if (extension.Equals(ResourceStrings.GetString(1582505105))) {
                reader = new JsonMachineReader();
            } else {
                reader = new DefaultFileLoader();
            }

            FCore.pelleria.Machine machine = reader.LoadMachine(path, out success, out message);
            // On a null machine or a reported failure, the reader's own message is kept and
            // nothing is registered.
            if (machine != null & success) {
                machine.AssignOwnerIds();
                foreach (FCore.pelleria.PrintProfile profile in machine.printprofiles) {
                    profile.PMachineId = machine.Id;
                }

                ApplyPrintProfiles(machine);
                AppSettings.GetUserSettings().Machines2.Add(machine);
                AppSettings.SetCurrentMachine(machine);
                message = ResourceStrings2.ImportSucceededStart() + ResourceStrings.GetString(1582503709) + machine.Name +
                          ResourceStrings.GetString(1582502356) + ResourceStrings2.ImportSucceededEnd();
                // Extra guidance lines are appended only for the two extension-specific readers.
                if (reader is MachineFileImporter || reader is JsonMachineReader) {
                    message = message + System.Environment.NewLine + ResourceStrings.GetString(1582488323) + System.Environment.NewLine +
                              System.Environment.NewLine + ResourceStrings.GetString(1582488459) + System.Environment.NewLine +
                              ResourceStrings.GetString(1582490739) + System.Environment.NewLine + ResourceStrings.GetString(1582490661);
                }

                EventBus.GetInstance().Publish<ProfileChangedMessage>(new ProfileChangedMessage());
            }
        } catch (System.Exception ex) {
            message = ResourceStrings2.ImportFailed() + ResourceStrings.GetString(1582503739) + ex.Message;
            success = false;
        }
    }

    public static bool LoadSettingsSection(string section, FCore.pelleria.Machine machine) {
        // Delegates to PropertyAccess.Save for the named section, passing true, and returns its
        // result.
        return PropertyAccess.Save<FCore.pelleria.Machine>(machine, section, true);
    }

    /// <summary>
    /// Upgrades rights first, because the per-profile steps read the machine's rights fields. Each
    /// profile then gets its lock applied, and restricted profiles copy the machine rights.
    /// </summary>
    public static void ApplyPrintProfiles(FCore.pelleria.Machine machine) {
        if (NeedsRightsUpgrade(machine)) {
            UpgradeRights(machine);
        }

        foreach (FCore.pelleria.PrintProfile profile in machine.printprofiles) {
            PrintProfileRights.ApplyProfileLock(profile);
            if (!PrintProfileRights.HasRestrictedRights(profile)) {
                continue;
            }

            PrintProfileRights.CopyMachineRights(profile, machine);
        }
    }

    /// <summary>
    /// Returns true as soon as any of the fourteen rights fields is 0. A zero here means that right
    /// was never assigned.
    /// </summary>
    public static bool NeedsRightsUpgrade(FCore.pelleria.Machine machine) {
        if (machine.MRightsGeneralProperties == 0) {
            return true;
        }

        if (machine.MRightsLayerThickness == 0) {
            return true;
        }

        if (machine.MRightsOtherPrintParameters == 0) {
            return true;
        }

        if (machine.MRightsDlp == 0) {
            return true;
        }

        if (machine.MRightsSla == 0) {
            return true;
        }

        if (machine.MRightsZBleedCorrection == 0) {
            return true;
        }

        if (machine.MRightsShrinkageCorrection == 0) {
            return true;
        }

        if (machine.MRightsAntiAliasing == 0) {
            return true;
        }

        if (machine.MRightsXYCorrection == 0) {
            return true;
        }

        if (machine.MRightsCurveReduction == 0) {
            return true;
        }

        if (machine.MRightsPixelDimming == 0) {
            return true;
        }

        if (machine.MRightsAntiAliasing3D == 0) {
            return true;
        }

        if (machine.MRightsNonLinearFilter == 0) {
            return true;
        }

        if (machine.MRightsCustomSettings == 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Overwrites all fourteen rights fields, including ones already set. General properties always
    /// become 1. Each other field becomes 1 when its matching section or setting flag is on, and 3
    /// otherwise.
    /// </summary>
    public static void UpgradeRights(FCore.pelleria.Machine machine) {
        machine.MRightsGeneralProperties = 1;
        machine.MRightsLayerThickness = machine.SectionLayerThickness ? 1 : 3;
        machine.MRightsOtherPrintParameters = machine.SectionOtherPrintParameters ? 1 : 3;
        machine.MRightsDlp = machine.SectionMovementExposureDlp ? 1 : 3;
        machine.MRightsSla = machine.SectionMovementExposureSla ? 1 : 3;
        machine.MRightsZBleedCorrection = machine.SettingZBleedCorrection ? 1 : 3;
        machine.MRightsShrinkageCorrection = machine.SettingShrinkageScaling ? 1 : 3;
        machine.MRightsAntiAliasing = machine.SettingAntiAliasing ? 1 : 3;
        machine.MRightsXYCorrection = machine.SettingXYCorrection ? 1 : 3;
        machine.MRightsCurveReduction = machine.SettingCurveReduction ? 1 : 3;
        machine.MRightsPixelDimming = machine.SettingPixelDimming ? 1 : 3;
        machine.MRightsAntiAliasing3D = machine.SettingAntiAliasing3D ? 1 : 3;
        machine.MRightsNonLinearFilter = machine.SettingNonLinearFilter ? 1 : 3;
        machine.MRightsCustomSettings = machine.SettingCustomSettings ? 1 : 3;
    }
}
