/// <summary>
/// Builds a vertical stack of content items and renders it to a bitmap. SetContent or SetText
/// replaces the items and restores the base width. MeasureSize then adds up the item heights and
/// may shrink the width to fit the widest item. Render calls MeasureSize first, so the bitmap size
/// and the drawing width come from one pass, and then paints the background, an optional border and
/// each item in list order. Width is shared state: each measure that finds narrower content lowers
/// it, and only ResetLayout brings back the constructor's value.
/// </summary>
internal sealed class ContentPanel
{
    public static bool UseDarkTheme;

    private SkiaSharp.SKColor borderColor;
    private float padding = 10f;
    private bool visible = true;
    private float borderWidth = 1f;
    private float margin = 10f;
    private float spacing = 10f;
    private int width = 350;
    private int baseWidth = 350;

    private int currentIndex;

    public System.Collections.Generic.List<ContentItem> Items = new System.Collections.Generic.List<ContentItem>();

    private long timestamp;

    /// <summary>
    /// The width is stored as both the current and the base width, so ResetLayout can undo any
    /// later shrinking by MeasureSize.
    /// </summary>
    public ContentPanel(int width, SkiaSharp.SKColor borderColor, float borderWidth = 1f, float padding = 10f)
    {
        this.SetWidth(width);
        this.SetBaseWidth(width);
        this.SetBorderColor(borderColor);
        this.SetBorderWidth(borderWidth);
        this.SetPadding(padding);
        this.SetVisible(true);
    }

    /// <summary>
    /// The background depends on ColorPalette.UseDarkMode: black when it is set, white otherwise.
    /// GetForeground returns the opposite colour, so text keeps its contrast.
    /// </summary>
    public SkiaSharp.SKColor GetBackground()
    {
        if (ColorPalette.UseDarkMode)
        {
            return SkiaSharp.SKColors.Black;
        }
        return SkiaSharp.SKColors.White;
    }

    public SkiaSharp.SKColor GetForeground()
    {
        if (ColorPalette.UseDarkMode)
        {
            return SkiaSharp.SKColors.White;
        }
        return SkiaSharp.SKColors.Black;
    }

    public SkiaSharp.SKColor GetBorderColor()
    {
        return this.borderColor;
    }

    public void SetBorderColor(SkiaSharp.SKColor value)
    {
        this.borderColor = value;
    }

    public float GetPadding()
    {
        return this.padding;
    }

    public void SetPadding(float value)
    {
        this.padding = value;
    }

    public bool IsVisible()
    {
        return this.visible;
    }

    public void SetVisible(bool value)
    {
        this.visible = value;
    }

    public float GetBorderWidth()
    {
        return this.borderWidth;
    }

    public void SetBorderWidth(float value)
    {
        this.borderWidth = value;
    }

    public float GetMargin()
    {
        return this.margin;
    }

    public void SetMargin(float value)
    {
        this.margin = value;
    }

    public float GetSpacing()
    {
        return this.spacing;
    }

    public void SetSpacing(float value)
    {
        this.spacing = value;
    }

    public int GetWidth()
    {
        return this.width;
    }

    public void SetWidth(int value)
    {
        this.width = value;
    }

    private int GetBaseWidth()
    {
        return this.baseWidth;
    }

    private void SetBaseWidth(int value)
    {
        this.baseWidth = value;
    }

    public int GetCurrentIndex()
    {
        return this.currentIndex;
    }

    public void SetCurrentIndex(int value)
    {
        this.currentIndex = value;
    }

    /// <summary>
    /// Replaces all items in this order: the icon label always comes first, then the text label
    /// when text is not null (an empty string still adds one), then the bitmap when image is not
    /// null.
    /// </summary>
    public void SetContent(string name, SkiaSharp.SKBitmap icon, string text, SkiaSharp.SKBitmap image)
    {
        this.Items.Clear();
        this.ResetLayout();
        this.Items.Add(new ContentIconLabel(name, icon));
        if (text != null)
        {
            this.Items.Add(new ContentTextLabel(text));
        }
        if (image != default(SkiaSharp.SKBitmap))
        {
            this.Items.Add(new BitmapElement(image));
        }
    }

    /// <summary>
    /// Unlike SetContent, both null and empty text leave the panel with no items, and MeasureSize
    /// then sizes it from the margins alone.
    /// </summary>
    public void SetText(string text)
    {
        this.Items.Clear();
        this.ResetLayout();
        if (!string.IsNullOrEmpty(value: text))
        {
            this.Items.Add(new ContentTextLabel(text));
        }
    }

    /// <summary>
    /// Restores the base width so an earlier shrink does not carry over, and sets each item's MeasuredSize
    /// to empty.
    /// </summary>
    private void ResetLayout()
    {
        this.SetWidth(this.GetBaseWidth());
        foreach (ContentItem item in this.Items)
        {
            SkiaSharp.SKSize emptySize = SkiaSharp.SKSize.Empty;
            item.MeasuredSize = emptySize;
        }
    }

    /// <summary>
    /// Height is twice the margin plus each item's height plus one spacing between neighbours. With
    /// margin 10, spacing 10 and items 20 and 30 high, the total goes 20, then 50, then 90, and
    /// dropping the trailing spacing gives 80.
    /// </summary>
    public SkiaSharp.SKSizeI MeasureSize()
    {
        float totalHeight = 2f * this.GetMargin();
        float maxWidth = float.MinValue;
        foreach (ContentItem item in this.Items)
        {
            SkiaSharp.SKSize itemSize = item.Measure(this);
            totalHeight += itemSize.Height + this.GetSpacing();
            maxWidth = System.Math.Max(val1: maxWidth, val2: itemSize.Width);
        }
        // Removes the spacing added after the last item; with no items this leaves 2 × margin −
        // spacing, which is 10 with the defaults.
        totalHeight -= this.GetSpacing();
        // Shrinks only when there are items and the widest is more than 10 below the current
        // width. At width 350, a widest item of 200 sets the width to 220, while an item 345 wide
        // leaves it at 350. The Count check keeps float.MinValue from ever being used as a width.
        if (this.Items.Count > 0 && maxWidth < (float)(this.GetWidth() - 10))
        {
            this.SetWidth((int)(maxWidth + 2f * this.GetMargin()));
        }
        return new SkiaSharp.SKSizeI(width: this.GetWidth(), height: (int)totalHeight);
    }

    public float GetContentWidth()
    {
        return (float)this.GetWidth() - 2f * this.GetMargin();
    }

    /// <summary>
    /// Uses the base width, not the current one, so shrinking in MeasureSize does not change it.
    /// </summary>
    public float GetContentHeight()
    {
        return (float)this.GetBaseWidth() - 2f * this.GetMargin();
    }

    /// <summary>
    /// The returned bitmap is not disposed here; the caller owns it.
    /// </summary>
    public SkiaSharp.SKBitmap Render()
    {
        // Measuring first sets the final width, so GetContentWidth and the item measures in the
        // loop below use the possibly shrunk width.
        SkiaSharp.SKSizeI size = this.MeasureSize();
        SkiaSharp.SKBitmap skbitmap = new SkiaSharp.SKBitmap(width: size.Width, height: size.Height, isOpaque: false);
        using (SkiaSharp.SKCanvas skcanvas = new SkiaSharp.SKCanvas(bitmap: skbitmap))
        {
            skcanvas.Clear(color: this.GetBackground());
            if (this.GetBorderWidth() > 0f)
            {
                using (SkiaSharp.SKPaint skpaint = new SkiaSharp.SKPaint())
                {
                    skpaint.IsAntialias = false;
                    skpaint.Style = SkiaSharp.SKPaintStyle.Stroke;
                    skpaint.Color = this.GetBorderColor();
                    skpaint.StrokeWidth = this.GetBorderWidth();
                    // The rectangle is inset by half the stroke so the whole stroke falls inside
                    // the bitmap; with a stroke of 1 it runs from 0.5 to size − 0.5.
                    float halfStroke = this.GetBorderWidth() / 2f;
                    skcanvas.DrawRect(x: halfStroke, y: halfStroke, w: (float)size.Width - 2f * halfStroke, h: (float)size.Height - 2f * halfStroke, paint: skpaint);
                }
            }
            float y = this.GetMargin();
            float x = this.GetMargin();
            float itemHeight = 0f;
            float contentWidth = this.GetContentWidth();
            foreach (ContentItem item in this.Items)
            {
                SkiaSharp.SKSize itemSize = item.Measure(this);
                itemHeight = itemSize.Height;
                // Each item gets the full content width, from the left margin to width − margin,
                // and its own measured height.
                SkiaSharp.SKRect rect = new SkiaSharp.SKRect(left: x, top: y, right: contentWidth + this.GetMargin(), bottom: y + itemHeight);
                item.Draw(this, skcanvas, rect);
                // Advances by height plus spacing, the same step MeasureSize used, so the last
                // item ends exactly one margin above the bottom edge.
                y += this.GetSpacing() + itemHeight;
            }
        }
        return skbitmap;
    }
}
