using System;

/// <summary>
/// Dialog that shows the licence agreement and records its acceptance.
/// </summary>
internal sealed class EulaForm : PanelBase
{
    /// <summary>
    /// When true, the dialog only displays the agreement: the progress control is hidden and
    /// closing records nothing.
    /// </summary>
    private bool viewOnly;

    private IOptionItem eulaText = AppStartup.Controls.CreateOptionItem(EncodedStringTable.LookupString(-2032574947), string.Empty);

    private INamedColorItem headerItem = AppStartup.Controls.CreateNamedColorItem(LocalizedStrings.LocalizedText0592());

    private IFrameSettings frame = AppStartup.Controls.CreateFrame(null);

    public EulaForm(IPrintMachine machine, bool viewOnly) : base(machine, LocalizedStrings.LocalizedText2032498537(), true, true, false)
    {
        InitializeLayout();
        this.viewOnly = viewOnly;
        ProgressControl.SetVisible(!this.viewOnly);
        if (this.viewOnly)
        {
            InstallControl.SetTitle(LocalizedStrings.ViewOnlyButtonText());
        }
        else
        {
            InstallControl.SetTitle(LocalizedStrings.ResourceText127());
        }
        // The format string receives the close label as its argument (as in EulaDialog).
        eulaText.SetTitle(string.Format(LocalizedStrings.LocalizedText2032499029(), ThemeConfig.GetCloseLabel()));
        eulaText.SetFlag(true);
        eulaText.SetVisible3(true);
        eulaText.SetOrder(600);
        eulaText.SetHeight(300);
    }

    private void InitializeLayout()
    {
        BuildButtons(true);
        frame.SetValues(new float[] { 100f });
        frame.ApplyValues(new object[] { headerItem });
        frame.ApplyValues(new object[] { eulaText });
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { frame, PreviewControl });
    }

    /// <summary>
    /// Declining (Cancel) in acceptance mode ends the program; in view-only mode it has no effect.
    /// </summary>
    protected override void OnDialogShown(object sender, EventArgs e)
    {
        if (!viewOnly)
        {
            AppStartup.Exit();
        }
    }

    /// <summary>
    /// Acceptance (OK) is recorded only when the dialog was opened for acceptance, not for viewing. A
    /// failed save is ignored, so the flag may then be set only in memory for this session.
    /// </summary>
    protected override void OnDialogClosed(object sender, EventArgs e)
    {
        if (viewOnly)
        {
            return;
        }
        SceneState.GetSettings().AcceptedEULA = true;
        try
        {
            _ = SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
        }
        catch (Exception)
        {
        }
    }
}
