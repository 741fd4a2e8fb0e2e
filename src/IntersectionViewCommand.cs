/*
 * Toolbar command that toggles SceneState.displayMode between AllInclusive and IntersectMode. It
 * keys the choice on the read-only flag and publishes an OptionFlags message after each toggle.
 */
using System;

/*
 * This function switches between all-inclusive mode - where all supports are drawn - and intersection
 * mode - where only the supports that collide with the solid part are drawn.
 * 
 */
[ToolbarHint(CommandCategory.View, "When you switch to intersection mode only the supports that are still intersecting with the part are drawn as a mesh. This allows you to easily see where there are still intersections.", 0)]
internal sealed class IntersectionViewCommand : PluginRegistrationBase
{
    public IntersectionViewCommand() : base(EncodedStringTable.LookupString(-2032532655))
    {
        // Category and description are both read from the same string table entry.
        SetCategory(EncodedStringTable.LookupString(-2032451918));
        SetDescription(EncodedStringTable.LookupString(-2032451918));
        SetElementType(typeof(DrawingDemo));
        // The shortcut key flags are OR-ed into one combined value.
        AssignShortcut(FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Shift | FCore.fservices.KeyService.FKey.Control);
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText1162();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText1162();
    }

    protected override void OnChanged(EventArgs args)
    {
        base.OnChanged(args);
        // An already read-only command switches back to all-inclusive; otherwise it marks itself
        // read-only and enters intersection mode.
        if (IsReadOnly())
        {
            RegisterPluginTypes();
            SceneState.displayMode = DisplayMode2.AllInclusive;
        }
        else
        {
            RegisterPluginTypes();
            SetReadOnly(true);
            SceneState.displayMode = DisplayMode2.IntersectMode;
        }
        // Runs after either branch, so subscribers hear of every mode change.
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    public override void Close()
    {
        // On close, the read-only flag is set again while the scene is still in intersection mode.
        if (SceneState.displayMode == DisplayMode2.IntersectMode)
        {
            SetReadOnly(true);
        }
    }
}
