/*
 * A View toolbar toggle for marking large cross sections. Each click flips ShowLargeCrossSections
 * in the scene settings and refreshes the button through Close. It then updates surface parts on
 * every loaded object group and publishes option flags. Close picks the icon and element type from
 * the current setting, DiamondIcon when shown and DiamondSymbolPainter when hidden. The
 * constructor calls Close so the button matches the stored setting from the start.
 */
using FCore.objects;
using SkiaSharp;
using System;

[ToolbarHint(CommandCategory.View, "Large cross sections can create excessive release forces in 3d printer operation. Forces are usually correlated to \r\nthe circumference of a part and/or the surface area of a part. If one or both are large then the release force will be large. For both a maximum can be set. ", 0)]
internal sealed class LargeCrossSectionOption : Command
{
    public LargeCrossSectionOption() : base(EncodedStringTable.LookupString(-2032662684))
    {
        SetCategory(EncodedStringTable.LookupString(-2032442764));
        SetDescription(EncodedStringTable.LookupString(-2032442764));
        SetElementType(typeof(DiamondIcon));
        Close();
        Priority = 1248;
    }

    public override string GetTag() => LocalizedStrings.LocalizedText0303();

    public override string GetDescription() => LocalizedStrings.LocalizedText0303();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The flip must come before Close, which reads the new value to choose the icon.
        SceneState.GetSettings().ShowLargeCrossSections = !SceneState.GetSettings().ShowLargeCrossSections;
        Close();
        foreach (ObjectGroup stl in SceneState.stlObjects)
        {
            stl.UpdateSurfaceParts();
        }
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }

    public override void Close()
    {
        SKBitmap icon;
        if (!SceneState.GetSettings().ShowLargeCrossSections)
        {
            icon =  IconCache.GetIcon(typeof(DiamondSymbolPainter), null);
        }
        else {
            icon = IconCache.GetIcon(typeof(DiamondIcon), null);
        }
        SetIcon(icon);
        Type elementType;
        if (SceneState.GetSettings().ShowLargeCrossSections)
        {
            elementType = typeof(DiamondIcon);
        }
        else {
            elementType = typeof(DiamondSymbolPainter);
        }
        SetElementType(elementType);
        // The command is read-only while the setting is on, and editable while it is off.
        SetReadOnly(SceneState.GetSettings().ShowLargeCrossSections);

    } 
}
