/*
 * Toggles display of critical Z minima. The command flips the ShowZMinima setting, makes every
 * loaded object recompute its minima, and publishes an OptionFlags message. Close is the routine
 * that syncs the icon, element type and read-only state to the setting, and it is also called from
 * the constructor so the first appearance matches the stored value.
 */
using FCore.objects;
using SkiaSharp;
using System;

[ToolbarHint(CommandCategory.View, "Each support algorithm uses a different filtering for critical minima and some minima might become unsupported in the proces. In order to view critical minima after a model is supported you can use this  toggle. ", 0)]
sealed class ZMinimaToggleCommand : Command
{
    public ZMinimaToggleCommand() : base(EncodedStringTable.LookupString(-2032662648))
    {
        SetCategory(EncodedStringTable.LookupString(-2032454114));
        SetDescription(EncodedStringTable.LookupString(-2032443093));
        SetElementType(typeof(PointCurveLayout));
        // Runs before any toggle, so the icon starts out matching the stored setting.
        Close();
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText2002();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0383();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        SceneState.GetSettings().ShowZMinima = !SceneState.GetSettings().ShowZMinima;
        // Runs after the flip, so the icon and read-only state show the new value before the
        // objects are refreshed.
        Close();
        foreach (ObjectGroup stl in SceneState.stlObjects)
            stl.RefreshZMinima();
        // Only the first and last flags are true.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }

    public override void Close()
    {
        SKBitmap icon;
        // When minima are shown, the PointCurveLayout icon is used and the command becomes
        // read-only; when hidden, the StarOverlay icon is used and it is writable.
        if (!SceneState.GetSettings().ShowZMinima)
            icon = IconCache.GetIcon(typeof(StarOverlay), null);
        else
            icon = IconCache.GetIcon(typeof(PointCurveLayout), null);
        SetIcon(icon);
        SetElementType(SceneState.GetSettings().ShowZMinima ? typeof(PointCurveLayout) : typeof(StarOverlay));
        SetReadOnly(SceneState.GetSettings().ShowZMinima);
    }
}
