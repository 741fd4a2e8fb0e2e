using SkiaSharp;

internal sealed class ContentTextLabel : ContentItem
{
    private string text;

    public ContentTextLabel(string value)
    {
        SetText(value);
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public override void Draw(ContentPanel panel, SKCanvas canvas, SKRect bounds)
    {
        SKFont sKFont = ColorPalette.ResolveFont(GetText());
        SKPaint sKPaint = new SKPaint(sKFont);
        try
        {
            sKPaint.TextAlign = SKTextAlign.Left;
            sKPaint.IsAntialias = true;
            DrawingHelpers.DrawWrappedText(canvas, sKFont, GetText(), bounds, panel.GetForeground(), SKTextAlign.Left);
        }
        finally
        {
            sKPaint.Dispose();
        }
    }

    /// <summary>
    /// The first non-empty size is cached in MeasuredSize and returned from then on, even if the text or the
    /// panel width changes. An empty result is measured again on the next call.
    /// </summary>
    public override SKSize Measure(ContentPanel panel)
    {
        if (MeasuredSize != SKSize.Empty)
        {
            return MeasuredSize;
        }

        MeasuredSize = DrawingHelpers.MeasureWrappedText(ColorPalette.ResolveFont(GetText()), GetText(), panel.GetContentWidth());
        return MeasuredSize;
    }
}
