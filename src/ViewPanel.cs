/// <summary>
/// Defines a command whose label and tooltip come from the same resource string, with
/// RedTriangleDemo as its item type. Code and Description return the same value. When the command
/// changes, it runs the base handling first and then opens a resource-named target through
/// FileLauncher.
/// </summary>
internal sealed class ViewPanel : CommandBase
{
    public ViewPanel() : base(ResourceStrings.GetString(1582376967))
    {
        SetLabel(ResourceStrings.GetString(1582536347));
        SetTooltip(ResourceStrings.GetString(1582536347));
        SetItemType(typeof(RedTriangleDemo));
        SetCategory(ResourceStrings2.GetCategoryName());
    }

    public override string Code()
    {
        return ResourceStrings2.GetCommandCode();
    }

    public override string Description()
    {
        return ResourceStrings2.GetCommandCode();
    }

    protected override void OnChanged(System.EventArgs a)
    {
        base.OnChanged(a);
        FileLauncher.Open(ResourceStrings.GetString(1582377003), null);
    }
}
