/// <summary>
/// Command that puts the generation tool in Path mode whenever its state changes.
/// </summary>
internal sealed class ToolSelectCommand : CommandBase
{
    public ToolSelectCommand() : base(ResourceStrings.GetString(1582375202))
    {
        this.SetLabel(ResourceStrings.GetString(1582443653));
        this.SetTooltip(ResourceStrings.GetString(1582443653));
        this.SetItemType(typeof(TrianglePathSample));
        this.SetCategory(ResourceStrings2.ToolCategory());
    }

    [System.Runtime.CompilerServices.SpecialName] public override string Code() => ResourceStrings2.ToolCode();

    [System.Runtime.CompilerServices.SpecialName] public override string Description() => ResourceStrings2.ToolCode();

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        // An active GenerationRequest is reused and switched to Path mode; otherwise a new one is
        // created in Path mode and installed.
        if (AppSettings.IsToolOfType(typeof(GenerationRequest)))
        {
            ((GenerationRequest)AppSettings.activeTool).SetMode(GenerationMode.Path);
        }
        else
        {
            var tmp = new GenerationRequest(GenerationMode.Path, null, null);
            // The change message is posted only when SetTool reports success; the reuse branch
            // posts none.
            if (AppSettings.SetTool(tmp, false))
            {
                EventBus.Instance().Register(new ChangedMessage(true, true, false, true, false, true));
            }
        }
    }
}
