using System;
using FCore.fservices.KeyService;
using SkiaSharp;

/// <summary>
/// The layer slider at the side of the 3D view. In single mode one handle gives the highest layer
/// shown; in double mode two handles give the lowest and the highest. Layer 0 sits at the bottom
/// of the track and the last layer of the slice engine at the top. The square at the foot of the
/// bar asks for the layers to be (re)computed. Values are layer indices; a handle at either end
/// means no limit on that side.
/// </summary>
internal sealed class SliceBar : LayoutElement
{
    private enum Handle
    {
        None,
        Value,
        Start,
        End,
    }

    private readonly bool doubleMode;
    private GlTexture texture;
    private int value = int.MaxValue;
    private int start;
    private int end = int.MaxValue;
    private int renderedCount = -1;
    private Handle dragging = Handle.None;

    private event EventHandler valueChanged;
    private event EventHandler scrolled;
    private event EventHandler sliceRequested;

    public SliceBar(Container owner, bool doubleSlider, AnchorPosition anchor)
        : base(owner)
    {
        doubleMode = doubleSlider;
        SetAnchor(anchor);
        fillColor = ThemeConfig.GetThemedMutedColor();
        borderColor = SKColors.White;
        UpdateSize();
        Finish();
    }

    public void AddValueChangedHandler(EventHandler handler) => valueChanged += handler;

    public void AddScrollHandler(EventHandler handler) => scrolled += handler;

    public void AddSliceRequestedHandler(EventHandler handler) => sliceRequested += handler;

    /// <summary>Whether a handle is being dragged.</summary>
    public bool IsDragging() => dragging != Handle.None;

    /// <summary>
    /// The first limit for AppSettings.SetSliceRange: the highest shown layer in single mode, the
    /// lowest in double mode; int.MinValue when the handle is at its free end.
    /// </summary>
    public int GetUpper()
    {
        int last = LayerCount() - 1;
        if (last < 0)
        {
            return int.MinValue;
        }
        if (doubleMode)
        {
            int lower = Clamp(start, last);
            return lower <= 0 ? int.MinValue : lower;
        }
        int shown = Clamp(value, last);
        return shown >= last ? int.MinValue : shown;
    }

    /// <summary>The highest shown layer in double mode; int.MaxValue in single mode or at the top.</summary>
    public int GetLower()
    {
        int last = LayerCount() - 1;
        if (!doubleMode || last < 0)
        {
            return int.MaxValue;
        }
        int upper = Clamp(end, last);
        return upper >= last ? int.MaxValue : upper;
    }

    public void SetValue(int layer, bool notify)
    {
        value = layer;
        Changed(notify);
    }

    public void SetStart(int layer, bool notify)
    {
        start = layer;
        Changed(notify);
    }

    public void SetEnd(int layer)
    {
        end = layer;
        Changed(true);
    }

    private void Changed(bool notify)
    {
        Finish();
        if (notify)
        {
            valueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private static int LayerCount()
    {
        IProfileManager engine = AppSettings.GetSliceEngine();
        return engine == null ? 0 : engine.GetCount();
    }

    private static int Clamp(int layer, int last) => Math.Max(0, Math.Min(layer, last));

    private void UpdateSize()
    {
        if (container is null)
        {
            return;
        }
        width = 40f * GetScale();
        height = Math.Max(container.ViewHeight() * 0.6f, 200f * GetScale());
        UpdateLayout();
    }

    // Track geometry in bar coordinates, y growing upward like the panels'.
    private float ButtonSize() => width;

    private float TrackBottom() => ButtonSize() + GetPadding() * 2f;

    private float TrackTop() => height - GetPadding() * 2f;

    private float LayerToY(int layer, int last)
    {
        float fraction = last <= 0 ? 1f : Clamp(layer, last) / (float)last;
        return TrackBottom() + fraction * (TrackTop() - TrackBottom());
    }

    private int YToLayer(float localY, int last)
    {
        float span = TrackTop() - TrackBottom();
        float fraction = span <= 0f ? 0f : (localY - TrackBottom()) / span;
        fraction = Math.Max(0f, Math.Min(1f, fraction));
        return (int)Math.Round(fraction * Math.Max(last, 0));
    }

    public override void Begin()
    {
        SKBitmap bitmap = RenderBar();
        texture?.Suspend();
        texture = new GlTexture(bitmap, nameof(SliceBar));
        isDirty = false;
    }

    public override void Draw()
    {
        UpdateSize();
        if (LayerCount() != renderedCount)
        {
            Finish();
        }
        if (isDirty || texture == null)
        {
            Begin();
        }
        DrawRect(x, y, width, height, borderWidth + 0.9f, borderColor, texture);
    }

    private SKBitmap RenderBar()
    {
        int last = LayerCount() - 1;
        renderedCount = last + 1;
        int bitmapWidth = Math.Max(1, (int)width);
        int bitmapHeight = Math.Max(1, (int)height);
        SKBitmap bitmap = new SKBitmap(bitmapWidth, bitmapHeight);
        float scale = GetScale();
        float rounding = GetPadding();
        float centerX = bitmapWidth / 2f;
        using (SKCanvas canvas = new SKCanvas(bitmap))
        using (SKPaint paint = new SKPaint { IsAntialias = true })
        {
            canvas.Clear(SKColors.Transparent);
            paint.Style = SKPaintStyle.Fill;
            paint.Color = fillColor;
            canvas.DrawRoundRect(0, 0, bitmapWidth, bitmapHeight, rounding, rounding, paint);

            // The bitmap's y grows downward, the bar's upward.
            float top = bitmapHeight - TrackTop();
            float bottom = bitmapHeight - TrackBottom();
            paint.Color = BitmapHelpers.OffsetColor(fillColor, 40);
            canvas.DrawRoundRect(centerX - 2f * scale, top, 4f * scale, bottom - top, 2f * scale, 2f * scale, paint);

            if (last >= 0)
            {
                paint.Color = SKColors.White;
                if (doubleMode)
                {
                    float lowY = bitmapHeight - LayerToY(start, last);
                    float highY = bitmapHeight - LayerToY(end, last);
                    canvas.DrawRect(centerX - 2f * scale, highY, 4f * scale, lowY - highY, paint);
                    canvas.DrawCircle(centerX, lowY, 7f * scale, paint);
                    canvas.DrawCircle(centerX, highY, 7f * scale, paint);
                }
                else
                {
                    float handleY = bitmapHeight - LayerToY(value, last);
                    canvas.DrawRect(centerX - 2f * scale, handleY, 4f * scale, bottom - handleY, paint);
                    canvas.DrawCircle(centerX, handleY, 7f * scale, paint);
                }
            }

            // The slice button: a square with three stacked layer lines.
            float inset = GetPadding();
            SKRect button = new SKRect(inset, bitmapHeight - ButtonSize() + inset, bitmapWidth - inset, bitmapHeight - inset);
            paint.Color = BitmapHelpers.OffsetColor(fillColor, isHovered ? 40 : 20);
            canvas.DrawRoundRect(button, rounding / 2f, rounding / 2f, paint);
            paint.Color = borderColor;
            paint.StrokeWidth = 2f * scale;
            for (int i = 1; i <= 3; i++)
            {
                float lineY = button.Top + button.Height * i / 4f;
                canvas.DrawLine(button.Left + inset, lineY, button.Right - inset, lineY, paint);
            }
        }
        return bitmap;
    }

    public override bool HitTest(int px, int py)
    {
        return px >= x && px <= x + width && py >= y && py <= y + height;
    }

    private bool InButton(int px, int py) => HitTest(px, py) && py - y <= ButtonSize();

    /// <summary>Pointer moved: updates the hover state and drags the pressed handle.</summary>
    public override bool ContainsPoint(int px, int py)
    {
        bool result = false;
        bool hovered = HitTest(px, py);
        if (hovered != isHovered)
        {
            isHovered = hovered;
            result = true;
            Finish();
            container.SetCommand(isHovered ? CursorKind.Hand : CursorKind.Default);
        }
        if (dragging != Handle.None)
        {
            MoveHandle(dragging, YToLayer(py - y, LayerCount() - 1));
            result = true;
        }
        return result;
    }

    /// <summary>Mouse wheel over the bar: moves the top handle one layer per notch.</summary>
    public override bool IsInside(int px, int py, int delta, bool forced = true)
    {
        if (!HitTest(px, py) || delta == 0)
        {
            return false;
        }
        int last = LayerCount() - 1;
        if (last < 0)
        {
            return true;
        }
        int step = Math.Sign(delta);
        if (doubleMode)
        {
            MoveHandle(Handle.End, Clamp(end, last) + step);
        }
        else
        {
            MoveHandle(Handle.Value, Clamp(value, last) + step);
        }
        scrolled?.Invoke(this, EventArgs.Empty);
        return true;
    }

    /// <summary>Mouse pressed: the button asks for slicing, the track starts a drag.</summary>
    public override void MoveBy(int px, int py)
    {
        if (!HitTest(px, py))
        {
            return;
        }
        rowIndex = px;
        columnIndex = py;
        isPressed = true;
        if (InButton(px, py))
        {
            sliceRequested?.Invoke(this, EventArgs.Empty);
            return;
        }
        int last = LayerCount() - 1;
        if (last < 0)
        {
            return;
        }
        int layer = YToLayer(py - y, last);
        if (doubleMode)
        {
            // The handle nearer the pointer is taken.
            dragging = Math.Abs(layer - Clamp(start, last)) <= Math.Abs(layer - Clamp(end, last)) ? Handle.Start : Handle.End;
        }
        else
        {
            dragging = Handle.Value;
        }
        MoveHandle(dragging, layer);
    }

    private void MoveHandle(Handle handle, int layer)
    {
        int last = LayerCount() - 1;
        layer = Clamp(layer, last);
        switch (handle)
        {
            case Handle.Value:
                value = layer;
                break;
            case Handle.Start:
                start = Math.Min(layer, Clamp(end, last));
                break;
            case Handle.End:
                end = Math.Max(layer, Clamp(start, last));
                break;
            default:
                return;
        }
        Changed(true);
    }

    /// <summary>Mouse released: ends a drag; true when the bar took the press.</summary>
    public override bool TryResize(int px, int py)
    {
        bool handled = isPressed;
        isPressed = false;
        dragging = Handle.None;
        return handled;
    }

    public override bool HandleKey(FKey key) => false;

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
