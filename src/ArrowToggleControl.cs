/*
 * A small side tab that shows an arrow and flips between two states when clicked, calling a
 * handler each time. Its look is rendered to a bitmap and uploaded as a GL texture, which is
 * rebuilt lazily whenever isDirty is set, and hovering shifts the fill colour and the cursor. A
 * click counts only when the press point stored by MoveBy and the release point given to TryResize
 * both land inside the tab.
 */
using SkiaSharp;
using System;

internal sealed class ArrowToggleControl : LayoutElement
{
    /// <summary>
    /// Texture of the last rendered bitmap; each Begin suspends the old one before replacing it.
    /// </summary>
    private GlTexture texture;
    /// <summary>
    /// Starts true; together with the anchor it picks which way the arrow points.
    /// </summary>
    private bool isToggled = true;
    private EventHandler clickHandler;

    public ArrowToggleControl(EventHandler onToggle, Container parent, SKColor fill, SKColor border, AnchorPosition anchor) : base(parent)
    {
        this.SetAnchor(anchor);

        this.fillColor = fill;
        this.borderColor = border;
        this.clickHandler = onToggle;
        this.SetMargin(0.0f);

        // Size must be set before the first render, since RenderBitmap sizes its bitmap from width
        // and height.
        UpdateLayout5();
        this.Finish();
    }

    public void UpdateLayout5()
    {
        // Without a container no size is set and the previous width and height remain.
        if (this.container == null)
            return;

        // Base size is 15 by 40 times the scale; at scale 2 the tab is 30 by 80.
        this.width = 15.0f * this.GetScale();
        this.height = 40.0f * this.GetScale();

        this.UpdateLayout();
    }

    public override void Begin()
    {
        var bitmap = this.RenderBitmap();
        if (this.texture != null)
        {
            this.texture.Suspend();
        }
        this.texture = new GlTexture(bitmap, ResourceStrings.GetString(1582416947));
        // Clearing the flag stops DrawContent from re-rendering on every frame.
        this.isDirty = false;
    }

    public override void DrawContent()
    {
        if (this.isDirty)
            this.Begin();

        this.DrawRect(this.x, this.y, this.width, this.height, this.borderWidth + 0.9f, this.borderColor, this.texture);
    }

    public SKBitmap RenderBitmap()
    {
        var bitmap = BitmapHelpers.CreateBitmap(this.width, this.height);

        this.GetScale();

        using (var canvas = (new SKCanvas(bitmap)))
        {
            using (SKPaint fillPaint = (new SKPaint()))
            {
                fillPaint.Color = this.fillColor;
                fillPaint.Style = SKPaintStyle.Fill;
                fillPaint.IsAntialias = true;

                // The round rect is twice the bitmap wide and starts at x 1 or at minus the width,
                // so the corners on one side fall outside the bitmap and only the other side shows
                // rounded corners.
                if (this.GetAnchor() == AnchorPosition.RightMid)
                    canvas.DrawRoundRect(1.0f, 1.0f, bitmap.Width * 2, bitmap.Height - 2, this.GetPadding(), this.GetPadding(), fillPaint);
                else
                    canvas.DrawRoundRect(-bitmap.Width, 1.0f, bitmap.Width * 2, bitmap.Height - 2, this.GetPadding(), this.GetPadding(), fillPaint);
            }

            using (var arrowPaint = new SKPaint())
            {
                arrowPaint.Color = this.borderColor;
                arrowPaint.Style = SKPaintStyle.Fill;
                arrowPaint.IsAntialias = true;

                // With width 15 and height 40: left 5, right 10, top 15, middle 20, bottom 25,
                // giving a triangle 5 wide and 10 tall centred vertically.
                var left = this.width / 3.0f;
                var right = left * 2.0f;

                var top = this.height / 2.0f - left;
                var middle = this.height / 2.0f;
                var bottom = this.height / 2.0f + left;

                var rightArrow = new SKPoint[] { new SKPoint(left, top), new SKPoint(right, middle), new SKPoint(left, bottom) };
                var leftArrow = new SKPoint[] { new SKPoint(right, top), new SKPoint(left, middle), new SKPoint(right, bottom) };

                var rightPath = new SKPath();
                rightPath.AddPoly(rightArrow, true);

                var leftPath = new SKPath();
                leftPath.AddPoly(leftArrow, true);

                // Anchored RightMid, the toggled state shows the right-pointing arrow; any other
                // anchor reverses the choice.
                if (this.GetAnchor() == AnchorPosition.RightMid)
                {
                    if (this.isToggled)
                        canvas.DrawPath(rightPath, arrowPaint);
                    else
                        canvas.DrawPath(leftPath, arrowPaint);
                }
                else
                {
                    if (!this.isToggled)
                        canvas.DrawPath(rightPath, arrowPaint);
                    else
                        canvas.DrawPath(leftPath, arrowPaint);
                }
            }
        }
        return bitmap;
    }

    public override void Suspend()
    {
        if (this.texture != null)
        {
            this.texture.Suspend();
        }
    }

    public override bool HitTest(int pointX, int pointY)
    {
        float left = pointX;

        // Bounds are inclusive on all four edges.
        if (left >= this.x && left <= this.x + this.width && pointY >= this.y && pointY <= this.y + this.height)
            return true;

        return false;
    }

    public override bool ContainsPoint(int mouseX, int mouseY)
    {
        bool changed = false;

        var hovered = this.HitTest(mouseX, mouseY);
        if (hovered != this.isHovered)
        {
            this.isHovered = hovered;
            changed = true;

            // Entering offsets the fill colour by +15 and leaving offsets it by -15.
            this.fillColor = BitmapHelpers.OffsetColor(this.fillColor, this.isHovered ? 15 : -15);
            this.Finish();
            this.container.SetCommand(this.isHovered ? CursorKind.Hand : CursorKind.Default);
        }

        return changed;
    }

    public override bool IsInside(int pointX, int pointY, int delta, bool flag = true)
    {
        return false;
    }

    public override void MoveBy(int pointX, int pointY)
    {
        // Keeps the press point so TryResize can check that the click also began inside.
        this.rowIndex = pointX;
        this.columnIndex = pointY;
    }

    public override bool TryResize(int pointX, int pointY)
    {
        if (this.HitTest(pointX, pointY) && this.HitTest(this.rowIndex, this.columnIndex))
        {
            this.isToggled = !this.isToggled;
            // isDirty makes the next DrawContent re-render the bitmap with the flipped arrow.
            this.isDirty = true;

            clickHandler?.Invoke(this, new EventArgs());

            return true;
        }

        return false;
    }

    public override bool ProcessKey(FCore.fservices.KeyService.FKey key)
    {
        return false;
    }

    public override void OnGotFocus()
    {
        this.UpdateLayout5();
        this.Finish();
    }
}
