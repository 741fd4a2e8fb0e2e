/*
 * A toggle command for the live support helper setting. Each trigger flips the setting, Reset
 * matches the icon, item type and visibility to the new value, and a ChangedMessage goes to the
 * event bus.
 */
using System;
using SkiaSharp;

[ImageAttribute(SettingsPage.View, "The live support helper guides you in placing supports. It shows you a live preview of the support to place.", 0)]
internal sealed class LiveSupportCommand : CommandBase2
{
    public LiveSupportCommand()
        : base(ResourceStrings.GetString(1582376266))
    {
        SetLabel(ResourceStrings.GetString(1582558839));
        SetTooltip(ResourceStrings.GetString(1582449187));
        SetItemType(typeof(CircleSketch));
        // Reset replaces the item type set above, so the initial look follows the stored setting.
        Reset();
    }

    public override string Code()
    {
        return ResourceStrings2.LiveSupportCode();
    }

    public override string Description()
    {
        return ResourceStrings2.LiveSupportKey();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The setting is flipped before Reset, which reads it for every choice it makes.
        AppSettings.GetSettings().LiveSupportHelp = !AppSettings.GetSettings().LiveSupportHelp;
        Reset();
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
    }

    /// <summary>
    /// On shows CircleSketch and off shows CrossSymbol, for both the preview image and the item
    /// type; the setting is also passed to IsVisible.
    /// </summary>
    public override void Reset()
    {
        SKBitmap image;
        if (AppSettings.GetSettings().LiveSupportHelp)
        {
            image = TypeHelper.GetIcon(typeof(CircleSketch), null);
        }
        else
        {
            image = TypeHelper.GetIcon(typeof(CrossSymbol), null);
        }
        base.SetPreviewImage(image);
        Type actionImage;
        if (AppSettings.GetSettings().LiveSupportHelp)
        {
            actionImage = typeof(CircleSketch);
        }
        else
        {
            actionImage = typeof(CrossSymbol);
        }
        SetItemType(actionImage);
        base.IsVisible(AppSettings.GetSettings().LiveSupportHelp);
    }
}
