using SkiaSharp;

// Icons drawn by IconCache/TypeHelper.GetIcon(typeof(X), size): each paints its shape in 0..1 icon coordinates.
// The int constructor is the one IconCache creates them with.

/// <summary>Workflow step icon: an outlined triangle.</summary>
internal sealed class TriangleIconPainter : IconDrawer
{
    public TriangleIconPainter(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0.5f, 0.1f), new SKPoint(0.92f, 0.88f), new SKPoint(0.08f, 0.88f) }, GetAccentColor(), false, "C1", 1f);
    }
}

/// <summary>Workflow step icon: an outlined square.</summary>
internal sealed class SquareIconPainter : IconDrawer
{
    public SquareIconPainter(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.15f, 0.15f, 0.7f, 0.7f, GetAccentColor(), false, 1f);
    }
}

/// <summary>Workflow step icon: a ring.</summary>
internal sealed class RingIconPainter : IconDrawer
{
    public RingIconPainter(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.75f, GetAccentColor(), 2f);
    }
}

/// <summary>Workflow step icon: a shaded hexagon (a cube seen corner-on).</summary>
internal sealed class HexagonIconPainter : IconDrawer
{
    public HexagonIconPainter(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawHexagonFaces(GetAccentColor(), GetShadeColor(), GetBaseColor());
    }
}

/// <summary>Workflow step icon: a screen with an overlay frame in its corner.</summary>
internal sealed class ScreenOverlayRenderer : IconDrawer
{
    public ScreenOverlayRenderer(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.05f, 0.15f, 0.9f, 0.6f, GetPrimaryColor(), true, 1.5f);
        DrawRectangle(0.55f, 0.2f, 0.35f, 0.25f, GetAccentColor(), false, 1f);
        DrawLine(0.35f, 0.9f, 0.65f, 0.9f, GetPrimaryColor(), 1.5f);
    }
}

/// <summary>Open-document icon: a page with a folded corner and text lines.</summary>
internal sealed class DocumentIconDrawing : IconDrawer
{
    public DocumentIconDrawing(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0.2f, 0.05f), new SKPoint(0.62f, 0.05f), new SKPoint(0.82f, 0.25f), new SKPoint(0.82f, 0.95f), new SKPoint(0.2f, 0.95f) }, GetBaseColor(), false, "C1", 1f);
        DrawPolyline(new SKPoint[] { new SKPoint(0.62f, 0.05f), new SKPoint(0.62f, 0.25f), new SKPoint(0.82f, 0.25f) }, GetContrastColor(), 1f);
        for (int i = 0; i < 4; i++)
        {
            float y = 0.42f + i * 0.13f;
            DrawLine(0.3f, y, 0.72f, y, GetContrastColor(), 1f);
        }
    }
}

/// <summary>Support node colour legend icon: an empty frame.</summary>
internal sealed class FrameOverlay : IconDrawer
{
    public FrameOverlay(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.8f, GetPrimaryColor(), true, 2f);
    }
}

/// <summary>Solid-with-wireframe view icon: a cube with its edges drawn.</summary>
internal sealed class FocusPicker : IconDrawer
{
    public FocusPicker(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawHexagonFaces(GetAccentColor(), GetShadeColor(), GetBaseColor());
        DrawCube(GetContrastColor(), 1f);
    }
}

/// <summary>An empty (transparent) icon, for tree rows that show no symbol.</summary>
internal sealed class BlankGlyph : IconDrawer
{
    public BlankGlyph(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
    }
}

/// <summary>Dial gauge icon: a half-circle scale with a needle.</summary>
internal sealed class DialGaugeRenderer : IconDrawer
{
    public DialGaugeRenderer(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawArcStroke(GetPrimaryColor(), 0.1f, 0.2f, 0.8f, 0.8f, 180f, 180f, 2f);
        DrawLine(0.5f, 0.6f, 0.75f, 0.3f, GetAccentColor(), 2f);
        DrawDot(new SKPoint(0.5f, 0.6f), 0.12f, GetPrimaryColor(), false);
    }
}

/// <summary>Disconnected-printer icon: a level gauge line with its end marks.</summary>
internal sealed class LineGaugeRenderer : IconDrawer
{
    public LineGaugeRenderer(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, GetPrimaryColor(), 2f);
        DrawLine(0.1f, 0.35f, 0.1f, 0.65f, GetPrimaryColor(), 2f);
        DrawLine(0.9f, 0.35f, 0.9f, 0.65f, GetPrimaryColor(), 2f);
    }
}

/// <summary>Collision detection (off) icon: a point marker.</summary>
internal sealed class PointMarkerRenderer : IconDrawer
{
    public PointMarkerRenderer(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, GetPrimaryColor(), 1.5f);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.25f, GetAccentColor(), true);
    }
}

/// <summary>Import icon: a polygon outline with an arrow into it.</summary>
internal sealed class PolygonPreviewOverlay : IconDrawer
{
    public PolygonPreviewOverlay(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[] { new SKPoint(0.3f, 0.35f), new SKPoint(0.95f, 0.35f), new SKPoint(0.95f, 0.95f), new SKPoint(0.3f, 0.95f) }, GetBaseColor(), false, "C1", 1f);
        DrawArrow(GetAccentColor(), GetAccentColor(), new SKPoint(0.05f, 0.05f), new SKPoint(0.55f, 0.6f), 1f, 3f);
    }
}

/// <summary>Licence removal icon: a key with a cross.</summary>
internal sealed class GlobalSettings : IconDrawer
{
    public GlobalSettings(int size) : base(size, string.Empty)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.3f, 0.35f), 0.35f, GetPrimaryColor(), 2f);
        DrawLine(0.42f, 0.47f, 0.85f, 0.9f, GetPrimaryColor(), 2f);
        DrawLine(0.7f, 0.75f, 0.8f, 0.65f, GetPrimaryColor(), 2f);
        DrawLine(0.55f, 0.05f, 0.95f, 0.45f, SKColors.Red, 2f);
        DrawLine(0.95f, 0.05f, 0.55f, 0.45f, SKColors.Red, 2f);
    }
}
