/*
 * Holds numeric setting records, a two-point link, a themed button and a small painter.
 * CenterXValue, MiddleMaxConnectAngleSettings and NumericConfig carry the same fields: current and
 * default value, range, alarm limits, step, decimals, display text and flags, all with plain get
 * and set. TextButton paints its face into an SKBitmap, wraps it in a GlTexture and rebuilds that
 * texture only while isDirty is set. ContainsPoint tracks hover, MoveBy records a point, and
 * TryResize fires ValueChanged. CriticalSurfaceSupportPlacer draws a dot and then a red sector.
 */
using SkiaSharp;
using System;

/// <summary>
/// Setters store values as given, so nothing keeps currentvalue within minvalue and maxvalue or
/// checks that minvalue is below maxvalue.
/// </summary>
internal sealed class CenterXValue
{
    private string kind_;
    private double currentValue_;
    private double defaultValue_;
    private double maxValue_;
    private double minValue_;
    private double maxAlarmValue_;
    private double minAlarmValue_;
    private double stepValue_;
    private int decimal_;
    private string tooltip_;
    private string showname_;
    private string unit_;
    private bool visible_;
    private bool enable_;

    public string Kind { get => kind_; set { kind_ = value; } }
    public double currentvalue { get => currentValue_; set { currentValue_ = value; } }
    public double defaultvalue { get => defaultValue_; set { defaultValue_ = value; } }
    public double maxvalue { get => maxValue_; set { maxValue_ = value; } }
    public double minvalue { get => minValue_; set { minValue_ = value; } }
    public double maxalarmvalue { get => maxAlarmValue_; set { maxAlarmValue_ = value; } }
    public double minalarmvalue { get => minAlarmValue_; set { minAlarmValue_ = value; } }
    public double stepvalue { get => stepValue_; set { stepValue_ = value; } }
    public int @decimal { get => decimal_; set { decimal_ = value; } }
    public string tooltip { get => tooltip_; set { tooltip_ = value; } }
    public string showname { get => showname_; set { showname_ = value; } }
    public string Unit { get => unit_; set { unit_ = value; } }
    public bool visible { get => visible_; set { visible_ = value; } }
    public bool enable { get => enable_; set { enable_ = value; } }
}

/// <summary>
/// Pairs two Vector3 values, and the fields stay public so either can be reassigned after
/// construction.
/// </summary>
internal sealed class ConnectionPair
{
    public Vector3 First;
    public Vector3 Second;

    public ConnectionPair(Vector3 first, Vector3 second)
    {
        this.First = first;
        this.Second = second;
    }
}

internal sealed class MiddleMaxConnectAngleSettings
{
    private string kind_;
    private double currentValue_;
    private double defaultValue_;
    private double maxValue_;
    private double minValue_;
    private double maxAlarmValue_;
    private double minAlarmValue_;
    private double stepValue_;
    private int decimal_;
    private string tooltip_;
    private string showname_;
    private string unit_;
    private bool visible_;
    private bool enable_;

    public string Kind { get => kind_; set { kind_ = value; } }
    public double currentvalue { get => currentValue_; set { currentValue_ = value; } }
    public double defaultvalue { get => defaultValue_; set { defaultValue_ = value; } }
    public double maxvalue { get => maxValue_; set { maxValue_ = value; } }
    public double minvalue { get => minValue_; set { minValue_ = value; } }
    public double maxalarmvalue { get => maxAlarmValue_; set { maxAlarmValue_ = value; } }
    public double minalarmvalue { get => minAlarmValue_; set { minAlarmValue_ = value; } }
    public double stepvalue { get => stepValue_; set { stepValue_ = value; } }
    public int @decimal { get => decimal_; set { decimal_ = value; } }
    public string tooltip { get => tooltip_; set { tooltip_ = value; } }
    public string showname { get => showname_; set { showname_ = value; } }
    public string Unit { get => unit_; set { unit_ = value; } }
    public bool visible { get => visible_; set { visible_ = value; } }
    public bool enable { get => enable_; set { enable_ = value; } }
}

internal sealed class NumericConfig
{
    private string kind_;
    private double currentValue_;
    private double defaultValue_;
    private double maxValue_;
    private double minValue_;
    private double maxAlarmValue_;
    private double minAlarmValue_;
    private double stepValue_;
    private int decimal_;
    private string tooltip_;
    private string showname_;
    private string unit_;
    private bool visible_;
    private bool enable_;

    public string Kind { get => kind_; set { kind_ = value; } }
    public double currentvalue { get => currentValue_; set { currentValue_ = value; } }
    public double defaultvalue { get => defaultValue_; set { defaultValue_ = value; } }
    public double maxvalue { get => maxValue_; set { maxValue_ = value; } }
    public double minvalue { get => minValue_; set { minValue_ = value; } }
    public double maxalarmvalue { get => maxAlarmValue_; set { maxAlarmValue_ = value; } }
    public double minalarmvalue { get => minAlarmValue_; set { minAlarmValue_ = value; } }
    public double stepvalue { get => stepValue_; set { stepValue_ = value; } }
    public int @decimal { get => decimal_; set { decimal_ = value; } }
    public string tooltip { get => tooltip_; set { tooltip_ = value; } }
    public string showname { get => showname_; set { showname_ = value; } }
    public string Unit { get => unit_; set { unit_ = value; } }
    public bool visible { get => visible_; set { visible_ = value; } }
    public bool enable { get => enable_; set { enable_ = value; } }
}

/// <summary>
/// The button face is cached in a GlTexture, and changes to selection, hover or focus call Finish
/// so the face reflects the new state. Draw rebuilds the texture through Begin while isDirty is
/// true.
/// </summary>
internal sealed class TextButton : LayoutElement
{
    private GlTexture btnImg;
    public EventHandler ValueChanged;
    public string text_;
    private bool isON;

    public bool isRectangle = false;
    public bool hasShadow = false;

    /// <summary>
    /// These are the base size in unscaled units, and SetPosition multiplies them by GetScale to
    /// get width and height.
    /// </summary>
    public int imgW = 120;
    public int imgH = 40;

    public TextButton(EventHandler valueChanged, Container owner, string text, AnchorPosition anchor)
        : base(owner)
    {
        SetAnchor(anchor);
        fillColor = ThemeConfig.GetThemedMutedColor();
        borderColor = SKColors.White;
        ValueChanged = valueChanged;
        text_ = text;
        imgW = 120;
        imgH = 40;

        // Finish is called last so the first rendering reflects the text and colors set above.
        Finish();
    }

    public bool GetSelected()
    {
        return isON;
    }

    public void SetSelected(bool value)
    {
        isON = value;
        Finish();
    }

    public void SetPosition(float posX, float posY)
    {
        // Without a container nothing changes, not even the size. With scale 1.5 the defaults give
        // a width of 180 and a height of 60.
        if (container == null) { return; }

        width = imgW * GetScale();
        height = imgH * GetScale();

        x = posX;
        y = posY;
    }

    public override void Begin()
    {
        SKBitmap skbmp = RenderBitmap();

        // The old texture is suspended before the field is overwritten and its reference is lost.
        if (btnImg != null)
        {
            btnImg.Suspend();
        }

        // A new Guid on each rebuild gives every texture a distinct name.
        string guidName = ResourceStrings.GetString(1582416923) + Guid.NewGuid().ToString();

        btnImg = new GlTexture(skbmp, guidName);

        // The flag is cleared here so Draw does not rebuild again until something marks the button
        // dirty.
        isDirty = false;
    }

    public override void Draw()
    {
        if (isDirty)
        {
            Begin();
        }

        DrawRect(
            x,
            y,
            width,
            height,
            borderWidth + 0.9f,
            borderColor,
            btnImg
        );
    }

    /// <summary>
    /// Not focusable gives the muted color, and hover gives the shade color even when selected.
    /// Otherwise a selected button gets the focus color and an unselected one gets the muted color.
    /// For example, a focusable button with isON and isHovered both true returns the shade color.
    /// </summary>
    private SKColor GetButtonColor()
    {
        if (!focusable)
        {
            return ThemeConfig.GetThemedMutedColor();
        }

        SKColor btnColor = ThemeConfig.GetThemedMutedColor();

        if (isON)
        {
            btnColor = ThemeConfig.GetFocusColor();
        }

        if (isHovered)
        {
            return ThemeConfig.GetThemedShadeColor();
        }

        return btnColor;
    }

    /// <summary>
    /// Text on a disabled button is dark gray, and otherwise it shares the border color, which the
    /// constructor sets to white.
    /// </summary>
    private SKColor GetButtonTextColor()
    {
        if (!focusable)
        {
            return SKColors.DarkGray;
        }
        return borderColor;
    }

    public SKBitmap RenderBitmap()
    {
        // The bitmap uses the current width and height, which SetPosition derives from imgW, imgH
        // and the scale.
        var result = BitmapHelpers.CreateBitmap(width, height);

        using (var canvas = new SKCanvas(result))
        using (var paint = new SKPaint())
        {
            paint.Color = GetButtonColor();
            paint.Style = SKPaintStyle.Fill;
            paint.IsAntialias = true;

            BitmapHelpers.DrawArrowHead(canvas, new SKRect(0, 0, width, height), GetButtonColor(), 10, 4, isRectangle, hasShadow);

            paint.Color = GetButtonTextColor();

            var font = ThemeConfig.ResolveFont(text_);
            // The font is scaled only for this draw and divided back afterwards, so the font
            // object from ResolveFont keeps its size for later calls.
            font.Size *= GetScale();

            BitmapHelpers.DrawCenteredText(canvas, new SKRect(0, 0, width, height), text_, font, paint);

            font.Size /= GetScale();
        }

        return result;
    }

    public override void Suspend()
    {
        if (btnImg != null)
        {
            btnImg.Suspend();
        }
    }

    /// <summary>
    /// Edges are inclusive, so with x at 10 and width 120, any atX from 10 to 130 hits.
    /// </summary>
    public override bool HitTest(int atX, int atY)
    {
        return atX <= x + width && atX >= x && atY <= y + height && atY >= y;
    }

    public override bool ContainsPoint(int atX, int atY)
    {
        if (!focusable)
        {
            return false;
        }

        // This returns true only when the hover state flips. It then calls Finish and sets the
        // hand cursor on entry or the default cursor on exit. A button that is not focusable never
        // reports a change.
        bool bChange = false;
        bool bOn = HitTest(atX, atY);
        if (bOn != isHovered)
        {
            isHovered = bOn;
            bChange = true;

            Finish();
            container.SetCommand(isHovered ? CursorKind.Hand : CursorKind.Default);
        }

        return bChange;
    }

    public override bool IsInside(int atX, int atY, int button, bool doubleClick = true)
    {
        return false;
    }

    public override void MoveBy(int atX, int atY)
    {
        // The point is stored in rowIndex and columnIndex for TryResize, which compares against
        // it, so MoveBy must run first.
        rowIndex = atX;
        columnIndex = atY;
    }

    public override bool TryResize(int atX, int atY)
    {
        if (!focusable)
        {
            return false;
        }

        // The event fires only when both the current point and the point stored by MoveBy fall on
        // the button, so input that starts off the button and ends on it does not fire.
        if (HitTest(atX, atY) && HitTest(rowIndex, columnIndex))
        {
            ValueChanged?.Invoke(this, new EventArgs());
            return true;
        }

        return false;
    }

    public override bool HandleKey(FCore.fservices.KeyService.FKey atKeySym)
    {
        return false;
    }

    public override void OnGotFocus()
    {
        Finish();
    }
}

internal sealed class CriticalSurfaceSupportPlacer : CanvasBase
{
    protected override void CreateGraphicContent()
    {
        // The dot is drawn first in the accent fill color, and the red sector spanning angles 0 to
        // 180 is drawn after it, so the sector lies over the dot.
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, ThemeConfig.GetAccentFillColor(), false);
        DrawSector(SKColors.Red, 0.1f, 0.1f, 0.8f, 0.8f, 0, 180, false, 1);
    }
}
