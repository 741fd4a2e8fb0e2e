/*
 * Lets the user set up a grid of circular holes over the machine's build area and shows a scaled
 * preview of it. Every slider change calls UpdateHolesSetting, which redraws the whole preview
 * from the current control values. ApplyChanges passes the same values to the machine's
 * GenerateInkjetSupports and shows any message it returns as an error. The constructor builds the
 * layout, registers the handlers and then sets starting values derived from the machine size.
 */
using FCore;
using FCore.pelleria;
using SkiaSharp;
using System;

internal sealed class LedGridPreviewPanel : PanelBase
{
    private Machine machine;
    private IFrameSettings flayout = AppStartup.Controls.CreateRuleSet(null);
    private ColorBrush HolesPBox = AppStartup.Controls.CreateImageBox(250, 250, null, null, null);
    private LabelControl raster = AppStartup.Controls.CreateGroup(LocalizedStrings.rft(), null);
    private IFrameSettings tlayout = AppStartup.Controls.CreateRuleSet(null);
    /// <summary>
    /// Read as the hole diameter, in the same units as the machine size; it defaults to 5 within
    /// 0.1 to 1000.
    /// </summary>
    private IFloatSettings diameterSlider = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032651899), 5f, 0.1f, 1000f, 1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
    private CheckBoxInput nCheckBox = AppStartup.Controls.CreateTextItem(EncodedStringTable.LookupString(-2032651883), LocalizedStrings.qzb(), true, string.Empty);
    /// <summary>
    /// pro2 is read as a margin, which ApplyChanges passes on but the preview ignores. pro3 and
    /// pro4 are truncated to the column and row counts, and pro5 and pro6 give the column and row
    /// spacing.
    /// </summary>
    private IFloatSettings pro2 = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032651799), 8f, 0.1f, 1000f, 1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
    private IFloatSettings pro3 = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032651784), 8f, 1f, 1000f, 1f, EncodedStringTable.LookupString(-2032513267), string.Empty);
    private IFloatSettings pro4 = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032651825), 5f, 1f, 1000f, 1f, EncodedStringTable.LookupString(-2032513267), string.Empty);
    private IFloatSettings pro5 = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032651810), 10f, 1f, 1000f, 1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
    private IFloatSettings pro6 = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032652242), 10f, 1f, 1000f, 1f, EncodedStringTable.LookupString(-2032500861), string.Empty);

    public LedGridPreviewPanel(IPrintMachine parent, Machine m) : base(parent, LocalizedStrings.LocalizedText2032494431(), true, true, false)
    {
        machine = m;
        initGui();

        pro3.AddChanged(prop_PropertyChanged);
        pro4.AddChanged(prop_PropertyChanged);
        pro6.AddChanged(prop_PropertyChanged);
        pro5.AddChanged(prop_PropertyChanged);
        pro2.AddChanged(prop_PropertyChanged);
        diameterSlider.AddChanged(prop_PropertyChanged);

        // Starting values follow the machine size with 10 columns: a 150 by 100 machine gets
        // margin 10, column spacing 15, (int)(100 / 150 * 10) = 6 rows and row spacing 15. pro3 is
        // set before pro5 and pro4 read it, and pro6 copies pro5.
        pro2.SetWidth((float)m.SizeX / 15);
        pro3.SetWidth(10);
        pro5.SetWidth((float)m.SizeX / pro3.GetWidth());
        pro4.SetWidth((int)((float)m.SizeY/(float)m.SizeX*pro3.GetWidth()));
        pro6.SetWidth(pro5.GetWidth());
    }
    private void initGui()
    {
        BuildButtons(true);
        tlayout.SetValues(new float[] { 60, 40 });
        tlayout.ApplyValues(new object[] { LocalizedStrings.LocalizedText3123(), diameterSlider });
        tlayout.ApplyValues(new object[] { nCheckBox });
        tlayout.ApplyValues(new object[] { LocalizedStrings.ResourceText106(), pro2 });
        tlayout.ApplyValues(new object[] { LocalizedStrings.ResourceText099() + EncodedStringTable.LookupString(-2032652226), pro3 });
        tlayout.ApplyValues(new object[] { LocalizedStrings.ResourceText099() + EncodedStringTable.LookupString(-2032652233), pro4 });
        tlayout.ApplyValues(new object[] { LocalizedStrings.ResourceText101() + EncodedStringTable.LookupString(-2032652226), pro5 });
        tlayout.ApplyValues(new object[] { LocalizedStrings.ResourceText101() + EncodedStringTable.LookupString(-2032652233), pro6 });

        pro3.SetLayer(0);
        pro4.SetLayer(0);

        raster.SetGroupContent(tlayout);
        flayout.SetValues(new float[] { 60, 40 });
        flayout.ApplyValues(new object[] { raster, HolesPBox });

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { flayout, PreviewControl });

    }

    private void prop_PropertyChanged(object? sender, EventArgs e)
    {
        UpdateHolesSetting();

    }
    private void UpdateHolesSetting()
    {
        const float max = 244;
        // Scales the machine width to 244 pixels: a 200 by 100 machine gives scale 1.22 and a 244
        // by 122 bitmap.
        var scale1 = max / machine.SizeX;
        var width = (int)(machine.SizeX * scale1);
        var height = (int)(machine.SizeY * scale1);

        bool active = nCheckBox.IsBoxChecked();
        int colpitch = (int)pro3.GetWidth();
        int rowpitch = (int)pro4.GetWidth();
        float margin = pro2.GetWidth();
        float colp = pro5.GetWidth();
        float rowp = pro6.GetWidth();
        float dia = diameterSlider.GetWidth();
        var shotbmp = new SKBitmap(width, height, false);
        using var shotcanvas = new SKCanvas(shotbmp);
        // When the grid is switched off or a count is below one, the preview stays plain gray.
        shotcanvas.Clear(SKColors.Gray);
        if (active)
        {
            if (colpitch > 0 && rowpitch > 0)
            {
                using var paint = new SKPaint() { Style = SKPaintStyle.Fill, Color = SKColors.White, IsAntialias = true };
                using var paint2 = new SKPaint() { Style = SKPaintStyle.Stroke, Color = SKColors.Black, IsAntialias = true };

                // Centres the grid. The span from the first to the last hole centre is (count - 1)
                // * spacing, and half the diameter is taken off so x and y mark each circle's
                // top-left corner. With width 200, 10 columns, spacing 20 and diameter 5, the
                // corners start at 7.5 and the centres run from 10 to 190.
                var usemargin = (machine.SizeX - (colpitch - 1) * colp)/2 - dia / 2;
                var gapmargin = (machine.SizeY - (rowpitch - 1) * rowp) / 2 - dia / 2;
                for (int c = 0; c < colpitch; c++)
                    for (int r = 0; r < rowpitch; r++)
                    {
                        var x = usemargin + c * colp;
                        var y = gapmargin + r * rowp;
                        // The radius in pixels. Adding it to the scaled corner gives the centre,
                        // where each circle is filled white and then outlined in black.
                        var real = dia / 2 * scale1;
                        shotcanvas.DrawCircle(x * scale1 + real, y * scale1 + real, real, paint);
                        shotcanvas.DrawCircle(x * scale1 + real, y * scale1 + real, real, paint2);
                    }
            }
        }


        // The preview goes onto a canvas 5 percent larger, offset by 2.5 percent on each axis and
        // framed in black. For example, 244 by 122 becomes 256 by 128, with offsets of 6.1 and
        // 3.05 pixels.
        var zoomeer = new SKBitmap((int)(machine.SizeX * scale1 *1.05f), (int)(machine.SizeY * scale1 * 1.05f),false);
        using var zocvs = new SKCanvas(zoomeer);

        using var p = new SKPaint() { FilterQuality = SKFilterQuality.High, IsAntialias = true };
        zocvs.DrawBitmap(shotbmp, new SKPoint((float)(machine.SizeX * 0.025f * scale1), (float)(machine.SizeY * 0.025f * scale1)), p);

        p.Style = SKPaintStyle.Stroke;
        p.Color = SKColors.Black;
        zocvs.DrawRect((float)(machine.SizeX * 0.025f * scale1), (float)(machine.SizeY * 0.025f * scale1), (float)(machine.SizeX * scale1), (float)(machine.SizeY * scale1), p);

        // Only the intermediate bitmap is disposed here; the framed one goes to HolesPBox.
        shotbmp.Dispose();
        HolesPBox.SetBitmap(zoomeer);
    }

    protected override void OnInitialized(object? sender, EventArgs e)
    {
    }

    protected override void ApplyChanges(object? sender, EventArgs e)
    {
        bool active = nCheckBox.IsBoxChecked();
        int colpitch = (int)pro3.GetWidth();
        int rowpitch = (int)pro4.GetWidth();
        float margin = pro2.GetWidth();
        float colp = pro5.GetWidth();
        float rowp = pro6.GetWidth();
        float dia = diameterSlider.GetWidth();
        var msg = machine.GenerateInkjetSupports(active, dia, colpitch, rowpitch, margin, colp, rowp);
        // A non-empty result is shown as an error; null or empty shows nothing.
        if (!string.IsNullOrEmpty(msg))
        {
            AppStartup.GetErrorLogger().ShowError(msg);
        }
    }
}
