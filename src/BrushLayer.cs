using System;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// Stores a brush kind and three integer sizes behind plain get/set pairs. No setter checks its
/// input, so zero or negative sizes are kept exactly as given.
/// </summary>
internal sealed class BrushLayer : IModelItem
{
    private MouseButtonKind brush;

    private int width;

    private int height;

    private int depth;

    public BrushLayer(MouseButtonKind brush, int width, int height, int depth)
    {
        // The constructor assigns through the setters, so initial values and later changes are
        // stored the same way.
        SetBrush(brush);
        SetWidth(width);
        SetHeight(height);
        SetDepth(depth);
    }

    public MouseButtonKind GetBrush() => brush;

    public void SetBrush(MouseButtonKind value) => brush = value;

    public int GetWidth() => width;

    public void SetWidth(int value) => width = value;

    public int GetHeight() => height;

    public void SetHeight(int value) => height = value;

    public int GetDepth() => depth;

    public void SetDepth(int value) => depth = value;
}

internal static class EnumAttributes
{
    /// <summary>
    /// Reads the first attribute of type T declared on the enum member named by the value.
    /// Inherited attributes are excluded because the second argument is false.
    /// </summary>
    public static T GetAttribute<T>(this Enum value)
where T : Attribute
    {
        // GetMember looks up the name that ToString produces. If a value has no single named
        // member, such as a combined or undefined value, no member is returned and indexing [0]
        // throws.
        var attributes = value.GetType().GetMember(value.ToString())[0].
             GetCustomAttributes(typeof(T), false);

        // An enum member without a T attribute yields null rather than an exception.
        if (attributes.Length == 0)
        {
            return null;
        }

        return (T)attributes[0];
    }
}

internal sealed class RectangleOutlineSample : CanvasBase
{
    /// <summary>
    /// All points lie in a unit square. A strip 0.2 wide covers the left edge, and three connectors
    /// trace (0.2,0.2) to (0.6,0.4), then to (0.6,0.8), then back to (0.2,0.8).
    /// </summary>
    protected override void Draw()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0f, 0f), new SKPoint(0.2f, 0f), new SKPoint(0.2f, 1f), new SKPoint(0f, 1f) }, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.2f, 0.2f), new SKPoint(0.6f, 0.4f), 0.2f, 0.2f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.6f, 0.4f), new SKPoint(0.6f, 0.8f), 0.2f, 0.2f);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.6f, 0.8f), new SKPoint(0.2f, 0.8f), 0.2f, 0.2f);
    }
}

internal sealed class ArrowCornerSample : CanvasBase
{
    protected override void Draw()
    {
        // The two corner triangles have legs of 0.45, which leaves a diagonal band between them.
        // The dot and the connector from (0.75,0.25) to (0.25,0.75) are drawn inside that band.
        var topRight = new SKPoint[] { new SKPoint(0.55f, 0f), new SKPoint(1f, 0f), new SKPoint(1f, 0.45f) };
        DrawPolygon(topRight, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);

        var bottomLeft = new SKPoint[] { new SKPoint(0f, 0.55f), new SKPoint(0f, 1f), new SKPoint(0.45f, 1f) };
        DrawPolygon(bottomLeft, ThemeConfig.GetAccentFillColor(), false, ResourceStrings.GetString(1582508818), 1f);

        DrawDot(new SKPoint(0.47f, 0.47f), 0.5f, ThemeConfig.GetBorderFillColor(), false);
        DrawConnector(ThemeConfig.GetBorderFillColor(), ThemeConfig.GetHeaderFillColor(), new SKPoint(0.75f, 0.25f), new SKPoint(0.25f, 0.75f), 0.3f, 0.3f);
    }
}

internal sealed class CircleSample2 : CanvasBase
{
    protected override void Draw()
    {
        // The circle and the crosshair share the centre and the 0.9 size. The fill is the accent
        // colour shifted by 30 through OffsetColor.
        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 30), false);
        DrawCrosshair(new SKPoint(0.5f, 0.5f), 0.9f, ForegroundColor());
    }
}

/// <summary>
/// Nothing keeps showlist and valuelist the same length. Both lists stay null until they are
/// assigned.
/// </summary>
internal sealed class TouchShape
{


    String _type;

    int _currentvalue;

    int _defaultvalue;

    String _tooltip;

    String _showname;

    Boolean _visible;

    bool _enable;

    List<string> _showlist;

    List<string> _valuelist;


    public string ControlType { get => _type; set => _type = value; }
    public int currentvalue { get => _currentvalue; set => _currentvalue = value; }
    public int defaultvalue { get => _defaultvalue; set => _defaultvalue = value; }
    public string tooltip { get => _tooltip; set => _tooltip = value; }
    public string showname { get => _showname; set => _showname = value; }
    public bool visible { get => _visible; set => _visible = value; }
    public bool enable { get => _enable; set => _enable = value; }
    public List<string> showlist { get => _showlist; set => _showlist = value; }
    public List<string> valuelist { get => _valuelist; set => _valuelist = value; }
}
