using System;
using System.Reflection;
using System.Windows.Forms;
using FTreeListObjects;

/// <summary>
///     启动画面
/// </summary>
internal sealed class SplashScreen : PanelBase
{
    /// <summary>
    /// 绘图区域
    /// </summary>
    private ColorBrush _area;

    /// <summary>
    /// 布局绘画区域
    /// </summary>
    private IFrameSettings _layout_canvas = AppStartup.notifier.CreateRuleSet(null);

    /// <summary>
    /// 布局显示区域
    /// </summary>
    private IFrameSettings _layout_show = AppStartup.notifier.CreateRuleSet(null);

    /// <summary>
    /// 文本框
    /// </summary>
    private IOptionItem _tbx_info = AppStartup.notifier.CreateNamedItem(EncodedStringTable.LookupString(-2032641168), string.Empty);

    /// <summary>
    /// The form name is set only after the layout is built, from the same ColorPalette.GetTitleLabel() value
    /// that is shown as the first text row.
    /// </summary>
    public SplashScreen(IPrintMachine form) : base(form, LocalizedStrings.qyh(), true, true, false)
    {
        InitControl();
        form.SetName(string.Format(EncodedStringTable.LookupString(-2032641207), ColorPalette.GetTitleLabel()));
    }

    /// <summary>
    /// 构造界面
    /// </summary>
    private void InitControl()
    {
        BuildButtons(true);
        _layout_canvas.ConfigureFloat(2, true, 131f);
        _layout_canvas.ConfigureFloat(2, false, 100f);
        // The picture cell exists only when ColorPalette.GetIconBitmap() returns a bitmap, sized to that
        // bitmap's own width and height; otherwise _area stays null and null is what goes into the
        // canvas row.
        if (ColorPalette.GetIconBitmap() != null)
        {
            var bitmap = ColorPalette.GetIconBitmap();
            _area = AppStartup.notifier.CreateImageBox(bitmap.Width, bitmap.Height, bitmap, null, null);
        }

        _layout_show.SetValues(new float[] { 100f });
        _layout_show.ApplyValues(new object[] { ColorPalette.GetTitleLabel() });
        _layout_show.ApplyValues(new object[] { EncodedStringTable.LookupString(-2032513257) });
        _layout_show.ApplyValues(new object[] { string.Format(EncodedStringTable.LookupString(-2032641191), GetAssemblyVersion()) });
        _layout_show.ApplyValues(new object[] { EncodedStringTable.LookupString(-2032513257) });
        _layout_show.ApplyValues(new object[] { GetAssemblyCopyright() + DateTime.Now.Year.ToString() });
        _layout_show.ApplyValues(new object[] { EncodedStringTable.LookupString(-2032513257) });

        _tbx_info.SetTitle(ColorPalette.GetNextLabel());
        _tbx_info.SetItemHeight(100);
        _tbx_info.SetFlag(true);
        _tbx_info.SetOrder(200);
        _layout_show.ApplyValues(new object[] { _tbx_info });

        // The canvas row takes the picture cell and then the text column, in that order.
        _layout_canvas.ApplyValues(new object[] { _area, _layout_show });
        ProgressControl.SetVisible(false);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { _layout_canvas, PreviewControl });
    }

    protected override void OnShown(object sender, EventArgs e)
    {

    }

    protected override void OnLoaded(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// 版本
    /// </summary>
    private string GetAssemblyVersion()
    {
        return Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    /// <summary>
    /// 版权
    /// </summary>
    private string GetAssemblyCopyright()
    {
        // Attributes inherited from base types are ignored; if several are present, the first is
        // used.
        var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);

        //If none found, return an empty string
        if (attributes.Length == 0)
        {
            return string.Empty;
        }

        //If more than one found, return the first one
        return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
    }
}
