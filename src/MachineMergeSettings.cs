/*
 * Holds merge settings for one machine: a Guid identifying it and two MergeOptions choices, for
 * print profiles and for support profiles. Each value is a plain backing field whose attribute
 * carries its key name.
 */
using System;
using System.Windows.Forms;
using FCore.fui.Configuration.Dialogs;

internal sealed class MachineMergeSettings : SettingsBase
{
    /// <summary>
    /// Remains Guid.Empty until MachineId is assigned.
    /// </summary>
    private Guid _machineId = Guid.Empty;


    public MachineMergeSettings()
    {
    }

    [GuidConverter("MachineId", null)]
    public Guid MachineId
    {
        get => _machineId;
        set => _machineId = value;
    }


    private MachineUpdateOptions.MergeOptions _mergePrintProfiles;
    /// <summary>
    /// The attribute receives the key, null, the enum type and false; the support-profile setting
    /// below follows the same pattern.
    /// </summary>
    [Choice("MergePrintProfiles",
        null,
        typeof(MachineUpdateOptions.MergeOptions),
        false)]
    public MachineUpdateOptions.MergeOptions MergePrintProfiles
    {
        get => _mergePrintProfiles;
        set => _mergePrintProfiles = value;
    }

    private MachineUpdateOptions.MergeOptions _mergeSupportProfiles;
    [Choice("MergeSupportProfiles",
        null,
        typeof(MachineUpdateOptions.MergeOptions),
        false)]
    public MachineUpdateOptions.MergeOptions MergeSupportProfiles
    {
        get => _mergeSupportProfiles;
        set => _mergeSupportProfiles = value;
    }



}
