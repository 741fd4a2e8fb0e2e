/*
 * A chart view that copies the selection list's current object into SelectedProfile whenever the
 * primary value changes. Secondary changes do nothing.
 */
using System;
using FCore.pelleria;

internal sealed class PrintProfileSelector : ChartViewBase
{
    private IDisplaySettings profileList;
    private ISelectionList<PrintProfile> profileSelection;
    public PrintProfile SelectedProfile;

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
        SelectedProfile = profileSelection.FSelectedObject;
    }
}
