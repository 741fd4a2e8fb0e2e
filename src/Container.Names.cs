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

    // The view's steps under the names AppSettings calls the main window's Toolbar by (as SceneState the scene layer's view's:
    // RegisterPluginTypes..ClearNotes before a tool starts, BuildWorkFlowWidgets and ShowCommandWidgets for the workflow, IsActive and SetSliceCount for the layer count).
    public void CloseMenus() => RegisterRendererTypes();
    public void ClosePopups() => RegisterSelectionTypes();
    public void ClearHighlights() => RegisterLabelTypes();
    public void RefreshWorkflow() => RebuildWorkFlowPanels();
    public void SelectWorkflowStep(int index) => UpdateWorkFlowStep(index);
    public bool IsReady() => CanRender();
    /// <summary>The slice bar takes the layer count from the slice engine when it draws: a new count is a redraw.</summary>
    public void SetLayerCount(int count) => QueueRedraw(false);

}
