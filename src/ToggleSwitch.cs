/*
 * Draws a small switch-like handle from a cached bitmap and turns pointer calls into three events
 * plus a click callback. Begin rebuilds the bitmap whenever IsDirty is set, and RecalculateSize
 * sets its size. OnMouseMove inside the bounds marks the switch pressed, stores the point and view
 * width, and raises toggled. OnMouseDown tracks hover and, while pressed, raises released.
 * OnMouseUp clears the press and, if both points are inside, calls the handler and raises pressed.
 */
using FCore.fservices.KeyService;
using SkiaSharp;

internal sealed class ToggleSwitch : LayoutItem
{
    /// <summary>
    /// Holder for the rendered bitmap; Begin suspends the previous holder before replacing it, and
    /// End suspends the current one.
    /// </summary>
    private ImageHolder image;
    private bool _dragging;
    private System.EventHandler clickHandler;
    private System.EventHandler toggled;
    private System.EventHandler pressed;
    private System.EventHandler released;
    /// <summary>
    /// Host view width captured in OnMouseMove when the press starts; OnMouseDown subtracts later
    /// width changes from x.
    /// </summary>
    private int startViewWidth;

    public ToggleSwitch(System.EventHandler handler, ModelView view, SKColor textColor, SKColor buttonColor, Theme anchor) : base(view)
    {
        this.SetAnchor(anchor);
        this.BorderColor = textColor;
        this.FillColor = buttonColor;
        this.clickHandler = handler;

        this.SetValueFontSize(0);

        // RecalculateSize does nothing while Host is null, so the size stays unset until a later
        // call such as OnFocusLost.
        this.RecalculateSize();
        this.Process();
    }

    /// <summary>
    /// Compare-and-swap loop: if another thread changed the list between the read and the exchange,
    /// CompareExchange returns that newer value and the loop retries on it, so no concurrent
    /// subscription is lost. The other five Add and Remove methods follow the same pattern.
    /// </summary>
    public void AddToggledHandler(System.EventHandler o)
    {
        System.EventHandler current = this.toggled;
        System.EventHandler original;
        do
        {
            original = current;
            var combined = (System.EventHandler)System.Delegate.Combine(original, o);
            current = System.Threading.Interlocked.CompareExchange(ref this.toggled, combined, original);
        }
        while(current != original);
    }

    public void RemoveToggledHandler(System.EventHandler o)
    {
        System.EventHandler current = this.toggled;
        System.EventHandler original;
        do
        {
            original = current;
            var removed = (System.EventHandler)System.Delegate.Remove(original, o);
            current = System.Threading.Interlocked.CompareExchange(ref this.toggled, removed, original);
        }
        while(current != original);
    }

    public void AddPressedHandler(System.EventHandler o)
    {
        System.EventHandler current = this.pressed;
        System.EventHandler original;
        do
        {
            original = current;
            var combined = (System.EventHandler)System.Delegate.Combine(original, o);
            current = System.Threading.Interlocked.CompareExchange(ref this.pressed, combined, original);
        }
        while(current != original);
    }

    public void RemovePressedHandler(System.EventHandler o)
    {
        System.EventHandler current = this.pressed;
        System.EventHandler original;
        do
        {
            original = current;
            var removed = (System.EventHandler)System.Delegate.Remove(original, o);
            current = System.Threading.Interlocked.CompareExchange(ref this.pressed, removed, original);
        }
        while(current != original);
    }

    public void AddReleasedHandler(System.EventHandler o)
    {
        System.EventHandler current = this.released;
        System.EventHandler original;
        do
        {
            original = current;
            var combined = (System.EventHandler)System.Delegate.Combine(original, o);
            current = System.Threading.Interlocked.CompareExchange(ref this.released, combined, original);
        }
        while(current != original);
    }

    public void RemoveReleasedHandler(System.EventHandler o)
    {
        System.EventHandler current = this.released;
        System.EventHandler original;
        do
        {
            original = current;
            var removed = (System.EventHandler)System.Delegate.Remove(original, o);
            current = System.Threading.Interlocked.CompareExchange(ref this.released, removed, original);
        }
        while(current != original);
    }

    protected void OnToggled(System.EventArgs a)
    {
        // Reading the field once into a local means a concurrent removal after the null check
        // cannot make the call hit null.
        var handler = this.toggled;
        if(handler == null) return;
        handler(this, a);
    }

    protected void OnPressed(System.EventArgs a)
    {
        var handler = this.pressed;
        if(handler == null) return;
        handler(this, a);
    }

    protected void OnReleased(System.EventArgs a)
    {
        var handler = this.released;
        if(handler == null) return;
        handler(this, a);
    }

    public void RecalculateSize()
    {
        if(this.Host == null)
        {
            return;
        }

        // Fixed 15 by 40 units times the scale, so a scale of 2 gives 30 by 80.
        this.Width = 15f * this.GetScale();
        this.Height = 40f * this.GetScale();
        this.UpdateLayout();
    }

    public override void UpdateLayout()
    {
        base.UpdateLayout();
        // After the base layout, Y is increased by one and a half heights, 60 units at scale 1.
        this.Y += this.Height * 1.5f;
    }

    public override void Begin()
    {
        // The new bitmap is rendered before the old holder is suspended, and IsDirty is cleared
        // only after the holder is replaced.
        SKBitmap bitmap = this.RenderBitmap();
        if(this.image != null)
        {
            this.image.Suspend();
        }
        this.image = new ImageHolder(bitmap, EncodedStringTable.LookupString(-2032574851));
        this.IsDirty = false;
    }

    public override void DrawContent()
    {
        if(this.IsDirty)
        {
            this.Begin();
        }
        this.DrawTexture(this.X, this.Y, this.Width, this.Height, this.Spacing + 0.9f, this.FillColor, this.image, true);
    }

    public SKBitmap RenderBitmap()
    {
        SKBitmap bitmap = DrawingHelpers.CreateBlankBitmap(this.Width, this.Height);
        float scale = this.GetScale();

        using(var canvas = new SKCanvas(bitmap))
        {
            using(var fillPaint = new SKPaint())
            {
                fillPaint.Color = this.BorderColor;
                fillPaint.Style = SKPaintStyle.Fill;
                fillPaint.IsAntialias = true;
                // The rounded rectangle is twice the bitmap width and offset so only one end fits.
                // On a 15-wide bitmap, RightMid spans x 1 to 31 and shows the left rounded
                // corners; otherwise it spans -15 to 15 and shows the right ones.
                if(this.GetAnchor() == Theme.RightMid)
                {
                    canvas.DrawRoundRect(1f, 1f, bitmap.Width * 2, bitmap.Height - 2, this.GetLabelFontSize(), this.GetLabelFontSize(), fillPaint);
                }
                else
                {
                    canvas.DrawRoundRect(-bitmap.Width, 1f, bitmap.Width * 2, bitmap.Height - 2, this.GetLabelFontSize(), this.GetLabelFontSize(), fillPaint);
                }
            }

            using(var linePaint = new SKPaint())
            {
                linePaint.Color = this.FillColor;
                linePaint.Style = SKPaintStyle.Stroke;
                linePaint.IsAntialias = true;
                linePaint.StrokeWidth = 2f * scale;

                // Two vertical strokes at one and two thirds of the width; for 15 by 40 they sit
                // at x 5 and 10 and run from y 7.5 to 32.5.
                float left = this.Width / 3f;
                float right = left * 2f;
                float top = left * 1.5f;
                float bottom = this.Height - top;
                canvas.DrawLine(new SKPoint(left, top), new SKPoint(left, bottom), linePaint);
                canvas.DrawLine(new SKPoint(right, top), new SKPoint(right, bottom), linePaint);
            }
        }

        return bitmap;
    }

    public override bool HitTest(int a, int b)
    {
        if(!(a <= this.X + this.Width))
        {
            return false;
        }

        if(a >= this.X)
        {
            return b <= this.Y + this.Height && b >= this.Y;
        }

        return false;
    }

    public override bool OnMouseDown(int a, int d)
    {
        var changedButtons = false;

        var hovered = this.HitTest(a, d);
        if(hovered != this.IsHovered)
        {
            this.IsHovered = hovered;
            changedButtons = true;
            // Brightens the border by 15 on entering and darkens it by 15 on leaving, then changes
            // the host cursor to match.
            this.BorderColor = DrawingHelpers.OffsetChannels(this.BorderColor, this.IsHovered ? 15 : -15);
            this.Process();
            this.Host.SetMode(this.IsHovered ? CursorShape.Hand : CursorShape.Default);
        }

        // IsPressed is cleared only in OnMouseUp, so every OnMouseDown call while pressed raises
        // released again.
        if(this.IsPressed)
        {
            changedButtons = true;
            // When not anchored RightMid, x is corrected by the width change since the press:
            // pressed at width 800 and now at 850, x moves back by 50.
            if(this.GetAnchor() != Theme.RightMid && this.Host.ViewWidth() != this.startViewWidth)
            {
                int widthChange = this.Host.ViewWidth() - this.startViewWidth;
                a -= widthChange;
            }
            this.OnReleased(new CellEventArgs(a, d));
        }

        return changedButtons;
    }

    public override bool OnDrag(int a, int d, int dir, bool fromOutside = true)
    {
        return false;
    }

    public override void OnMouseMove(int a, int d)
    {
        if(this.HitTest(a, d))
        {
            // The press point is kept with x in Row and y in Column; OnMouseUp tests it again
            // against the current bounds.
            this.Row = a;
            this.Column = d;
            this.startViewWidth = this.Host.ViewWidth();

            this.IsPressed = true;
            this.OnToggled(new CellEventArgs(a, d));
        }
    }

    public override bool OnMouseUp(int x, int y)
    {
        this.IsPressed = false;

        // A click needs both the release point and the stored press point inside the bounds. The
        // click handler runs before pressed is raised, and the method always returns false.
        if(this.HitTest(x, y))
        {
            if(this.HitTest(this.Row, this.Column))
            {
                this.clickHandler?.Invoke(this, new CellEventArgs(x, y));
                this.OnPressed(new CellEventArgs(x, y));
            }
        }

        return false;
    }

    public override bool OnKeyDown(FKey a)
    {
        return false;
    }

    public override void OnFocusLost()
    {
        this.RecalculateSize();
        this.Process();
    }

    public override void End()
    {
        if(this.image != null)
        {
            this.image.Suspend();
        }
    }
}
