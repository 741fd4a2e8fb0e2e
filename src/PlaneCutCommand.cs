/// <summary>
/// Starts a paused CutPlaneMode tool whose callback is ReleaseLock. If the scene accepts the tool,
/// the command hides and locks itself. It may then place a WorkPlanePanel whose secondary action is
/// bound to the tool's Enter key. The lock lasts until the mode calls ReleaseLock.
/// </summary>
[ToolbarHint(CommandCategory.Mesh, "\r\nThe plane cut command allows you to cut a mesh over a plane of choice. Click a part to place the cutting plane in the part.\r\nYou can use the buttons to preset the clipping plane in a certain direction. Additionally you can use the manipulator shown in the cutting plane to drag and move the plane.\r\n Additionally you can can choose to close the planar holes that are created.\r\n", 0)]
internal sealed class PlaneCutCommand : ElementBase2
{
    public PlaneCutCommand() : base(EncodedStringTable.LookupString(-2032533337))
    {
        SetCategory(EncodedStringTable.LookupString(-2032480294));
        SetDescription(EncodedStringTable.LookupString(-2032436175));
        SetElementType(typeof(CircleSample));
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText0522();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0532();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        CutPlaneMode tool = new CutPlaneMode(LocalizedStrings.LocalizedText2722(), new System.Action(ReleaseLock));
        // The tool is paused before SceneState.SetTool receives it.
        tool.SetIsPaused(true);
        if (SceneState.SetTool(tool, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            // The panel is built only when IsToolClosed<WorkPlanePanel>() returns true. Only then does
            // Enter on the tool trigger the panel's secondary action.
            if (AppStartup.GetMainWindow().IsToolClosed<WorkPlanePanel>())
            {
                IToolItem item = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032480294), false);
                WorkPlanePanel panel = new WorkPlanePanel(item);
                tool.SetEnterAction(new System.Action(panel.TriggerSecondaryAction));
                // The panel is placed with the same item it was built from.
                PlaceElement(panel, item);
            }
        }
    }

    public void ReleaseLock()
    {
        SetReadOnly(false);
    }
}
