/*
 * Toggles the DrawPrintibility view setting, which the attribute text ties to highlighting
 * under-supported areas of a model. RefreshState sets the image, icon and checked state from that
 * flag, and the constructor calls it so the starting icon matches. Unlike the pixel grid toggle,
 * each execution invalidates every model's RenderContext before publishing a ChangedMessage.
 */
using System;
using FCore.objects;
using SkiaSharp;

[ImageAttribute(SettingsPage.View, "With the printability command you can detect and view under supported area's. They will highlight with a color different on your model. This is a coarse method to see if your model has enough supports.", 0)]
internal sealed class PrintabilityCommand : CommandBase2
{
    public PrintabilityCommand() : base(ResourceStrings.GetString(1582376743))
    {
        SetCaption(ResourceStrings.GetString(1582439488));
        SetDescription(ResourceStrings.GetString(1582439528));
        SetIcon(typeof(PrintabilityIcon));
        RefreshState();
    }

    public override string LabelText()
    {
        return ResourceStrings2.Printability();
    }

    public override string ToolTipText()
    {
        return ResourceStrings2.PrintabilityTooltip();
    }

    protected override void OnExecuted(EventArgs e)
    {
        base.OnExecuted(e);
        AppSettings.GetViewSettings().DrawPrintibility = !AppSettings.GetViewSettings().DrawPrintibility;
        RefreshState();
        // Each model in AppSettings.Models is invalidated after the flip and before listeners are
        // notified, so every model is marked for the new setting.
        foreach (RenderContext obj in AppSettings.Models)
        {
            obj.Invalidate();
        }
        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    public override void RefreshState()
    {
        SKBitmap icon;
        // The flag selects the on or off icon both as a loaded bitmap and as an icon type, and the
        // same flag sets the checked state, so all three agree.
        if (!AppSettings.GetViewSettings().DrawPrintibility)
        {
            icon = TypeHelper.LoadIcon(typeof(PrintabilityOffIcon), null);
        }
        else
        {
            icon = TypeHelper.LoadIcon(typeof(PrintabilityOnIcon), null);
        }
        SetImage(icon);
        SetIcon(AppSettings.GetViewSettings().DrawPrintibility ? typeof(PrintabilityOnIcon) : typeof(PrintabilityOffIcon));
        SetChecked(AppSettings.GetViewSettings().DrawPrintibility);
    }
}
