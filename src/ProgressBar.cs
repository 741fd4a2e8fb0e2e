/*
 * Shows a progress bar as one texture: a rounded fill, optional text, a track and a white fill bar
 * are painted into a Skia bitmap, which is wrapped in a GlTexture and drawn as a single rectangle.
 * SetProgress stores text, value and maximum and calls Finish, and whenever isDirty is set the
 * next Draw runs Begin, which renders a new bitmap and replaces the texture. The bar starts
 * non-interactive, so Draw and ContainsPoint return early until isInteractive becomes true.
 */
using System;
using FCore.fservices.KeyService;
using SkiaSharp;

internal sealed partial class ViewProgressBar : LayoutElement
{
    GlTexture texture;
    EventHandler clickHandler;

    #region Progress
    public string Text;
    public int Value;
    /// <summary>
    /// Used as the float divisor for the fill width, so a zero maximum yields infinity or NaN
    /// before the clamp.
    /// </summary>
    int maximum;
    #endregion

    public ViewProgressBar(EventHandler handler, Container owner, SKColor fill, SKColor border, AnchorPosition anchor)
        : base(owner)
    {
        SetAnchor(anchor);
        fillColor = fill;
        borderColor = border;
        clickHandler = handler;

        // Starts non-interactive, which makes Draw and ContainsPoint return early.
        isInteractive = false;
        UpdateLayout3();
        Finish();
    }

    public void UpdateLayout3()
    {
        if (container is null)
            return;

        // Width is a third of the container's view width but at least 400 scaled units; a view of
        // 900 at scale 1 gives max(300, 400) = 400. Height is a fixed 40 scaled units.
        width = Math.Max((float)(container.ViewWidth() / 3), 400f * GetScale());
        height = 40f * GetScale();
        UpdateLayout();
    }

    public override void Begin()
    {
        var bitmap = RenderBar();

        // The previous texture is suspended before a new one takes its place.
        if (texture is not null)
        {
            texture.Suspend();
            texture = new GlTexture(bitmap, ResourceStrings.GetString(1582417221));
        }
        else
            texture = new GlTexture(bitmap, ResourceStrings.GetString(1582417221));

        isDirty = false;
    }

    public void SetProgress(string text, int value, int max)
    {
        Text = text;
        Value = value;
        maximum = max;

        Finish();
    }

    public override void Draw()
    {
        if (!isInteractive)
            return;

        if (isDirty)
            Begin();

        // Layout is refreshed on every frame before drawing, and the border is drawn 0.9 wider
        // than borderWidth.
        UpdateLayout();
        DrawRect(x, y, width, height, borderWidth + 0.9f, borderColor, texture);
    }

    public SKBitmap RenderBar()
    {
        // Text takes the border color.
        SKColor textColor = borderColor;
        var textFont = ThemeConfig.ResolveFont(Text);
        float rounding = GetPadding();
        float scale = GetScale();
        // The font size is multiplied by the scale for this render and divided back just before
        // returning.
        textFont.Size *= scale;

        var bitmap = BitmapHelpers.CreateBitmap(width, height);
        using (var canvas = new SKCanvas(bitmap))
        {
            using (var paint = new SKPaint())
            {
                paint.Color = this.fillColor;
                paint.Style = SKPaintStyle.Fill;
                paint.IsAntialias = true;
                canvas.DrawRoundRect(0, 0, bitmap.Width, bitmap.Height, rounding, rounding, paint);
            }

            if (Text is not null)
                using (var textPaint = new SKPaint(textFont))
                {
                    textPaint.Color = textColor;
                    textPaint.TextAlign = SKTextAlign.Left;

                    SKRect textBounds = new SKRect();
                    textPaint.MeasureText(Text, ref textBounds);
                    // The baseline is placed so the text's vertical middle sits near rounding +
                    // size/2, plus 3 pixels.
                    canvas.DrawText(Text, rounding, rounding + textFont.Size / 2 - textBounds.MidY + 3, textPaint);
                }

            float margin = 6 * scale;
            float radius = 2 * scale;

            float trackWidth = bitmap.Width - margin * 2;
            float trackHeight = 4 * scale;
            // The track is centred at three quarters of the height; a height of 40 at scale 1
            // gives trackY = 30 - 2 = 28.
            float trackY = height * 0.75f - trackHeight / 2;
            float trackX = margin;

            using (var paint = new SKPaint())
            {
                paint.Color = BitmapHelpers.OffsetColor(fillColor, 40);
                paint.Style = SKPaintStyle.Fill;
                paint.IsAntialias = true;
                canvas.DrawRoundRect(trackX, trackY, trackWidth, trackHeight, radius, radius, paint);
            }

            // The fill is the value's share of the track, kept between 1 and the full track;
            // trackWidth 388, Value 25 and maximum 100 give 97.
            float fillWidth = MathUtil.Clamp(trackWidth * Value / maximum, 1f, trackWidth);

            using (var paint = new SKPaint())
            {
                paint.Color = SKColors.White;
                paint.Style = SKPaintStyle.Fill;
                paint.IsAntialias = true;
                canvas.DrawRoundRect(trackX, trackY, fillWidth, trackHeight, radius, radius, paint);
            }
        }
        textFont.Size /= scale;
        return bitmap;
    }

    public override void Suspend()
    {
        if (this.texture is not null)
            texture.Suspend();
    }
    public override bool HitTest(int px, int py)
    {
        if (px <= x + width && px >= x)
        {
            if (py <= y + height && py >= y)
                return true;
        }

        return false;
    }

    public override bool ContainsPoint(int px, int py)
    {
        if (!isInteractive)
            return false;

        bool result = false;
        bool xflag = HitTest(px, py);
        // Only a change of hover state does anything: the fill color is offset by +15 on entry and
        // -15 on exit, Finish runs, the cursor kind switches, and true is returned.
        if (xflag != isHovered)
        {
            isHovered = xflag;
            result = true;

            fillColor = BitmapHelpers.OffsetColor(fillColor, isHovered ? 15 : -15);

            Finish();

            container.SetCommand(isHovered ? CursorKind.STATUS_HOVER : CursorKind.STATUS_NORMAL);
        }
        return result;
    }

    public override bool IsInside(int px, int py, int delta, bool flag = true)
    {

        return false;
    }

    public override void MoveBy(int px, int py)
    {
        rowIndex = px;
        columnIndex = py;
    }
    public override bool TryResize(int px, int py)
    {
        return false;
    }
    #region HotKeys

    public override bool HandleKey(FKey key)
    {

        return false;
    }
    #endregion

    /// <summary>
    /// Regaining focus recomputes the size from the container and calls Finish.
    /// </summary>
    public override void OnGotFocus()
    {
        UpdateLayout3();
        Finish();
    }
}
