/*
 * Toolbar toggle for grid snapping: changing it flips the GridSnap setting, and Reset brings the
 * icon, item type and visibility in line with that setting.
 */
using System;

[Image(SettingsPage.View, "Gridsnap means when dragging objects they will snap to an invisible grid. You can define more gridsnap settings in the configuration ", 0)]
internal sealed class GridSnapItem : CommandBase2
{
    public GridSnapItem()
        : base("Grid Snap")
    {
        SetLabel("Snap");
        SetTooltip("Grid");
        SetItemType(typeof(CurveSketch));
        // Reset replaces the item type set just above with the one that matches the current
        // setting.
        Reset();
    }

    public override string Code() => ResourceStrings2.GridSnapTitle();
    public override string Description() => ResourceStrings2.GridSnapTooltip();
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The setting flips after base.OnChanged and before Reset, so Reset sees the new value;
        // the ChangedMessage is posted last.
        AppSettings.GetSettings().GridSnap = !AppSettings.GetSettings().GridSnap;
        Reset();
        EventBus.Instance().Register(new ChangedMessage(true, false, false, false, false, true));
    }

    public override void Reset()
    {
        Type vobject = AppSettings.GetSettings().GridSnap ? typeof(CurveSketch) : typeof(GrayTriangleIcon);
        SetItemType(vobject);
        if (AppSettings.GetSettings().GridSnap)
        {
            SetPreviewImage(TypeHelper.GetIcon(typeof(CurveSketch), null));
        }
        else
        {
            SetPreviewImage(TypeHelper.GetIcon(typeof(GrayTriangleIcon), null));
        }
        // Visibility follows the setting, so the item is hidden while snapping is off.
        IsVisible(AppSettings.GetSettings().GridSnap);
    }
}
