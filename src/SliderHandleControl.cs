/*
 * A draggable slider handle, drawn as a textured half-rounded rectangle with two grip lines.
 * Press, hover and release arrive through the MoveBy, ContainsPoint and TryResize overrides. These
 * raise down, move and up events for subscribers, and invoke the constructor's click handler when
 * a press and its release both land inside the handle. DrawContent rebuilds the texture through
 * Begin whenever isDirty is set, and Suspend releases the texture.
 */
using SkiaSharp;
using System;

internal sealed class SliderHandleControl : LayoutElement
{
    private GlTexture texture;

    System.EventHandler clickHandler;
    private event System.EventHandler down;
    private event System.EventHandler up;
    private event System.EventHandler move;

    /// <summary>
    /// Stores container.aadj() at press time, so that move positions can be corrected if that value
    /// changes during a drag.
    /// </summary>
    int containerOffsetAtPress = 0;

    public SliderHandleControl(System.EventHandler onClick, Container parent,
        SKColor color, SKColor lineColor, AnchorPosition anchor)
        : base(parent)
    {
        SetAnchor(anchor);
        fillColor = color;
        borderColor = lineColor;
        clickHandler = onClick;
        SetMargin(0f);
        UpdateLayout2();
        Finish();
    }

    public void AddDownHandler(System.EventHandler handler)
    {
        down += handler;
    }
    public void RemoveDownHandler(System.EventHandler handler)
    {
        down -= handler;
    }
    public void AddUpHandler(System.EventHandler handler)
    {
        up += handler;
    }
    public void RemoveUpHandler(System.EventHandler handler)
    {
        up -= handler;
    }
    public void AddMoveHandler(System.EventHandler handler)
    {
        move += handler;
    }
    public void RemoveMoveHandler(System.EventHandler handler)
    {
        move -= handler;
    }

    protected void RaiseDown(EventArgs e)
    {
        down?.Invoke(this, e);
    }
    protected void RaiseUp(EventArgs e)
    {
        up?.Invoke(this, e);
    }
    protected void RaiseMove(EventArgs e)
    {
        move?.Invoke(this, e);
    }

    /// <summary>
    /// Scale the handle to the container and update its position.
    /// </summary>
    public void UpdateLayout2()
    {
        // Without a container the size is left as it is.
        if (container == null)
            return;
        // The size is 15 by 40 units multiplied by the scale; for example, a scale of 2 gives 30
        // by 80.
        width = 15f * GetScale();
        height = 40f * GetScale();
        UpdateLayout();
    }

    public override void UpdateLayout()
    {
        base.UpdateLayout();
        // After the base layout, the handle is pushed down by one and a half of its heights; for
        // example, a height of 40 moves it 60 lower.
        y += height * 1.5f;
    }

    public override void Begin()
    {
        SKBitmap bitmap = RenderIcon();
        // The previous texture is suspended before a new one replaces it.
        if (texture != null)
        {
            texture.Suspend();
        }
        texture = new GlTexture(bitmap, ResourceStrings.GetString(1582416907));
        isDirty = false;
    }

    /// <summary>
    /// Draw the graphic elements of the handle.
    /// </summary>
    public override void DrawContent()
    {
        if (isDirty)
        {
            Begin();
        }
        // The border width is widened by 0.9 when the rectangle is drawn.
        DrawRect(x, y, width, height, borderWidth + 0.9f, borderColor, texture);
    }

    /// <summary>
    /// Render the rounded handle with its two grip lines.
    /// </summary>
    public SKBitmap RenderIcon()
    {
        float scale = GetScale();
        SKBitmap bitmap = BitmapHelpers.CreateBitmap(width, height);
        using (var canvas = new SKCanvas(bitmap))
        {
            using (var fill = new SKPaint())
            {
                fill.Color = fillColor;
                fill.Style = SKPaintStyle.Fill;
                fill.IsAntialias = true;
                // The rectangle is twice the bitmap's width, so half of it is clipped. For
                // RightMid it starts at x = 1, leaving the left corners rounded. Other anchors
                // start at -width, leaving the right corners rounded.
                if (GetAnchor() == AnchorPosition.RightMid)
                    canvas.DrawRoundRect(1f, 1f, bitmap.Width * 2, bitmap.Height - 2, GetPadding(), GetPadding(), fill);
                else
                    canvas.DrawRoundRect(-bitmap.Width, 1f, bitmap.Width * 2, bitmap.Height - 2, GetPadding(), GetPadding(), fill);
            }
            using (var stroke = new SKPaint())
            {
                stroke.Color = borderColor;
                stroke.Style = SKPaintStyle.Stroke;
                stroke.IsAntialias = true;
                stroke.StrokeWidth = 2f * scale;
                // The grips sit at a third and two thirds of the width, with an inset of half the
                // width at top and bottom. A 15 by 40 handle gets lines at x = 5 and x = 10,
                // running from y = 7.5 to y = 32.5.
                float left = width / 3f;
                float right = left * 2f;
                float top = left * 1.5f;
                float bottom = height - top;
                canvas.DrawLine(new SKPoint(left, top), new SKPoint(left, bottom), stroke);
                canvas.DrawLine(new SKPoint(right, top), new SKPoint(right, bottom), stroke);
            }
        }
        return bitmap;
    }

    public override bool HitTest(int mouseX, int mouseY)
    {
        // The edges count as inside.
        return mouseX <= x + width && mouseX >= x && mouseY <= y + height && mouseY >= y;
    }

    /// <summary>
    /// Update the hover state and report dragging while pressed.
    /// </summary>
    /// <returns>True if the handle needs a redraw, otherwise False.</returns>
    public override bool ContainsPoint(int mouseX, int mouseY)
    {
        bool result = false;
        bool local = HitTest(mouseX, mouseY);
        // Hover changes only on a transition. The fill is lightened by 15 on entering and darkened
        // by 15 on leaving, so it returns to its start colour, and the cursor switches to match.
        if (local != isHovered)
        {
            isHovered = local;
            result = true;
            fillColor = BitmapHelpers.OffsetColor(fillColor, isHovered ? 15 : -15);
            Finish();
            container.aadn(isHovered ? CursorKind.Hand : CursorKind.Default);
        }
        if (isPressed)
        {
            result = true;
            // For anchors other than RightMid, any change in container.aadj() since the press is
            // taken off mouseX. For example, a value of 10 at press and 25 now reduces mouseX by
            // 15.
            if (GetAnchor() != AnchorPosition.RightMid && container.aadj() != containerOffsetAtPress)
            {
                int shift = container.aadj() - containerOffsetAtPress;
                mouseX -= shift;
            }
            RaiseMove(new DualValueEventArgs(mouseX, mouseY));
        }
        return result;
    }
    public override bool IsInside(int mouseX, int mouseY, int delta, bool forced = true)
    {
        return false;
    }

    public override void MoveBy(int mouseX, int mouseY)
    {
        // A press counts only inside the handle; rowIndex and columnIndex keep its x and y for the
        // click test on release.
        if (HitTest(mouseX, mouseY))
        {
            rowIndex = mouseX;
            columnIndex = mouseY;
            containerOffsetAtPress = container.aadj();
            isPressed = true;
            RaiseDown(new DualValueEventArgs(mouseX, mouseY));
        }
    }
    /// <summary>
    /// Acts as the release step: it clears isPressed, raises up only if a press was active, and
    /// always returns false.
    /// </summary>
    public override bool TryResize(int mouseX, int mouseY)
    {
        bool wasPressed = isPressed;
        isPressed = false;
        if (wasPressed)
        {
            RaiseUp(new DualValueEventArgs(mouseX, mouseY));
        }
        if (HitTest(mouseX, mouseY))
        {
            // The click fires only when both the release point and the recorded press point are
            // inside the handle.
            if (wasPressed && HitTest(rowIndex, columnIndex))
            {
                clickHandler?.Invoke(this, EventArgs.Empty);
            }
        }
        return false;
    }
    public override bool ProcessKey(FCore.fservices.KeyService.FKey key)
    {
        return false;
    }
    public override void OnGotFocus()
    {
        // Gaining focus redoes the scaled layout and calls Finish.
        UpdateLayout2();
        Finish();
    }
    public override void Suspend()
    {
        if (texture != null)
        {
            texture.Suspend();
        }
    }
}
