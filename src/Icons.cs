using SkiaSharp;

// Icons the screens name that no file of the program draws. Each is drawn with the IconDrawer
// helpers in the icon's own coordinates (0..1), or left blank where the screen only needs a
// placeholder.

/// <summary>A cross: closes a panel or window.</summary>
internal sealed class CloseIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.25f, 0.25f, 0.75f, 0.75f, GetContrastColor(), 2f);
        DrawLine(0.75f, 0.25f, 0.25f, 0.75f, GetContrastColor(), 2f);
    }
}

/// <summary>A padlock: the item is locked.</summary>
internal sealed class LockedIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawArcStroke(GetContrastColor(), 0.3f, 0.12f, 0.4f, 0.5f, 180f, 180f, 1.5f);
        DrawLine(0.3f, 0.37f, 0.3f, 0.5f, GetContrastColor(), 1.5f);
        DrawLine(0.7f, 0.37f, 0.7f, 0.5f, GetContrastColor(), 1.5f);
        DrawRoundedRectangle(0.2f, 0.45f, 0.6f, 0.45f, 0.05f, GetContrastColor());
    }
}

/// <summary>Two bars: pause.</summary>
internal sealed class PauseBarsIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.25f, 0.2f, 0.17f, 0.6f, GetContrastColor(), false, 0f);
        DrawRectangle(0.58f, 0.2f, 0.17f, 0.6f, GetContrastColor(), false, 0f);
    }
}

/// <summary>A tick in a ring: printability check.</summary>
internal sealed class PrintabilityIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.8f, GetContrastColor(), 1.5f);
        DrawTick(0f, 0f);
    }
}

/// <summary>Printability display switched on.</summary>
internal sealed class PrintabilityOnIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawFilledOval(GetAccentColor(), 0.1f, 0.1f, 0.8f, 0.8f);
        DrawTick(0f, 0f);
    }
}

/// <summary>Printability display switched off.</summary>
internal sealed class PrintabilityOffIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.8f, GetContrastColor(), 1.5f);
        DrawLine(0.2f, 0.8f, 0.8f, 0.2f, GetContrastColor(), 1.5f);
    }
}

/// <summary>View of the critical local minima (the lowest points that need support).</summary>
internal sealed class SetViewCriticalMinimaIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawPolyline(new[] { new SKPoint(0.1f, 0.3f), new SKPoint(0.5f, 0.75f), new SKPoint(0.9f, 0.3f) }, GetContrastColor(), 1.5f);
        DrawDot(new SKPoint(0.5f, 0.75f), 0.25f, GetAccentColor(), false);
    }
}

/// <summary>View of the minima at height zero.</summary>
internal sealed class SetViewZeroMinimaButton : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.1f, 0.85f, 0.9f, 0.85f, GetContrastColor(), 1.5f);
        DrawPolyline(new[] { new SKPoint(0.15f, 0.3f), new SKPoint(0.5f, 0.8f), new SKPoint(0.85f, 0.3f) }, GetContrastColor(), 1.5f);
    }
}

/// <summary>A single support pole.</summary>
internal sealed class SinglePoleIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.5f, 0.15f, 0.5f, 0.8f, GetContrastColor(), 2f);
        DrawRectangle(0.3f, 0.8f, 0.4f, 0.1f, GetContrastColor(), false, 0f);
        DrawDot(new SKPoint(0.5f, 0.15f), 0.15f, GetAccentColor(), false);
    }
}

/// <summary>A chevron pointing down: expands a section.</summary>
internal sealed class ExpandIcon : IconDrawer
{
    private static SKColor pendingColor = SKColors.Empty;

    public ExpandIcon(int size)
        : base(size, null)
    {
    }

    /// <summary>A 16-pixel chevron in the given colour.</summary>
    public ExpandIcon(SKColor color)
        : base(ColorThen(color, 16), null)
    {
    }

    private static int ColorThen(SKColor color, int size)
    {
        // OnPaintContent runs inside the base constructor, before this constructor's body.
        pendingColor = color;
        return size;
    }

    protected override void OnPaintContent()
    {
        SKColor color = pendingColor == SKColors.Empty ? GetContrastColor() : pendingColor;
        pendingColor = SKColors.Empty;
        DrawPolyline(new[] { new SKPoint(0.2f, 0.35f), new SKPoint(0.5f, 0.65f), new SKPoint(0.8f, 0.35f) }, color, 2f);
    }
}

/// <summary>A square, a circle and a triangle: shape type.</summary>
internal sealed class ShapeIconType : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.35f, 0.35f, GetContrastColor(), true, 1f);
        DrawRing(new SKPoint(0.72f, 0.28f), 0.35f, GetContrastColor(), 1f);
        DrawPolygon(new[] { new SKPoint(0.5f, 0.55f), new SKPoint(0.85f, 0.9f), new SKPoint(0.15f, 0.9f) }, GetAccentColor(), false, null, 0f);
    }
}

/// <summary>Placeholder icon of a resource entry (blank).</summary>
internal sealed class IconResource : IconDrawer
{
}

/// <summary>Placeholder icon of the resources page (blank).</summary>
internal sealed class IconResources : IconDrawer
{
}

/// <summary>Placeholder icon of the icon builder command (blank).</summary>
internal sealed class IconBuilder : IconDrawer
{
}

/// <summary>Two offset squares: array copy.</summary>
internal sealed class ArrayCopyIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.45f, 0.45f, GetContrastColor(), true, 1f);
        DrawRectangle(0.45f, 0.45f, 0.45f, 0.45f, GetAccentColor(), false, 0f);
    }
}

/// <summary>A cube seen from the left, the left face shaded: left view.</summary>
internal sealed class LeftViewIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawHexagonFaces(GetBaseColor(), GetAccentColor(), GetBaseColor());
    }
}

/// <summary>Placeholder icon of the command menu entries (blank).</summary>
internal sealed class CommandMenuItem : IconDrawer
{
}

/// <summary>Placeholder icon of the custom control panel (blank).</summary>
internal sealed class CustomControlPanel : IconDrawer
{
}

/// <summary>Placeholder icon of the model view panel (blank).</summary>
internal sealed class ModelViewPanel : IconDrawer
{
}

/// <summary>Placeholder icon of a panel type entry (blank).</summary>
internal sealed class PanelType : IconDrawer
{
}

/// <summary>Placeholder icon of the scale tool panel (blank).</summary>
internal sealed class ScaleToolPanel : IconDrawer
{
}

/// <summary>Placeholder icon of the selection panel (blank).</summary>
internal sealed class SelectionView : IconDrawer
{
}

/// <summary>Placeholder icon of the tool belt panel (blank).</summary>
internal sealed class ToolbeltPanel : IconDrawer
{
}

/// <summary>Placeholder icon of the object tree panel (blank).</summary>
internal sealed class TObjectTreeView : IconDrawer
{
}
