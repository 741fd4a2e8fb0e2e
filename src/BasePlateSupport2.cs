/// <summary>
/// Label and tooltip share one resource string, and Code and Description return the same identifier,
/// so a change to one should be made to both.
/// </summary>
[Image(SettingsPage.Supports, "The base plate support generates a base plate at the bottom of your object. There are different shapes available. You can change the shape after placing the support by selecting the base plate.\r\nAdditionally there is the option to create holes with a specified diameter into your base plate. The holes will be added on a grid as long as they are within the base plate surface. ", 0)]
internal sealed class BasePlateSupport2 : CommandBase3
{
    public BasePlateSupport2() : base(ResourceStrings.GetString(1582378321))
    {
        SetLabel(ResourceStrings.GetString(1582540242));
        SetTooltip(ResourceStrings.GetString(1582540242));
        SetItemType(typeof(CirclePairShape));
        SetCategory(ResourceStrings2.getSupportsCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.getBasePlateSupportSupport();
    }

    public override string Description()
    {
        return ResourceStrings2.getBasePlateSupportSupport();
    }

    /// <summary>
    /// Lays a base plate with the support profile's settings under every part being edited (its
    /// outline from the settings' plate type), all as one undo step.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        SupportBatch steps = new SupportBatch();
        foreach (FCore.objects.RenderContext part in AppSettings.GetDisplayModels())
            steps.Add(new ModelCommand(part, new SupportBasePlate(ResourceStrings2.kpt(), part, null, AppSettings.GetSupportProfile().SupportBasePlateSetting)));
        AppSettings.UndoStack.Execute(steps, false);
    }
}
