/*
 * Toggles the pixel-snap setting and keeps the command's item type, preview image and visibility
 * in step with it. The constructor and every toggle call Reset, which reads the stored setting.
 * OnChanged flips the setting, resets, then registers a ChangedMessage on the event bus.
 */
using System;
using SkiaSharp;

[Image(SettingsPage.View, @"With pixelsnap on the parts dragged on the build platform the boundingbox of a part automatically aligns to nearest pixel. ", 0)]
sealed class PixelSnapToggle : CommandBase2
{
    public PixelSnapToggle() : base(ResourceStrings.GetString(1582376819))
    {
        SetLabel(ResourceStrings.GetString(1582533840));
        SetTooltip(ResourceStrings.GetString(1582438022));
        SetItemType(typeof(PixelSnapIcon));
        // Reset overrides the item type set just above with the one matching the stored setting.
        Reset();
        DefaultSize = 1118;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
        => ResourceStrings2.PixelSnapName();

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
        => ResourceStrings2.PixelSnapCaption();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        // The flip must come before Reset, because Reset reads the new value. Reversing the order
        // would show the previous state's icon.
        AppSettings.GetSettings().PixelSnap = !AppSettings.GetSettings().PixelSnap;
        Reset();
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    public override void Reset()
    {
        // True selects PixelSnapIcon and false selects CheckerboardTestPattern. Visibility also
        // follows the setting, so turning snap off hides the item.
        Type iconType = AppSettings.GetSettings().PixelSnap
          ? typeof(PixelSnapIcon)
          : typeof(CheckerboardTestPattern);
        SetItemType(iconType);
        SKBitmap preview = AppSettings.GetSettings().PixelSnap
          ? TypeHelper.GetIcon(typeof(PixelSnapIcon), null)
          : TypeHelper.GetIcon(typeof(CheckerboardTestPattern), null);
        SetPreviewImage(preview);
        IsVisible(AppSettings.GetSettings().PixelSnap);
    }
}
