/// <summary>
/// The panel steps under the names some panels call them by.
/// </summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>Builds the controls and applies the saved UI settings (LoadSettings), called from the panel's constructor.</summary>
    protected void ampi()
    {
        LoadSettings();
    }

    /// <summary>Lays out the main control: with the value label and the secondary button when
    /// <paramref name="withSecondary"/> is true, else with the caption beside it.</summary>
    protected void ggh(bool withSecondary)
    {
        if (withSecondary)
        {
            BuildFullLayout();
        }
        else
        {
            BuildSimpleLayout();
        }
    }
}
