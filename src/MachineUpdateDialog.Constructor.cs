using FCore.fui.Configuration.Dialogs;

internal sealed partial class MachineUpdateDialog
{
    /// <summary>
    /// Builds the two merge choices (print profiles first, support profiles second) in the given
    /// window; the caller shows it with ShowDialog and reads the options afterwards.
    /// </summary>
    public MachineUpdateDialog(IPrintMachine window) : base(window, string.Empty)
    {
        primaryLabel = AppStartup.notifier.CreateGroup(LocalizedStrings.LocalizedText1192(), null);
        secondaryLabel = AppStartup.notifier.CreateGroup(LocalizedStrings.LocalizedText2493(), null);
        mainFrame = AppStartup.notifier.CreateFrame(null);
        primaryFrame = AppStartup.notifier.CreateFrame(null);
        secondaryFrame = AppStartup.notifier.CreateFrame(null);
        primaryMergeSetting = AppStartup.notifier.CreateEnumRadioGroup<MachineUpdateOptions.MergeOptions>(nameof(PrimaryMergeOptions), null);
        secondaryMergeSetting = AppStartup.notifier.CreateEnumRadioGroup<MachineUpdateOptions.MergeOptions>(nameof(SecondaryMergeOptions), null);
        InitializeLayout();
    }

    // The names the settings summary's update uses.
    public bool Cancelled => IsDismissed;

    public MachineUpdateOptions.MergeOptions PrintMergeOption => PrimaryMergeOptions;

    public MachineUpdateOptions.MergeOptions SupportMergeOption => SecondaryMergeOptions;
}
