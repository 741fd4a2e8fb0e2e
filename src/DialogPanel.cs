using System;
using FCore.fservices.KeyService;
using SkiaSharp;

/// <summary>
/// A notice bar drawn in the 3D view (Container.AddDialogPanel): the icon of the given type, the
/// title, and a close box at the right end. Clicking the close box (or anywhere on the bar when it
/// is modal) raises the close handler; the handler removes the panel through
/// Container.RemoveDialogPanel. A modal panel also takes every click that lands on it, so the
/// scene below is not selected through it.
/// </summary>
internal sealed class DialogPanel : LayoutElement
{
    private readonly Type iconType;
    private readonly EventHandler closeHandler;
    private readonly bool modal;
    private GlTexture texture;
    private bool closeHovered;

    public DialogPanel(string title, Type iconType, EventHandler onClose, Container owner, SKColor fill, SKColor border, bool modal, AnchorPosition anchor)
        : base(owner)
    {
        SetLabel(title);
        SetAnchor(anchor);
        this.iconType = iconType;
        closeHandler = onClose;
        this.modal = modal;
        fillColor = fill;
        borderColor = border;
        UpdateSize();
        Finish();
    }

    public bool IsModal() => modal;

    private void UpdateSize()
    {
        if (container is null)
        {
            return;
        }
        width = Math.Max(container.ViewWidth() / 3f, 400f * GetScale());
        height = GetIconSize() + GetPadding() * 2f;
        UpdateLayout();
    }

    private float CloseSize() => height;

    private bool InClose(int px, int py) => HitTest(px, py) && px >= x + width - CloseSize();

    public override void Begin()
    {
        SKBitmap bitmap = RenderPanel();
        texture?.Suspend();
        texture = new GlTexture(bitmap, nameof(DialogPanel));
        isDirty = false;
    }

    public override void Draw()
    {
        UpdateSize();
        if (isDirty || texture == null)
        {
            Begin();
        }
        DrawRect(x, y, width, height, borderWidth + 0.9f, borderColor, texture);
    }

    private SKBitmap RenderPanel()
    {
        int bitmapWidth = Math.Max(1, (int)width);
        int bitmapHeight = Math.Max(1, (int)height);
        float padding = GetPadding();
        float scale = GetScale();
        SKBitmap bitmap = new SKBitmap(bitmapWidth, bitmapHeight);
        using (SKCanvas canvas = new SKCanvas(bitmap))
        using (SKPaint paint = new SKPaint { IsAntialias = true })
        {
            canvas.Clear(SKColors.Transparent);
            paint.Style = SKPaintStyle.Fill;
            paint.Color = fillColor;
            canvas.DrawRoundRect(0, 0, bitmapWidth, bitmapHeight, padding, padding, paint);

            float textLeft = padding;
            if (iconType != null)
            {
                SKBitmap icon = TypeHelper.GetIcon(iconType, (int)GetIconSize());
                if (icon != null)
                {
                    canvas.DrawBitmap(icon, new SKRect(padding, padding, padding + GetIconSize(), padding + GetIconSize()));
                    textLeft += GetIconSize() + padding;
                }
            }

            string title = GetLabel() ?? string.Empty;
            SKFont font = ThemeConfig.ResolveFont(title);
            font.Size *= scale;
            using (SKPaint textPaint = new SKPaint(font))
            {
                textPaint.Color = borderColor;
                textPaint.IsAntialias = true;
                SKRect bounds = new SKRect();
                textPaint.MeasureText(title, ref bounds);
                canvas.DrawText(title, textLeft, bitmapHeight / 2f - bounds.MidY, textPaint);
            }
            font.Size /= scale;

            // The close box: a cross in the square at the right end.
            float left = bitmapWidth - CloseSize();
            if (closeHovered)
            {
                paint.Color = BitmapHelpers.OffsetColor(fillColor, 30);
                canvas.DrawRoundRect(left, 0, CloseSize(), bitmapHeight, padding, padding, paint);
            }
            paint.Color = borderColor;
            paint.Style = SKPaintStyle.Stroke;
            paint.StrokeWidth = 2f * scale;
            float inset = CloseSize() * 0.3f;
            canvas.DrawLine(left + inset, inset, bitmapWidth - inset, bitmapHeight - inset, paint);
            canvas.DrawLine(left + inset, bitmapHeight - inset, bitmapWidth - inset, inset, paint);
        }
        return bitmap;
    }

    public override bool HitTest(int px, int py)
    {
        return px >= x && px <= x + width && py >= y && py <= y + height;
    }

    /// <summary>Pointer moved: highlights the close box under the pointer.</summary>
    public override bool ContainsPoint(int px, int py)
    {
        bool hovered = HitTest(px, py);
        bool overClose = InClose(px, py);
        if (hovered == isHovered && overClose == closeHovered)
        {
            return false;
        }
        isHovered = hovered;
        closeHovered = overClose;
        Finish();
        container.SetCommand(closeHovered ? CursorKind.Hand : CursorKind.Default);
        return true;
    }

    public override bool IsInside(int px, int py, int delta, bool forced = true)
    {
        return modal && HitTest(px, py);
    }

    /// <summary>Mouse pressed: remembered, so the release can tell a click on the panel.</summary>
    public override void MoveBy(int px, int py)
    {
        if (HitTest(px, py))
        {
            isPressed = true;
            rowIndex = px;
            columnIndex = py;
        }
    }

    /// <summary>Mouse released: a click on the close box closes the panel.</summary>
    public override bool TryResize(int px, int py)
    {
        bool pressed = isPressed;
        isPressed = false;
        if (!pressed || !HitTest(px, py))
        {
            return false;
        }
        if (InClose(px, py))
        {
            closeHandler?.Invoke(this, EventArgs.Empty);
            return true;
        }
        return modal;
    }

    public override bool HandleKey(FKey key)
    {
        if (key == FKey.Escape)
        {
            closeHandler?.Invoke(this, EventArgs.Empty);
            return true;
        }
        return false;
    }

    public override void OnGotFocus()
    {
        UpdateSize();
        Finish();
    }

    public override void Suspend()
    {
        texture?.Suspend();
    }
}
