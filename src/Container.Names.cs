using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// The names scene-layer callers use for the window's 3D view. Each forwards to the member that
/// holds the same value or does the same step.
/// </summary>
internal sealed partial class Container
{
    public void SetCursor(CursorShape shape) => SetCursorShape(shape);

    /// <summary>Width and height of the view in pixels (the layout elements place themselves by them).</summary>
    public int GetWidth() => ViewWidth();
    public int GetHeight() => ViewHeight();

    /// <summary>Size of the view image the lasso reads back.</summary>
    public int GetImageWidth() => ViewWidth();
    public int GetImageHeight() => ViewHeight();

    /// <summary>True while the view renders on its own (panning, rotating, wheel, slice bar), so a step that changed the scene need not ask for a redraw.</summary>
    public bool IsPlaying() => IsBusyInteracting();

}
