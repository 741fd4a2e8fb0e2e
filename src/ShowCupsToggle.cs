/*
 * Flips the ShowCups setting when the command changes, the same way the support collision toggle
 * handles its own setting. The toggle comes before Reset so the button reflects the new value.
 * Then each loaded model re-renders and a ChangedMessage is published. Reset takes its images from
 * TypeHelper.GetBitmap.
 */
using Axtra3D.Bridge.SDK;
using Axtra3D.Bridge.SDK.GUI;
using FAxtra3DGUIBase;
using FCore;
using FCore.objects;
using System;

[ImageAttribute(SettingsPage.View, "Cups can result in to high suction forces and poor surface finish. Consider adding extra drainage holes or a different orientation.", 0)]
internal sealed class ShowCupsToggle : CommandBase2
{
    public ShowCupsToggle() : base(EventText.ToggleCup)
    {
        // The button image and item type follow the setting; Reset sets both.
        SetItemType(typeof(SamplePreviewPainter));
        Reset();

        DefaultSize = 1037;
    }
    public override string Code()
    { return ResourceStrings2.ShowCupsToolTip(); }
    public override string Description() => ResourceStrings2.ShowCupsToolTipActive();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        AppSettings.GetSettingsState().ShowCups = !AppSettings.GetSettingsState().ShowCups; // Toggle the value.
        Reset();

        // Every loaded model runs its analysis again for the new cup visibility.
        foreach (RenderContext stl in AppSettings.Stls)
        {
            stl.RenderShadow();
        }
        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    public override void Reset()
    {
        SkiaSharp.SKBitmap img;
        // A false setting shows the PolygonShape bitmap, and true shows SamplePreviewPainter; the
        // item type follows the same choice.
        if (!AppSettings.GetSettingsState().ShowCups)
        {
            img = TypeHelper.GetBitmap(typeof(PolygonShape), null);
        }
        else
        {
            img = TypeHelper.GetBitmap(typeof(SamplePreviewPainter), null);
        }

        SetPreviewImage(img);

        SetItemType((!AppSettings.GetSettingsState().ShowCups) ? typeof(PolygonShape) : typeof(SamplePreviewPainter));
        IsVisible(AppSettings.GetSettingsState().ShowCups);
    }
}
