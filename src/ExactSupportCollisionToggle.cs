/*
 * Flips the exact part-to-support collision setting when the command changes, then brings the
 * button and every loaded model in line with it. OnChanged inverts the shared setting first and
 * only then calls Reset, so Reset reads the new value. Reset picks the preview image and item type
 * from that setting and passes it to IsVisible. After the models re-render, a ChangedMessage is
 * published on the event bus.
 */
using Axtra3D.Bridge.SDK;
using Axtra3D.Bridge.SDK.GUI;
using FAxtra3DGUIBase;
using FCore;
using FCore.objects;
using System;
using System.Linq;

[ImageAttribute(SettingsPage.View, "This command allows you to toggle the exact calculation of intersections from support structures with your part. For larger parts this calculation will be slower and can also be used from the 'print checks' command to run it just before printing.", 0)]
internal sealed class ExactSupportCollisionToggle : CommandBase2
{
    public ExactSupportCollisionToggle() : base(EventText.ToggleCalculatePartInterfaceCheck)
    {
        SetItemType(typeof(ToggleCalculatePartInterfaceCheck));
        Reset();
        DefaultSize = 1042;
    }
    public override string Code()
    { return ResourceStrings2.ExactSupportCollisionToolTip(); }
    public override string Description() => ResourceStrings2.ExactSupportCollisionToolTipActive();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // Example: false becomes true, so Reset picks the ToggleCalculatePartInterfaceCheck icon
        // and type and calls IsVisible(true).
        AppSettings.GetSettingsState().CalculateExactPartSupportCollision = !AppSettings.GetSettingsState().CalculateExactPartSupportCollision;
        Reset();

        // Each loaded model runs its analysis again with the changed setting; with no
        // models loaded only the message below goes out.
        foreach (RenderContext stl in AppSettings.Stls)
        {
            stl.RenderShadow();
        }
        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    public override void Reset()
    {
        // Both branches read the same setting, so the image and the item type always come from the
        // same type.
        SkiaSharp.SKBitmap img;
        if (!AppSettings.GetSettingsState().CalculateExactPartSupportCollision)
        {
            // A false setting uses the GridDemoPage icon.
            img = TypeHelper.GetIcon(typeof(GridDemoPage), null);
        }
        else
        {
            img = TypeHelper.GetIcon(typeof(ToggleCalculatePartInterfaceCheck), null);
        }

        SetPreviewImage(img);

        SetItemType((!AppSettings.GetSettingsState().CalculateExactPartSupportCollision) ? typeof(GridDemoPage) : typeof(ToggleCalculatePartInterfaceCheck));
        IsVisible(AppSettings.GetSettingsState().CalculateExactPartSupportCollision);
    }
}
