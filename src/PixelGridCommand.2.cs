/*
 * Toggles the pixel grid overlay flag stored in the AppSettings view settings. RefreshState
 * derives the button's image, icon type and checked state from that one flag. The constructor
 * calls it after its own SetIcon, so the starting icon matches the stored flag rather than the
 * default one.
 */
using System;
using SkiaSharp;

[ImageAttribute(SettingsPage.View, "This command helps you to show the pixel grid over your build table. This helps you to align parts of your model precisely", 0)]
internal sealed class PixelGridCommand : CommandBase2
{
    public PixelGridCommand() : base(ResourceStrings.GetString(1582374257))
    {
        SetCaption(ResourceStrings.GetString(1582532669));
        SetDescription(ResourceStrings.GetString(1582442812));
        SetIcon(typeof(CheckerboardPainter));
        RefreshState();
        SortIndex = 1117;
    }

    public override string LabelText()
    {
        return ResourceStrings2.PixelGrid();
    }

    public override string ToolTipText()
    {
        return ResourceStrings2.PixelGridTooltip();
    }

    protected override void OnExecuted(EventArgs e)
    {
        base.OnExecuted(e);
        // The flag is read back from the shared view settings, so RefreshState and anything else
        // reading those settings sees the new value.
        AppSettings.GetViewSettings().ShowPixelGrid = !AppSettings.GetViewSettings().ShowPixelGrid;
        RefreshState();
        // After the flip, ViewRefresher is marked invalid and a ChangedMessage is published so
        // that listeners react to the new setting.
        ViewRefresher.IsValid = false;
        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    public override void RefreshState()
    {
        SKBitmap icon;
        if (!AppSettings.GetViewSettings().ShowPixelGrid)
        {
            icon = TypeHelper.LoadIcon(typeof(PixelGridOffIcon), null);
        }
        else
        {
            icon = TypeHelper.LoadIcon(typeof(CheckerboardPainter), null);
        }
        SetImage(icon);
        SetIcon(AppSettings.GetViewSettings().ShowPixelGrid ? typeof(CheckerboardPainter) : typeof(PixelGridOffIcon));
        SetChecked(AppSettings.GetViewSettings().ShowPixelGrid);
    }
}
