using Axtra3D.Bridge.SDK;
using Axtra3D.Bridge.SDK.GUI.Avalonia;
using Axtra3D.Bridge.SDK.Profile;
using FCore.pelleria;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;

/// <summary>
/// 3.1.r3 class to show critical build areas or not.
/// </summary>
[ImageAttribute(SettingsPage.View, "With the critical surface preview you can quickly enable or disable the visibilty of critical build area's on your parts. You can find this setting also in the configuration window.", 0)]
internal sealed class CriticalSurfacePreview : CommandBase2
{
    #region - data members  -

    private int previewStep;

    #endregion

    #region - constructors -

    public CriticalSurfacePreview() : base("Critical Surface Area")
    {
        SetLabel("GraphicsPreview");
        SetTooltip("GraphicsPreview_256_Off");
        SetItemType(typeof(CriticalSurfaceSupportPlacer));
        UpdateIcon();
    }

    #endregion

    #region - properties  -

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetTitle()
    { return ResourceStrings2.CriticalSurfaceTitle(); }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
    { return ResourceStrings2.CriticalSurfaceDescription(); }
    #endregion

    #region - methods -

    protected override void OnExecute(EventArgs e)
    {
        base.OnExecute(e);
        // The flag is toggled before UpdateIcon so the icon, item type and visibility reflect the
        // new state. The change message is published afterwards.
        AppSettings.GetSettings().DrawCriticalArea = !AppSettings.GetSettings().DrawCriticalArea;
        UpdateIcon();

        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }

    /// <summary>
    /// Update the editor item.
    /// </summary>
    public override void UpdateIcon()
    {
        SkiaSharp.SKBitmap bc;
        if (AppSettings.GetSettings().DrawCriticalArea == false)
        {
            bc = TypeHelper.GetIcon(typeof(ReticleGlyph), null);
        }
        else
        {
            bc = TypeHelper.GetIcon(typeof(CriticalSurfaceSupportPlacer), null);
        }

        SetPreviewImage(bc);
        SetItemType(AppSettings.GetSettings().DrawCriticalArea ? typeof(CriticalSurfaceSupportPlacer) : typeof(ReticleGlyph));
        // The item is visible only while the critical area is drawn.
        IsVisible(AppSettings.GetSettings().DrawCriticalArea);
    }

    public int GetPreviewStep()
    {
        // A collapsed item reports step 0. The stored step is kept for when it is expanded again.
        if (!IsExpanded())
        {
            return 0;
        }

        return previewStep;
    }

    public void SetPreviewStep(int i)
    {
        previewStep = i;
    }

    #endregion
}
