/*
 * Offers four buttons, each of which stores one surface type choice and then calls
 * LanguageControl.RemoveWindow; the stored choice is exposed through GetSelectedType and
 * SetSelectedType.
 */
using System;
using DialogResult = SurfaceTypeChoice;

/// <summary>
/// Panel with buttons that each choose a surface type and notify the view.
/// </summary>
internal sealed partial class SurfaceTypeDialog : PanelBase
{
    /// <summary>
    /// Holds the full plate area choice until a button handler replaces it, so this value remains
    /// if no button is pressed.
    /// </summary>
    private DialogResult selectedType = DialogResult.FFullPlateAreaInput;

    private IFrameSettings layout = AppStartup.notifier.CreateRuleSet(null);
    /// <summary>
    /// Buttons are created with a null handler; the constructor attaches the click handlers after
    /// BuildLayout runs.
    /// </summary>
    private Button2 freeSurfaceButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText246(), null);
    private Button2 fullAreaButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText213(), null);
    private Button2 minButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ResourceText1752(), null);
    private Button2 maxButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.ResourceText1762(), null);

    public SurfaceTypeDialog(string title, string areaGUID)
        : base(AppStartup.dialogFactory.CreateDirectoryStore(EncodedStringTable.LookupString(-2032641278), true), title, true, true, false)
    {
        BuildLayout(areaGUID);

        // Each handler sets the choice before removing the window, so the value is already stored
        // when the window goes.
        fullAreaButton.AddActivatedHandler(
            delegate (object o, EventArgs t) { SetSelectedType(DialogResult.FFullPlateAreaInput); LanguageControl.RemoveWindow(); });
        freeSurfaceButton.AddActivatedHandler(OnFreeSurfaceClicked);
        maxButton.AddActivatedHandler(OnMaxClicked);
        minButton.AddActivatedHandler(OnMinClicked);
    }

    public DialogResult GetSelectedType() { return selectedType; }
    public void SetSelectedType(DialogResult value) { selectedType = value; }

    private void OnMinClicked(object sender, EventArgs e)
    {
        SetSelectedType(DialogResult.FFootprintMinInput);
        LanguageControl.RemoveWindow();
    }

    private void OnMaxClicked(object sender, EventArgs e)
    {
        SetSelectedType(DialogResult.FFootprintMaxInput);
        LanguageControl.RemoveWindow();
    }

    private void OnFreeSurfaceClicked(object sender, EventArgs e)
    {
        SetSelectedType(DialogResult.FFSurfaceIncludesOnlyFreeHHC);
        LanguageControl.RemoveWindow();
    }

    /// <summary>
    /// Activation and deactivation need no action in this panel.
    /// </summary>
    protected override void OnActivated(object sender, EventArgs e)
    {
    }

    protected override void OnDeactivated(object sender, EventArgs e)
    {
    }
}
