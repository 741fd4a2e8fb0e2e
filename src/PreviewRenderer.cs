/// <summary>
/// Lays out a list of drawable items in one vertical column and renders them to a SkiaSharp bitmap.
/// SetContent or SetText replaces the items and restores the width to the base width set in the
/// constructor. MeasureLayout then asks each item for its size, stacks the heights with padding and
/// row spacing, and may narrow the width to fit the widest item. RenderBitmap runs that measurement
/// first, fills the background with the theme's primary color, strokes a border when the border
/// width is positive, and draws each item in its row. Width is shared state: measuring can shrink
/// it, and only ResetLayout widens it again.
/// </summary>
internal sealed class PreviewRenderer {
    private SkiaSharp.SKColor borderColor;
    private int tag;
    public static bool verbose;
    private float spacing = 10f;
    private bool showBorder = true;
    private float borderWidth = 1f;
    private float padding = 10f;
    private float rowSpacing = 10f;
    private int width = 350;
    private int baseWidth = 350;
    public System.Collections.Generic.List<DrawableBase> Items = new System.Collections.Generic.List<DrawableBase>();

    /// <summary>
    /// Width and base width both start at the given width; the base width has no public setter, so
    /// it is the width every reset returns to.
    /// </summary>
    public PreviewRenderer(int width, SkiaSharp.SKColor borderColor, float borderWidth = 1f, float spacing = 10f) {
        SetWidth(width);
        SetBaseWidth(width);
        SetBorderColor(borderColor);
        SetBorderWidth(borderWidth);
        SetSpacing(spacing);
        SetShowBorder(true);
    }

    /// <summary>
    /// Primary is the background fill used by RenderBitmap; the secondary color is its opposite in
    /// each theme mode.
    /// </summary>
    public SkiaSharp.SKColor GetPrimaryColor() {
        if (ThemeConfig.DarkMode) {
            return SkiaSharp.SKColors.Black;
        }

        return SkiaSharp.SKColors.White;
    }

    public SkiaSharp.SKColor GetSecondaryColor() {
        if (ThemeConfig.DarkMode) {
            return SkiaSharp.SKColors.White;
        }

        return SkiaSharp.SKColors.Black;
    }

    public SkiaSharp.SKColor GetBorderColor() {
        return borderColor;
    }

    public void SetBorderColor(SkiaSharp.SKColor color) {
        borderColor = color;
    }

    public float GetSpacing() {
        return spacing;
    }

    public void SetSpacing(float value) {
        spacing = value;
    }

    public bool GetShowBorder() {
        return showBorder;
    }

    public void SetShowBorder(bool value) {
        showBorder = value;
    }

    public float GetBorderWidth() {
        return borderWidth;
    }

    public void SetBorderWidth(float value) {
        borderWidth = value;
    }

    public float GetPadding() {
        return padding;
    }

    public void SetPadding(float value) {
        padding = value;
    }

    public float GetRowSpacing() {
        return rowSpacing;
    }

    public void SetRowSpacing(float value) {
        rowSpacing = value;
    }

    public int GetWidth() {
        return width;
    }

    public void SetWidth(int value) {
        width = value;
    }

    private int GetBaseWidth() {
        return baseWidth;
    }

    private void SetBaseWidth(int value) {
        baseWidth = value;
    }

    public int GetTag() {
        return tag;
    }

    public void SetTag(int value) {
        tag = value;
    }

    /// <summary>
    /// The title row is always added, and the text and image rows only when not null, so rows
    /// appear in title, text, image order.
    /// </summary>
    public void SetContent(string title, SkiaSharp.SKBitmap icon, string text, SkiaSharp.SKBitmap image) {
        Items.Clear();
        ResetLayout();
        Items.Add(new IconLabel(title, icon));
        if (text != null) {
            Items.Add(new TextLabel(text));
        }

        if (image != null) {
            Items.Add(new BitmapPreviewItem(image));
        }
    }

    public void SetText(string text) {
        Items.Clear();
        ResetLayout();
        // A null or empty text leaves the list empty, which with default settings measures to a 20
        // by 10 bitmap.
        if (!string.IsNullOrEmpty(text)) {
            Items.Add(new TextLabel(text));
        }
    }

    private void ResetLayout() {
        // Restoring the base width matters because MeasureLayout may have narrowed it for the
        // previous content and never widens it.
        SetWidth(GetBaseWidth());
        foreach (DrawableBase item in Items) {
            item.CachedSize = SkiaSharp.SKSize.Empty;
        }
    }

    public SkiaSharp.SKSizeI MeasureLayout() {
        // Height is both paddings plus every item height plus one row spacing per gap; the loop
        // adds a spacing after each item and the line after the loop removes the last one. Two
        // items of 30 and 50 px with defaults give 20 + 40 + 60 - 10 = 110.
        float height = 2f * GetPadding();
        float maxWidth = 0f;
        foreach (DrawableBase item in Items) {
            // Items are measured while the width still holds its unshrunk value, and each item
            // receives this renderer.
            SkiaSharp.SKSize size = item.MeasureSize(this);
            height += size.Height + GetRowSpacing();
            maxWidth = System.Math.Max(maxWidth, size.Width);
        }

        height -= GetRowSpacing();
        // Shrinks only when the widest item is more than 10 px narrower than the current width.
        // For example, at width 350, padding 10 and a 200 px widest item, the width becomes 220.
        // With no items maxWidth stays 0, so an empty list shrinks to the two paddings.
        if (maxWidth < GetWidth() - 10) {
            SetWidth((int) (maxWidth + 2f * GetPadding()));
        }

        // The float height is truncated by the cast, so 110.7 becomes 110.
        return new SkiaSharp.SKSizeI(GetWidth(), (int) height);
    }

    public float GetContentWidth() {
        return GetWidth() - 2f * GetPadding();
    }

    public float GetBaseContentWidth() {
        return GetBaseWidth() - 2f * GetPadding();
    }

    public SkiaSharp.SKBitmap RenderBitmap() {
        // Measuring first fixes the final width, so contentWidth below is read after any shrink.
        SkiaSharp.SKSizeI size = MeasureLayout();
        SkiaSharp.SKBitmap bitmap = new SkiaSharp.SKBitmap(size.Width, size.Height, false);
        using (SkiaSharp.SKCanvas canvas = new SkiaSharp.SKCanvas(bitmap)) {
            canvas.Clear(GetPrimaryColor());
            if (GetBorderWidth() > 0f) {
                using (SkiaSharp.SKPaint paint = new SkiaSharp.SKPaint()) {
                    paint.IsAntialias = false;
                    paint.Style = SkiaSharp.SKPaintStyle.Stroke;
                    paint.Color = GetBorderColor();
                    paint.StrokeWidth = GetBorderWidth();
                    // The stroke is centered on the rectangle edge, so insetting by half the
                    // stroke width keeps it inside the bitmap; a width of 1 gives an inset of 0.5.
                    float inset = GetBorderWidth() / 2f;
                    canvas.DrawRect(inset, inset, size.Width - 2f * inset, size.Height - 2f * inset, paint);
                }
            }

            float top = GetPadding();
            float left = GetPadding();
            float contentWidth = GetContentWidth();
            foreach (DrawableBase item in Items) {
                float itemHeight = item.MeasureSize(this).Height;
                // The right edge, contentWidth plus padding, equals width minus padding, which
                // leaves one padding on each side.
                SkiaSharp.SKRect bounds = new SkiaSharp.SKRect(left, top, contentWidth + GetPadding(), top + itemHeight);
                item.Draw(this, canvas, bounds);
                // Advancing by height plus row spacing mirrors the sum in MeasureLayout, so each
                // row lands where the bitmap height was sized for it.
                top += GetRowSpacing() + itemHeight;
            }
        }

        return bitmap;
    }
}
