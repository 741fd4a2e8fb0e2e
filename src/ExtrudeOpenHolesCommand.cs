using System;

[ToolbarHint(CommandCategory.Mesh, "\r\nWith this command you can extrude any open holes to a choosen plane. You have the option to close the open end.\r\nThis command assumes sensible geometry with naked edges forming a consistent loop.\r\n", 0)]
internal sealed class ExtrudeOpenHolesCommand : ElementBase2
{
    public ExtrudeOpenHolesCommand() : base(EncodedStringTable.LookupString(-2032517327))
    {
        SetCategory(EncodedStringTable.LookupString(-2032478588));
        SetDescription(EncodedStringTable.LookupString(-2032500581));
        SetElementType(typeof(GaugeDial));
        Priority = 1067;
    }

    #region Public Methods

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032478588();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032500581();
    }

    #endregion Public Methods

    #region Protected Methods
    /// <summary>
    /// The panel opens only when the main window's IsToolClosed check for LineEditorPanel passes. Its tool
    /// item uses the same string key as the category, so both show the same text.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (AppStartup.GetMainWindow().IsToolClosed<LineEditorPanel>())
        {
            IToolItem toolItem = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032478588), false);
            LineEditorPanel panel = new LineEditorPanel(toolItem);
            PlaceElement(panel, toolItem);
        }
    }
    #endregion Protected Methods
}
