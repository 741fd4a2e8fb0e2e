/*
 * Renders a rounded bar to a bitmap and draws it as a texture. The bar holds an optional icon on
 * the left, a centered label and a close icon on the right, and Begin rebuilds the bitmap whenever
 * IsDirty is set. OnMouseDown tracks hover by shifting the fill color and the cursor. OnMouseMove
 * stores its coordinates in Row and Column, and OnMouseUp acts only when both those and the
 * release point hit the widget. A release over the close region removes the widget; otherwise the
 * action runs.
 */
using System;
using SkiaSharp;

internal sealed class LabeledButton : LayoutItem
{
    private ImageHolder _labelImage;
    private bool _isDown;
    private string _label;
    private EventHandler _action;
    private readonly Type _imageType;
    /// <summary>
    /// When true, a click that runs the action also removes the widget from its host.
    /// </summary>
    public bool dismissOnClick = false;

    public LabeledButton(
        string label,
        Type imageType,
        EventHandler action,
        ModelView hio,
        SkiaSharp.SKColor backgroundColor,
        SkiaSharp.SKColor frontColor,
        bool isClosed,
        Theme layout)
        : base(hio)
    {
        SetAnchor(layout);

        _label = label;
        BorderColor = backgroundColor;
        FillColor = frontColor;
        _imageType = imageType;

        _action = action;
        dismissOnClick = isClosed;

        // Size is computed before Process.
        UpdateLayout3();

        Process();
    }

    public void UpdateLayout3()
    {
        // Without a host the width and height are left unset.
        if (Host == null)
            return;

        float factorUI = GetScale();
        float newFontScale = 10f * factorUI;

        // For example, scale 1 and host width 800 give 800 − 160 = 640; widths below 160 are
        // treated as 160.
        Width = Math.Max(160, Host.ViewWidth()) - (16 * newFontScale);
        // Adds 8 × scale of padding to the title height.
        Height = GetTitleHeight() + 8f * factorUI;
        UpdateLayout();
    }

    /// <inheritdoc/>
    public override void Begin()
    {
        var bitmap = CreateLabelBitmap();

        // The previous image is released before it is replaced.
        if (_labelImage != null)
            _labelImage.End();

        _labelImage = new ImageHolder(bitmap, EncodedStringTable.LookupString(-2032574754));
        // Clearing the flag stops Draw from rebuilding every frame.
        IsDirty = false;
    }

    /// <inheritdoc/>
    public override void Draw()
    {
        if (IsDirty)
            Begin();

        DrawTexture(X, Y, Width, Height, Spacing + 0.9f,
            FillColor, _labelImage, true);
    }

    public SKBitmap CreateLabelBitmap()
    {
        SKPaint pText;

        var bitmap = DrawingHelpers.CreateBlankBitmap(Width, Height);
        float factorUI = GetScale();

        using var canvas = new SKCanvas(bitmap);

        using (var pImage = new SKPaint
        {
            Color = BorderColor,
            Style = SKPaintStyle.Fill,
            IsAntialias = true,
        })
        {
            // Inset by 1 pixel, with the corner radius equal to the label font size.
            canvas.DrawRoundRect(
                1, 1,
                bitmap.Width - 2, bitmap.Height - 2,
                GetLabelFontSize(), GetLabelFontSize(),
                pImage);
        }

        // At scale 1.5 the border is 6, placing the left icon at (12, 6).
        var borderSize = 4 * factorUI;

        if (_imageType != null)
            canvas.DrawBitmap(
                IconCache.GetIcon(_imageType, GetTitleHeight()),
                x: 2 * borderSize,
                y: borderSize);

        // The close icon is right-aligned with a gap of twice the border.
        canvas.DrawBitmap(
            IconCache.GetIcon(typeof(CloseIcon), GetTitleHeight()),
            x: (int)Width - GetTitleHeight() - (2 * borderSize),
            y: borderSize);


        var color = FillColor;
        var font = ColorPalette.GetFont(_label);
        // The size is divided back at the end, so the font object is left as it was found.
        font.Size *= factorUI;
        using (pText = new SKPaint(font))
        {
            pText.Color = color;
            pText.Style = SKPaintStyle.Fill;
            pText.TextAlign = SKTextAlign.Center;
            pText.SubpixelText = true;
            pText.IsAntialias = true;
            var rectText = default(SKRect);
            pText.MeasureText(_label, ref rectText);

            // Subtracting the measured MidY centers the glyph bounds vertically rather than the
            // baseline.
            canvas.DrawText(
                _label,
                Width / 2f, Height / 2f - rectText.MidY,
                pText);
        }
        font.Size /= factorUI;

        return bitmap;
    }

    override public void End()
    {
        if (_labelImage != null)
            _labelImage.End();
    }

    /// <inheritdoc/>
    public override bool HitTest(
        int x,
        int y)
        => ((x >= X) && (x <= (X + Width)) && (y <= Y + Height) && (y >= Y));

    /// <summary>
    /// The close region is the rightmost strip, as wide as the widget is tall.
    /// </summary>
    private bool IsOnCloseIcon(
        int x,
        int y)
        => HitTest(x, y) &&
            (x > (X + Width - Height));
    /// <inheritdoc/>
    public override bool OnMouseDown(
        int x,
        int y)
    {
        // Reports a change only when hover flips, so repeated calls over the same area return
        // false.
        bool changed = false;
        var hoverNew = HitTest(x, y);

        if (hoverNew != IsHovered)
        {
            IsHovered = hoverNew;
            changed = true;

            // Brightens the channels by 15 on entering and darkens them by 15 on leaving, so they
            // cancel out.
            BorderColor = DrawingHelpers.OffsetChannels(BorderColor, IsHovered ? 15 : -15);
            Process();

            Host.SetMode(IsHovered ? CursorShape.Hand : CursorShape.Arrow);
        }

        return changed;
    }
    /// <inheritdoc/>
    public override bool OnDrag(
        int buttonState,
        int x,
        int y,
        bool forcedChange = true)
        => false;

    /// <inheritdoc/>
    public override void OnMouseMove(
        int deltaMouseX,
        int deltaMouseY)
    {
        // These stored coordinates are what OnMouseUp checks together with the release point.
        Row = deltaMouseX;
        Column = deltaMouseY;
    }

    /// <inheritdoc/>
    public override bool OnMouseUp(
        int x,
        int y)
    {
        // A press started outside and released inside, or the reverse, does nothing.
        if (HitTest(x, y))
        {
            if (HitTest(
                Row,
                Column))
            {
                if (IsOnCloseIcon(x, y))
                    Host.RemoveCommandWidget(this);
                else
                {
                    // The widget is removed before the action is invoked.
                    if (dismissOnClick)
                        Host.RemoveCommandWidget(this);

                    _action?.Invoke(this, new EventArgs());
                }

                return true;
            }
        }

        return false;
    }
    /// <inheritdoc/>
    public override bool OnKeyDown(FCore.fservices.KeyService.FKey terminal)
        => false;

    /// <inheritdoc/>
    public override void OnFocusLost()
    {
        // Recomputes the layout, for example after the host width changed.
        UpdateLayout3();
        Process();
    }
}
