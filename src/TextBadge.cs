using SkiaSharp;
using System;
using System.Drawing;
using System.Linq;
using System.Text;

/// <summary>
/// Rounded text label drawn from a cached texture. The bitmap is rebuilt on the next Draw whenever
/// isDirty is set.
/// </summary>
sealed class TextBadge : LayoutElement
{
    GlTexture texture;
    public string text;
    public ValidationResult Owner;

    public TextBadge(string stxt, Container parent, SKColor sbackground, SKColor textcolor, AnchorPosition anchor) : base(parent)
    {
        SetAnchor(anchor);
        text = stxt;
        fillColor = sbackground;
        borderColor = textcolor;
        UpdateSize();
        Finish();
    }
    public TextBadge(string stxt, Container parent, ItemKind kind, AnchorPosition anchor) : base(parent)
    {
        SetAnchor(anchor);
        text = stxt;
        fillColor = ThemeConfig.GetColorForKind(kind);
        borderColor = SKColors.White;
        UpdateSize();
        Finish();
    }
    void UpdateSize()
    {
        if (container == null)
            return;
        // This width is provisional; CreateBitmap replaces it with the measured text width.
        width = (float)Math.Round(Math.Max(container.ViewWidth() / 3f, 400f * GetScale()), 0);
        height = GetScale()*(float)Math.Round(24.0, 0);
        UpdateLayout();
    }

    public override void Begin()
    {
        // Releases the previous texture before a new one replaces it.
        texture?.Suspend();
        SKBitmap bmp = CreateBitmap();
        // Adding the anchor to the name keeps badges at different anchors apart.
        texture = new GlTexture(bmp, ResourceStrings.GetString(1582417265) + GetAnchor().ToString());
        isDirty = false;
    }

    public override void Draw()
    {
        if (isDirty) Begin();
        DrawRect(x, y, width, height, borderWidth + 0.8f, borderColor, texture);
    }
    public SKBitmap CreateBitmap()
    {
        var scale = GetScale();
        var font = ThemeConfig.ResolveFont(text);
        // The font size is changed in place for the scale and divided back before returning.
        font.Size *= scale;
        var textColor = borderColor;
        SKRect textb = new SKRect();
        using (var paintFont = new SKPaint(font))
        {
            paintFont.Color = textColor;
            paintFont.MeasureText(text, ref textb);
            // Adds 40 px of padding and rounds up to an even width, so width / 2 is a whole pixel.
            // Example: text 97 wide gives 137, bumped to 138.
            var textWidth = (int)textb.Width + 40;
            if (textWidth % 2 != 0) textWidth++;
            width = textWidth;
        }
        UpdateLayout();
        var bmp = BitmapHelpers.CreateBitmap(width, height);
        using (var canvas = new SKCanvas(bmp))
        {
            using (var paint = new SKPaint())
            {
                paint.Color = fillColor;
                paint.Style = SKPaintStyle.Fill;
                paint.IsAntialias = true;
                canvas.DrawRoundRect(0, 0, bmp.Width, bmp.Height, GetPadding(), GetPadding(), paint);
            }
            using (var paintFont = new SKPaint(font))
            {
                paintFont.Color = textColor;
                paintFont.Style = SKPaintStyle.Fill;
                paintFont.TextAlign = SKTextAlign.Center;
                paintFont.SubpixelText = true;
                paintFont.IsAntialias = true;

                // Subtracting the measured MidY centres the glyphs vertically around height / 2.
                canvas.DrawText(text, width / 2f, height / 2f - textb.MidY,  paintFont);
            }
        }
        font.Size /= scale;
        return bmp;
    }

    public override void Suspend()
    {
        if (texture != null)
        {
            texture.Suspend();
        }
    }
    public override bool HitTest(int x, int y)
    {
        if (x >= this.x && x <= this.x + width)
        {
            if (y <= this.y + height && y >= this.y)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true only when the hover state flips, so a repaint is needed only on enter or leave.
    /// </summary>
    public override bool ContainsPoint(int x, int y)
    {
        bool s = false;
        var hit = HitTest(x, y);
        if (hit != isHovered)
        {
            isHovered = hit;
            s = true;
        }
        return s;
    }
    /// <summary>
    /// The badge takes no part in area selection, moving, resizing or key input.
    /// </summary>
    public override bool IsInside(int a, int b, int c, bool hh = true)
    {
        return false;
    }

    public override void MoveBy(int a, int b)
    {

    }
    public override bool TryResize(int a, int b)
    {
        return false;
    }

    public override bool HandleKey(FCore.fservices.KeyService.FKey pa)
    {
        return false;
    }

    public override void OnGotFocus()
    {
        UpdateSize();
        Finish();
    }

}
