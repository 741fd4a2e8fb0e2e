using System;
using FCore.pelleria;

internal sealed class PrintProfileSelector : PanelBase
{
    private IFrameSettings frameSettings;
    private MachineSelectorBase<PrintProfile> profileSelector;
    public PrintProfile SelectedProfile;

    /// <summary>
    /// Lists the profiles with the one of profileId selected (when listed). OK takes the selection
    /// into SelectedProfile; closing the window otherwise leaves it as it was (null).
    /// </summary>
    public PrintProfileSelector(IPrintMachine window, List<PrintProfile> profiles, Guid profileId)
        : base(window, window.GetName())
    {
        profileSelector = AppStartup.Controls.CreateValueItem<PrintProfile>(null, nameof(PrintProfile.PName));
        profileSelector.FObjects = profiles;
        profileSelector.FSelectedObject = profiles.FirstOrDefault(p => p.PId == profileId);
        frameSettings = AppStartup.Controls.CreateRuleSet(null);
        BuildButtons(true);
        frameSettings.SetValues(new float[] { 100f });
        frameSettings.ApplyValues(new object[] { profileSelector });
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { frameSettings, PreviewControl });
        window.AddCompletedHandler(OnProfileSelected);
        window.AddClosedHandler(OnProfileCleared);
    }

    /// <summary>Shows the window and waits until it is closed.</summary>
    public void Execute() => ShowDialog();

    /// <summary>
    /// Clearing leaves SelectedProfile unchanged, so it keeps the last selection.
    /// </summary>
    private void OnProfileCleared(object sender, EventArgs e)
    {
    }

    private void OnProfileSelected(object sender, EventArgs e)
    {
        SelectedProfile = profileSelector.FSelectedObject;
    }
}
