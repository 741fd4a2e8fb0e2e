internal sealed partial class ModelView
{
    private bool helpersEnabled = true;

    /// <summary>
    /// Switches the drawing of the helper layers (gray boxes, preview lines and supports, notes)
    /// on or off. Pages that draw previews into these layers switch it on while they are shown.
    /// </summary>
    public void SetEnabled(bool enabled)
    {
        helpersEnabled = enabled;
    }

    public bool IsEnabled() => helpersEnabled;
}
