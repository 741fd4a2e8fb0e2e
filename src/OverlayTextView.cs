/*
 * Shows a text overlay as a bitmap placed against the bottom of its box, and it ignores all
 * pointer and key input. The text starts as the constructor argument. Once the view is active, the
 * text is rebuilt from the machine's overlay template, or from a localized default, filled in by a
 * ReportBuilder. This happens when the locale changes or a BoolOption message arrives with a false
 * value. The box size follows GetScale, and Draw re-renders the bitmap through Begin whenever
 * IsDirty is set.
 */
using System;
using SkiaSharp;

internal sealed class OverlayTextView : LayoutItem
{
    private ImageHolder _textBitmap;

    private bool _bAttributeChanged;
    private string _text;
    /// <summary>
    /// The types are listed in the same order as the profile and preview builder are passed to AddProvider.
    /// </summary>
    private ReportBuilder _textHardware = new(new Type[2]
    {
        typeof(FCore.pelleria.PrintProfile),
        typeof(PreviewBuilder)
    });

    /// <summary>
    /// FillColor receives the text color: RenderTextBitmap paints glyphs with it and Draw tints the
    /// texture with it.
    /// </summary>
    public OverlayTextView(string text, ModelView parent, SKColor defaultBackgroundColor, SKColor defaultTextColor, Theme profile)
        : base(parent)
    {
        SetAnchor(profile);
        _text = text;
        BorderColor = defaultBackgroundColor;
        FillColor = defaultTextColor;
        // Starting inactive makes OnHardwareProfileChanged return early, so the constructor text
        // stays until IsActive becomes true.
        IsActive = false;
        UpdateScale();
        Process();
        MessageBus.GetInstance().Subscribe<BoolOption>(OnPrinterModelChanged, Guid.Empty);
        MessageBus.GetInstance().Subscribe<LocaleChangedMessage>(OnLocaleChanged, Guid.Empty);
        MessageBus.GetInstance().Subscribe<ModelLoadedMessage>(OnSelectedProfileChanged, Guid.Empty);
        MessageBus.GetInstance().Subscribe<ModelUnloadedMessage>(OnSelectedProfileChanged, Guid.Empty);
    }

    private void OnPrinterModelChanged(BoolOption e)
    {
        // A true value is ignored; only a false value triggers a rebuild of the text.
        if (e.Value)
        {
            return;
        }
        OnHardwareProfileChanged();
    }

    private void OnLocaleChanged(LocaleChangedMessage _)
    {
        OnHardwareProfileChanged();
    }

    private void OnHardwareProfileChanged()
    {
        if (!IsActive)
        {
            return;
        }
        // A null, empty or whitespace template falls back to the localized default, so the overlay
        // always has text to process.
        string print3DOverlayText = SceneState.GetMachine().Display3DOverlayText;
        if (string.IsNullOrWhiteSpace(print3DOverlayText))
        {
            print3DOverlayText = GetDefaultPrintProfileString();
        }
        // Clearing first stops providers from earlier calls from piling up, since both are added
        // again on every rebuild.
        _textHardware.Clear();
        _textHardware.AddProvider(SceneState.GetPrintProfile());
        _textHardware.AddProvider(SceneState.previewBuilder);
        _textHardware.ProcessTemplate(print3DOverlayText);
        _text = _textHardware.GetText();
        Process();
    }

    private string GetDefaultPrintProfileString()
    {
        // Builds five lines joined by Environment.NewLine, each pairing a localized part with a
        // table string; the last line has no trailing newline.
        return $"{EncodedStringTable.LookupString(-2032575210)}{LocalizedStrings.ResourceText312()}{Environment.NewLine}" +
            $"{LocalizedStrings.ResourceText1202()}{EncodedStringTable.LookupString(-2032575106)}{Environment.NewLine}" +
            $"{LocalizedStrings.LocalizedText0012()}{EncodedStringTable.LookupString(-2032575166)}{Environment.NewLine}" +
            $"{LocalizedStrings.LocalizedText2513()}{EncodedStringTable.LookupString(-2032575069)}{Environment.NewLine}" +
            $"{LocalizedStrings.LocalizedText1222()}{EncodedStringTable.LookupString(-2032575074)}";
    }

    private void OnSelectedProfileChanged(ModelUnloadedMessage e)
    {

    }

    private void OnSelectedProfileChanged(ModelLoadedMessage e)
    {

    }

    public void UpdateScale()
    {
        // Without a Host the width and height stay as they were.
        if (Host == null)
        {
            return;
        }

        // For example, a scale of 1.5 gives a 450 by 150 box.
        var vsaFontSize = GetScale();
        Width = 300 * vsaFontSize;      //宽度
        Height = 100 * vsaFontSize;       //高度
        UpdateLayout();
    }

    public override void Begin()
    {
        // The new bitmap is rendered before the old holder is ended, so the previous texture stays
        // assigned until its replacement exists.
        var bitmap = RenderTextBitmap();
        _textBitmap?.End();
        _textBitmap = new ImageHolder(bitmap, EncodedStringTable.LookupString(-2032575000));
        IsDirty = false;
    }

    public override void Draw()
    {
        // Rendering is lazy: the texture is rebuilt only on the first Draw after IsDirty is set.
        if (IsDirty)
        {
            Begin();
        }

        DrawTexture(X, Y, Width, Height, Spacing + 0.9F, FillColor, _textBitmap, false);
    }

    public SKBitmap RenderTextBitmap()
    {
        // The bitmap matches the current box size, so UpdateScale must run before rendering for
        // the size to be current.
        var toreturn = DrawingHelpers.CreateBlankBitmap(Width, Height);
        var vsaFontSize = GetScale();
        const float offsetToLeftBorder = 4;
        using (var canvas = new SKCanvas(toreturn))
        {
            var color = FillColor;
            var textFont = ColorPalette.ResolveFont(_text);
            textFont.Size *= vsaFontSize;
            using (var paint = new SKPaint(textFont)
            {
                Color = color,
                Style = SKPaintStyle.Fill,
                SubpixelText = true,
                IsAntialias = true
            })
            {
                var textRect = new SKRect();
                paint.MeasureText(_text, ref textRect);
                // Wrapping width leaves a 4-unit margin on each side, e.g. a width of 300 wraps at
                // 292.
                var areasize = DrawingHelpers.MeasureWrappedText(textFont, _text, Width - 2 * offsetToLeftBorder);//计算可用区域的尺寸
                // Puts the bottom of the text block 4 units above the bottom edge; with height 100
                // and a block 40 high, the block spans 56 to 96.
                var verticaloffset = Height - offsetToLeftBorder - areasize.Height;//计算垂直的偏移量
                var testboundry = new SKRect(offsetToLeftBorder, verticaloffset, offsetToLeftBorder + areasize.Width, verticaloffset + areasize.Height);
                // Text is right-aligned inside a rectangle exactly as wide as the measured block,
                // starting 4 units from the left.
                DrawingHelpers.DrawWrappedText(canvas, textFont, _text,
                    new SKRect(offsetToLeftBorder, verticaloffset,
                        offsetToLeftBorder + areasize.Width, verticaloffset + areasize.Height),
                    FillColor, SKTextAlign.Right);
            }

            // Restores the size so the font from ResolveFont is left at its unscaled size after rendering.
            textFont.Size /= vsaFontSize;
        }

        return toreturn;
    }

    public override void End()
    {
        // Ends the current holder only if Begin has created one.
        if (_textBitmap != null)
        {
            _textBitmap.End();
        }
    }

    public override void OnFocusLost()
    {
        // Recomputes the box size from the current scale before processing again.
        UpdateScale();
        Process();
    }

    public override bool HitTest(int x, int y)
    {
        // Always returns false regardless of coordinates, like the other input handlers below.
        return false;
    }

    public override bool OnMouseDown(int x, int y)
    {
        return false;
    }

    public override bool OnDrag(int x, int y, int downCounter, bool isRerender = true)
    {
        return false;
    }

    public override void OnMouseMove(int x, int y)
    {
    }

    public override bool OnMouseUp(int x, int y)
    {
        return false;
    }

    public override bool OnKeyDown(FCore.fservices.KeyService.FKey key)
    {
        return false;
    }
}
