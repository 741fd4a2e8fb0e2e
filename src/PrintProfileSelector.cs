using System;
using FCore.pelleria;

internal sealed class PrintProfileSelector : PanelBase
{
    private IFrameSettings frameSettings;
    private MachineSelectorBase<PrintProfile> profileSelector;
    public PrintProfile SelectedProfile;

    /// <summary>
    /// Clearing leaves SelectedProfile unchanged, so it keeps the last selection.
    /// </summary>
    protected override void OnProfileCleared(object sender, EventArgs e)
    {
    }

    protected override void OnProfileSelected(object sender, EventArgs e)
    {
        SelectedProfile = profileSelector.FSelectedObject;
    }
}
