internal sealed partial class StatusPanel : ToolBase
{
    /// <summary>
    /// The names of these inputs are looked up in EncodedStringTable when the instance is
    /// constructed.
    /// </summary>
    public IntInput SelectedIndex = new IntInput(EncodedStringTable.LookupString(-2032457917));
    public IntInput IsPicked = new IntInput(EncodedStringTable.LookupString(-2032408891));
    public IntInput ItemKind = new IntInput(EncodedStringTable.LookupString(-2032408877));
    public CounterControl Animation = new CounterControl(EncodedStringTable.LookupString(-2032409289));

    public StatusPanel() : base(EncodedStringTable.LookupString(-2032409337))
    {
        string caption = EncodedStringTable.LookupString(-2032409238);
        DefineVertexShader(EncodedStringTable.LookupString(-2032409365), new string[] { EncodedStringTable.LookupString(-2032457959) });
        DefineFragmentShader(caption);
    }

    /// <summary>
    /// The uint index is cast to int, so in an unchecked context a value above int.MaxValue becomes
    /// negative.
    /// </summary>
    public void ApplyState(Matrix42 transform, RenderLayer layer, uint index, bool picked)
    {
        SetModelTransform(ref transform);
        // Only the Overlay layer sets the point size to 20; other layers keep the current size,
        // such as 1 after OnLoad.
        if (layer == RenderLayer.Overlay)
        {
            AppStartup.GetThemeManager().PointSize(20f);
        }
        SelectedIndex.SetInt((int) index);
        IsPicked.SetBool(picked);
        // The layer's numeric enum value is passed in as the kind.
        ItemKind.SetInt((int) layer);
        Animation.SetValue(20f);
    }

    public void ApplyState(Matrix42 transform, RenderLayer layer, IPickable target)
    {
        SetModelTransform(ref transform);
        if (layer == RenderLayer.Overlay)
        {
            AppStartup.GetThemeManager().PointSize(20f);
        }
        // SetPick runs before GetPickMask is read, and this overload always reports the item as
        // picked.
        target.SetPick();
        SelectedIndex.SetInt((int) target.GetPickMask());
        IsPicked.SetBool(true);
        ItemKind.SetInt((int) layer);
        Animation.SetValue(20f);
    }

    public override void OnLoad()
    {
        // The point size is reset to 1 before the base load runs.
        AppStartup.GetThemeManager().PointSize(1f);
        base.OnLoad();
    }
}
