/*
 * A clickable label that draws its text over a background from DrawingHelpers.DrawPointer into a
 * bitmap and shows that bitmap as a texture. DrawContent rebuilds the bitmap through Begin
 * whenever IsDirty is set, and End suspends the current image. OnMouseDown tracks hover and the
 * cursor, while OnMouseUp fires Clicked only when the release point and the last point stored by
 * OnMouseMove both fall inside the bounds.
 */
using FCore.fservices.KeyService;
using SkiaSharp;

internal sealed class TextLabel2 : LayoutItem
{
    private ImageHolder? _img;
    public EventHandler Clicked;
    public string Text;
    private bool _highlighted;
    public bool HasBorder;
    public bool HasShadow;
    /// <summary>
    /// Unscaled size; SetPosition multiplies both by GetScale, so 120 by 40 at scale 1.5 becomes a
    /// Width of 180 and a Height of 60.
    /// </summary>
    public int Width2 = 120;
    public int Height2 = 40;

    public TextLabel2(EventHandler handler, ModelView parent, string text, Theme theme, int width = 120, int height = 40)
        : base(parent)
    {
        SetAnchor(theme);
        BorderColor = ColorPalette.GetThemedMutedColor();
        FillColor = SKColors.White;
        Clicked = handler;
        Text = text;
        Width2 = width;
        Height2 = height;

        Process();
    }

    public bool IsHighlighted() => _highlighted;

    public void SetHighlighted(bool value)
    {
        _highlighted = value;
        Process();
    }

    public void SetPosition(float left, float top)
    {
        // Without a Host the call returns early, so size and position keep their previous values.
        if (Host == null)
        {
            return;
        }

        Width = Width2 * GetScale();
        Height = Height2 * GetScale();
        X = left;
        Y = top;
    }

    public override void Begin()
    {
        var skbitmap = RenderLabel();
        if (_img != null)
        {
            _img.Suspend();
        }
        // A fresh Guid in the name keeps each rebuilt image distinct from the one just suspended.
        Guid guid = Guid.NewGuid();
        _img = new ImageHolder(skbitmap, EncodedStringTable.LookupString(-2032574867) + guid);
        // Clearing the flag stops DrawContent from rebuilding the bitmap on every draw.
        IsDirty = false;
    }

    public override void DrawContent()
    {
        if (IsDirty)
        {
            Begin();
        }

        DrawTexture(X, Y, Width, Height, Spacing + 0.9f, FillColor, _img, true);
    }

    private SKColor GetBackgroundColor()
    {
        // Priority order: hidden gives GetThemedMutedColor, then hover gives GetThemedShadeColor, then highlighted gives GetFocusColor,
        // otherwise GetThemedMutedColor.
        if (!IsVisible)
        {
            return ColorPalette.GetThemedMutedColor();
        }
        var skcolor = ColorPalette.GetThemedMutedColor();
        if (_highlighted)
        {
            skcolor = ColorPalette.GetFocusColor();
        }

        if (IsHovered)
        {
            return ColorPalette.GetThemedShadeColor();
        }
        return skcolor;
    }

    private SKColor GetTextColor() => IsVisible ? FillColor : SKColors.DarkGray;

    public SKBitmap RenderLabel()
    {
        SKPaint skpaint;
        var skbitmap = DrawingHelpers.CreateBlankBitmap(Width, Height);
        using SKCanvas canvas = new(skbitmap);
        using SKPaint skpaint2 = new();
        skpaint = skpaint2;
        skpaint.Color = GetBackgroundColor();
        skpaint.Style = SKPaintStyle.Fill;
        skpaint.IsAntialias = true;
        DrawingHelpers.DrawPointer(canvas, new SKRect(0f, 0f, Width, Height), GetBackgroundColor(), 10f, 4f, HasBorder, HasShadow);
        // The one paint is reused for the text, so its color is switched to the text color before
        // DrawCenteredText.
        skpaint.Color = GetTextColor();
        var font = ColorPalette.ResolveFont(Text);
        // The size is scaled only for this draw and divided back afterwards, leaving the font
        // object at its original size; size 12 at scale 2 draws at 24 and returns to 12.
        font.Size *= GetScale();
        DrawingHelpers.DrawCenteredText(canvas, new SKRect(0f, 0f, Width, Height), Text, font, skpaint);
        font.Size /= GetScale();
        return skbitmap;
    }

    public override void End()
    {
        if (_img == null)
        {
            return;
        }

        _img.Suspend();
    }

    /// <summary>
    /// All four edges count as inside.
    /// </summary>
    public override bool HitTest(int x, int y)
        => x <= X + Width && x >= X && y <= Y + Height && y >= Y;

    public override bool OnMouseDown(int x, int y)
    {
        if (!IsVisible)
        {
            return false;
        }
        var flag = false;
        var flag2 = HitTest(x, y);
        // Hover, redraw and cursor change only when the hit result flips; the return value tells
        // the caller whether it did.
        if (flag2 != IsHovered)
        {
            IsHovered = flag2;
            flag = true;
            Process();
            Host.SetMode(IsHovered ? CursorShape.Hand : CursorShape.Default);
        }

        return flag;
    }

    public override bool OnDrag(int x, int y, int delta, bool cohesive = true) => false;

    public override void OnMouseMove(int startX, int startY)
    {
        Row = startX;
        Column = startY;
    }

    public override bool OnMouseUp(int startX, int startY)
    {
        if (!IsVisible)
        {
            return false;
        }

        if (!HitTest(startX, startY))
        {
            return false;
        }

        // A release inside the label still does nothing when the last recorded move position lies
        // outside it.
        if (!HitTest(Row, Column))
        {
            return false;
        }

        Clicked?.Invoke(this, new EventArgs());
        return true;
    }

    public override bool OnKeyDown(FKey key) => false;

    public override void OnFocusLost()
    {
        Process();
    }
}
