internal sealed partial class SurfaceTypeDialog
{
    /// <summary>
    /// Lays the dialog out: the message on top, then the four choices in one row (full plate area,
    /// free surface, footprint minimum, footprint maximum).
    /// </summary>
    private void BuildLayout(string message)
    {
        layout.SetValues(new float[] { 25f, 25f, 25f, 25f });
        layout.ApplyValues(new object[] { message });
        layout.ApplyValues(new object[] { fullAreaButton, freeSurfaceButton, minButton, maxButton });
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { layout });
    }
}
