using System;
using System.Reflection;
using SkiaSharp;

/// <summary>
/// 信息界面
/// </summary>
/// <remarks>
/// 功能描述  
///  显示产品图标、版本号和版权信息
/// </remarks>
internal sealed class InfoScreen : ChartViewBase
{
    private IImageStyle image;
    private IDisplaySettings panel = AppHost.Factory.CreateDisplaySettings(null);
    private IDisplaySettings infos = AppHost.Factory.CreateDisplaySettings(null);
    private IToggleItem nextButton = AppHost.Factory.CreateToggleItem(ResourceStrings.GetString(1582481873), string.Empty);

    /// <summary>
    /// 使用SkiaSharp生成信息界面
    /// </summary>
    /// <param name="_args"></param>
    public InfoScreen(ItemEventArgs _args) : base(_args, ResourceStrings2.GetTitle(), true, true, false)
    {
        // The content is built before the debug message is shown. Because the base constructor has
        // already run, inherited members such as Model, layout and secondarySeries can be used
        // inside the builder.
        ActionStaterSetWithThumbnail();
        _args.DebugShow(string.Format(ResourceStrings.GetString(1582481864), ThemeConfig.GetTitleLabel()));
    }
    /// <summary>
    /// 生成图标和信息的组合
    /// </summary>
    private void ActionStaterSetWithThumbnail()
    {
        BuildChart(true);
        panel.ConfigureLight(2, true, 131f);
        panel.ConfigureLight(2, false, 100f);
        // If there is no icon bitmap, image stays null and is still passed to the panel together
        // with infos.
        if (ThemeConfig.GetIconBitmap() != null)
        {
            SKBitmap bitmap = ThemeConfig.GetIconBitmap();
            image = AppHost.Factory.CreateImage(bitmap.Width, bitmap.Height, bitmap, null, null);
        }

        infos.SetPalette(new float[] { 100f });
        infos.SetOptions(new object[] { ThemeConfig.GetTitleLabel() });
        infos.SetOptions(new object[] { ResourceStrings.GetString(1582503020) });
        infos.SetOptions(new object[] { string.Format(ResourceStrings.GetString(1582481912), GetVersion()) });
        infos.SetOptions(new object[] { ResourceStrings.GetString(1582503020) });
        infos.SetOptions(new object[] { GetCopyright() + DateTime.Now.Year.ToString() });
        infos.SetOptions(new object[] { ResourceStrings.GetString(1582503020) });
        nextButton.SetText(ThemeConfig.GetNextLabel());
        nextButton.SetWidth(100);
        nextButton.SetChecked(true);
        nextButton.Order(200);
        // The toggle is configured first and then added as the last entry of infos, after all the
        // text lines.
        infos.SetOptions(new object[] { nextButton });

        // 图标和信息
        panel.SetOptions(new object[] { image, infos });
        secondarySeries.IsLocked(false);
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { panel, layout });
    }
    /// <summary>
    /// The primary and secondary change notifications are overridden to do nothing.
    /// </summary>
    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
    }
    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }
    private string GetVersion()
    {
        return Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }
    private string GetCopyright()
    {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
        if (attributes.Length == 0)
        {
            return string.Empty;
        }
        return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
    }
}
