using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// SceneOverlay under the names the other copy of the view code calls it by (ViewRefresher):
/// each member forwards to the SceneOverlay member its twin caller uses.
/// </summary>
internal sealed partial class SceneOverlay
{
    /// <summary>Pixels per grid step (pixelGridStep).</summary>
    public static int PixelGridStep
    {
        get { return pixelGridStep; }
        set { pixelGridStep = value; }
    }

    /// <summary>The grid labels are built (labelsBuilt); false rebuilds them on the next draw.</summary>
    public static bool IsValid
    {
        get { return labelsBuilt; }
        set { labelsBuilt = value; }
    }

    /// <summary>Same flag as IsValid, set false when settings change the grid.</summary>
    public static bool IsUpToDate
    {
        get { return labelsBuilt; }
        set { labelsBuilt = value; }
    }

    /// <summary>The platform image is re-rendered on the next draw (imageDirty).</summary>
    public static bool RefreshPending
    {
        get { return imageDirty; }
        set { imageDirty = value; }
    }

    /// <summary>Asks for every overlay buffer to be rebuilt on the next draw.</summary>
    public static void RefreshAll()
    {
        RequestRebuild();
    }

    public static void DrawBackground(int width, int height)
    {
        DrawBackdrop(width, height);
    }

    public static void DrawOrientation(int width, int height, float scale)
    {
        DrawPlatformImage(width, height, scale);
    }

    /// <summary>The overlays drawn under the objects (grid, build box, labels...).</summary>
    public static void DrawScene()
    {
        DrawOverlays();
    }

    /// <summary>The arrowhead triangles from start to end (BuildRibbonSegments).</summary>
    public static List<Triangle6> Line(Vector33 start, Vector33 end, SKColor color)
    {
        return BuildRibbonSegments(start, end, color);
    }

    public static List<Triangle6> CreateToolTipObject(Vector33 start, Vector33 end, SKColor color)
    {
        return BuildRibbonSegments(start, end, color);
    }
}
