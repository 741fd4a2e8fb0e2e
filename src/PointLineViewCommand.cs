/// <summary>
/// Switches SceneState.displayMode between PointLine and Normal. The command's read-only flag
/// serves as the marker that point-line mode is on. Each switch registers plugin types again and
/// then publishes a default OptionFlags. Close sets the flag when the scene is already in
/// point-line mode, keeping the marker in step with the display.
/// </summary>
[ToolbarHint(CommandCategory.View, "Additionally you can switch to point-line mode to view supports as points connected by lines. It's worth noting that you can move nodes as well as line segments. Both will lead to connected parts being moved as well.", 0)]
internal sealed class PointLineViewCommand : PluginRegistrationBase
{
    public PointLineViewCommand() : base(EncodedStringTable.LookupString(-2032532633))
    {
        SetCategory(EncodedStringTable.LookupString(-2032436491));
        SetDescription(EncodedStringTable.LookupString(-2032436491));
        SetElementType(typeof(PointLineIcon));
        AssignShortcut(FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F3 | FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText0792();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0792();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        // Read-only means point-line mode is active, so this branch goes back to Normal.
        if (IsReadOnly())
        {
            RegisterPluginTypes();
            SceneState.displayMode = DisplayMode2.Normal;
        }
        else
        {
            RegisterPluginTypes();
            // The flag is set before the mode changes, so it marks point-line mode from here on.
            SetReadOnly(true);
            SceneState.displayMode = DisplayMode2.PointLine;
        }
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }

    public override void Close()
    {
        if (SceneState.displayMode == DisplayMode2.PointLine)
        {
            SetReadOnly(true);
        }
    }
}
