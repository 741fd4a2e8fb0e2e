/*
 * Toggles whether critical minima are shown by flipping the shared ShowZMinima setting. OnChanged
 * flips the flag, and Reset then sets the preview image, item type and visibility from the new
 * value. After that, every mesh context redraws its shadow and a ChangedMessage is published.
 * Reset reads the setting on each call, so the icon matches whatever value is current when it
 * runs.
 */
using System;
using SkiaSharp;
using FCore.objects;


[Image(SettingsPage.View,
                "Each support algorithm uses a different filtering for critical minima and some minima might become unsupported in the proces. In order to view critical minima after a model is supported you can use this  toggle. ",
                0)]
internal sealed class MinimaViewToggle : CommandBase2
{
    public MinimaViewToggle() : base(ResourceStrings.GetString(1582374200))
    {
        this.SetLabel(ResourceStrings.GetString(1582453473));
        this.SetTooltip(ResourceStrings.GetString(1582442900));
        SetItemType(typeof(SetViewCriticalMinimaIcon));
        // Reset replaces the item type set just above with the one matching the current setting.
        Reset();
    }
    public override string Code()
    {
        return ResourceStrings2.CriticalMinima();
    }
    public override string Description()
    {
        return ResourceStrings2.ShowCriticalMinimaToolTip();
    }
    protected override void OnChanged(EventArgs arg)
    {
        base.OnChanged(arg);
        // The flag must flip before Reset and RenderShadow run, since both read it.
        AppSettings.SettingNode().ShowZMinima = !AppSettings.SettingNode().ShowZMinima;
        Reset();
        foreach (RenderContext f in AppSettings.ListFStl)
        {
            f.RenderShadow();
        }

        EventBus.Instance().Publish<ChangedMessage>(new ChangedMessage(true,false,false,false,false,true));
    }

    public override void Reset()
    {
        SKBitmap img;

        if (!AppSettings.SettingNode().ShowZMinima)
        {
            img = TypeHelper.Default(typeof(SetViewZeroMinimaButton));
        }
        else
        {
            img = TypeHelper.Default(typeof(SetViewCriticalMinimaIcon));
        }
        SetPreviewImage(img);
        Type iconType = AppSettings.SettingNode().ShowZMinima ? typeof(SetViewCriticalMinimaIcon) : typeof(SetViewZeroMinimaButton);
        SetItemType(iconType);
        IsVisible(AppSettings.SettingNode().ShowZMinima);
    }
}
