[ToolbarHint(CommandCategory.Supports, "The internal props can be used to support narrow area's between to sections of a part. They generate a single beam connecting part to part.", 0)]
internal sealed partial class InternalPropsCommand : ElementBase2
{
    /// <summary>
    /// The name, category and description come from the encoded string table. Priority 1038 matches
    /// the paste command.
    /// </summary>
    public InternalPropsCommand() : base(EncodedStringTable.LookupString(-2032650507))
    {
        SetCategory(EncodedStringTable.LookupString(-2032482478));
        SetDescription(EncodedStringTable.LookupString(-2032464046));
        SetNotifying(true);
        Priority = 1038;
        SetElementType(typeof(DefaultGradientStyle));
        SetHelpText(LocalizedStrings.qzh());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2383();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2393();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        // ResetFlag, the tool's second callback, clears the read-only state that is set below when
        // the tool is accepted.
        RepeatPlaceTool tool = new RepeatPlaceTool(LocalizedStrings.LocalizedText2383(), new System.Action(BuildInternalProp), new System.Action(ResetFlag), false, 2, false);
        // The message action redraws the live help line on each slot message the tool sends.
        tool.SetMessageAction(new System.Action<ItemSlot>(DrawLiveHelpLine));
        // The command hides and locks itself only if the scene accepts the tool. Only then does it
        // open an editor bound to the current support profile's internal-prop settings.
        if (SceneState.SetTool(tool, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            IToolItem item = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032498201), true);
            AttachedObjectEditor editor = new AttachedObjectEditor(item, true, SceneState.GetSupportProfile().SupportInternalPropSettings);
            AppStartup.GetMainWindow().ActivateTool(editor, item, true);
        }
    }

    public void ResetFlag()
    {
        SetReadOnly(false);
    }

    /// <summary>
    /// Live help while placing (as its twin InternalPropSupport.DrawLiveHelpLine): with live support
    /// help on and exactly one point picked, a line runs from the point under the mouse to that point.
    /// </summary>
    public void DrawLiveHelpLine(ItemSlot slot)
    {
        if (!SceneState.GetSettings().LiveSupportHelp)
        {
            return;
        }
        if (AppStartup.GetMainWindow().SceneView.grid3D.Count() != 1)
        {
            return;
        }
        // First is read only after the count check above has passed.
        Vector33 first = System.Linq.Enumerable.First(AppStartup.GetMainWindow().SceneView.grid3D.items).Position;
        AppStartup.GetMainWindow().SceneView.DrawLine(slot.Source, first, SceneState.GetSettings().NodeLineColor, 2f);
    }
}
