/*
 * A toolbar command that flips the ShowCups scene setting. The constructor sets its labels, then
 * calls Close so the icon and read-only state match the current setting. A change toggles the
 * setting, resyncs the icon, asks each loaded object to refresh its display, and publishes
 * OptionFlags on the message bus.
 */
using System;
using FCore.objects;
using SkiaSharp;

[ToolbarHint(CommandCategory.View, "Cups can result in to high suction forces and poor surface finish. Consider adding extra drainage holes or a different orientation.", 0)]
internal sealed class CupVisibilityItem : Command
{
    public CupVisibilityItem()
        : base(EncodedStringTable.LookupString(-2032662278))
    {
        SetCategory(EncodedStringTable.LookupString(-2032497344));
        SetDescription(EncodedStringTable.LookupString(-2032497326));
        SetElementType(typeof(ZigzagIcon));
        Close();
        Priority = 1037;
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032497344();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032497326();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // Read-then-write on the shared settings, so each change inverts whatever the value is at
        // that moment.
        SceneState.GetSettings().ShowCups = !SceneState.GetSettings().ShowCups;
        Close();
        foreach (ObjectGroup obj in SceneState.stlObjects)
        {
            obj.RefreshDisplay();
        }
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }

    /// <summary>
    /// Picks ZigzagIcon and read-only when cups are shown, PolygonShapeView and editable when
    /// hidden.
    /// </summary>
    public override void Close()
    {
        SKBitmap icon;
        if (!SceneState.GetSettings().ShowCups)
        {
            icon = IconCache.GetIcon(typeof(PolygonShapeView), null);
        }
        else
        {
            icon = IconCache.GetIcon(typeof(ZigzagIcon), null);
        }
        SetIcon(icon);
        Type elementType = SceneState.GetSettings().ShowCups ? typeof(ZigzagIcon) : typeof(PolygonShapeView);
        SetElementType(elementType);
        SetReadOnly(SceneState.GetSettings().ShowCups);
    }
}
