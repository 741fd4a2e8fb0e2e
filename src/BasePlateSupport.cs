/// <summary>
/// Support command that registers its name, category, description, CircleLineIcon element type and
/// help text at construction, and on each change places base plates under the parts selected for
/// edit.
/// </summary>
[ToolbarHint(CommandCategory.Supports, "The base plate support generates a base plate at the bottom of your object. There are different shapes available. You can change the shape after placing the support by selecting the base plate.\r\nAdditionally there is the option to create holes with a specified diameter into your base plate. The holes will be added on a grid as long as they are within the base plate surface. ", 0)]
internal sealed class BasePlateSupport : SupportOptionsBase
{
    public BasePlateSupport()
        : base(EncodedStringTable.LookupString(-2032650361))
    {
        // Category and description are set from the same encoded key.
        SetCategory(EncodedStringTable.LookupString(-2032470988));
        SetDescription(EncodedStringTable.LookupString(-2032470988));
        SetElementType(typeof(CircleLineIcon));
        SetHelpText(LocalizedStrings.rea());
    }

    public override string GetTag()
    {
        // GetTag and GetDescription return the same localized text.
        return LocalizedStrings.qyt();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.qyt();
    }

    /// <summary>
    /// Lays a base plate with the support profile's settings under every part being edited (the
    /// support generator's base plate step), all as one undo step.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        var steps = new CompositeGroup();
        // With an empty edit selection the group has no children but is still passed to the undo
        // history, and the support profile is read again for every part.
        foreach (FCore.objects.ObjectGroup part in SceneState.GetSelectionForEdit())
            steps.AddChild(new ObjectTracker(part, new SupportRaft(LocalizedStrings.rea(), part, SceneState.GetSupportProfile().SupportBasePlateSetting)));
        SceneState.undoHistory.Execute(steps, false);
    }
}
