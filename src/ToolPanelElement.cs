using System;

internal sealed class ToolPanelElement : ElementBase2
{
    public ToolPanelElement() : base(EncodedStringTable.LookupString(-2032663281))
    {
        SetCategory(GetTag());
        SetDescription(GetDescription());
        SetElementType(typeof(SupportDimensionsIcon));
        SetCompressed(true);
        SetHelpText(LocalizedStrings.ResourceText053());
        SetPreview(false);
        Priority = 1159;
    }
    public override string GetTag() => EncodedStringTable.LookupString(-2032663278);

    public override string GetDescription() => EncodedStringTable.LookupString(-2032663177);
    
    protected override void OnChanged(EventArgs E)
    {
        base.OnChanged(E);
        // The panel is built and placed only when the main window check for ChartRenderer2 passes. Otherwise
        // only the base handling runs.
        if (AppStartup.GetMainWindow().IsToolClosed<ChartRenderer2>())
        {
            IToolItem reader = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032663109), false);
            ChartRenderer2 cont = new(reader);
            PlaceElement(cont, reader);
        }
    }
}
