/// <summary>
/// The panel steps under the names some panels call them by.
/// </summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>Lays out the main control: with the value label and the secondary button when
    /// <paramref name="withSecondary"/> is true, else with the caption beside it.</summary>
    protected void LayOutControlRow(bool withSecondary)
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
