/*
 * Toggles the global cross-section drawing setting each time the command fires, then brings the
 * tool's own appearance in line with the new value and announces the change on the event bus.
 * Reset reads the current setting to choose the preview icon, the item type and the visibility, so
 * the constructor calls it to start in step with the saved setting.
 */
using System;
using SkiaSharp;


[ImageAttribute(SettingsPage.View, "With this tool you can toggle to fill in the cross section or to leave it empty and look inside your mesh. ", 0)]
internal sealed class CrossSectionToggleTool : CommandBase2
{
    public CrossSectionToggleTool()
        : base("Toggle viewing a cross section of your mesh")
    {
        SetLabel("Toggle viewing a cross section of your mesh");
        SetTooltip("Toggle viewing a cross section of your mesh");
        SetItemType(typeof(GaugeView));
        Reset();
    }

    public override string Code() => ResourceStrings2.ToggleShowingaCrossSectionCap_Name();

    public override string Description() => ResourceStrings2.ToggleShowingaCrossSectionCap_Name();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        AppSettings.GetSettings().DrawCrossSection = !AppSettings.GetSettings().DrawCrossSection;

        // Reset has to run after the flip so the icon and item type reflect the new value rather
        // than the old one.
        Reset();

        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    public override void Reset()
    {
        SKBitmap bitmap;
        if (AppSettings.GetSettings().DrawCrossSection)
            bitmap = TypeHelper.GetIcon(typeof(GaugeArcPainter), null);
        else
            bitmap = TypeHelper.GetIcon(typeof(GaugeView), null);

        SetPreviewImage(bitmap);
        SetItemType(AppSettings.GetSettings().DrawCrossSection ? typeof(GaugeArcPainter) : typeof(GaugeView));
        // The item is shown only while cross-section drawing is off.
        IsVisible(!AppSettings.GetSettings().DrawCrossSection);
    }
}
