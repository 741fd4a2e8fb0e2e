using System;

/// <summary>
/// The window the 3D view draws into (GlViewport): its size, cursor, input events and GL context.
/// ModelView talks to it through this interface.
/// </summary>
public interface IViewportHost
{
    int GetViewWidth();

    void SetViewWidth(int width);

    int GetViewHeight();

    void SetViewHeight(int height);

    /// <summary>Cursor position in screen coordinates.</summary>
    GridPoint GetCursorPosition();

    void SetCursorPosition(GridPoint point);

    void SetCursorShape(CursorShape shape);

    void AddRedrawHandler(EventHandler handler);

    void RemoveRedrawHandler(EventHandler handler);

    void AddButtonPressedHandler(EventHandler<ValueChangedArgs> handler);

    void RemoveButtonPressedHandler(EventHandler<ValueChangedArgs> handler);

    void AddPointerMovedHandler(EventHandler<ValueChangedArgs> handler);

    void RemovePointerMovedHandler(EventHandler<ValueChangedArgs> handler);

    void AddButtonReleasedHandler(EventHandler<ValueChangedArgs> handler);

    void RemoveButtonReleasedHandler(EventHandler<ValueChangedArgs> handler);

    void AddWheelTurnedHandler(EventHandler<ValueChangedArgs> handler);

    void RemoveWheelTurnedHandler(EventHandler<ValueChangedArgs> handler);

    void AddLoadedHandler(EventHandler handler);

    void RemoveLoadedHandler(EventHandler handler);

    void AddResizedHandler(EventHandler handler);

    void RemoveResizedHandler(EventHandler handler);

    /// <summary>Repaints now: the redraw handlers run before this returns.</summary>
    void RequestRedraw();

    /// <summary>Swaps the GL buffers.</summary>
    void Present();

    void Idle();

    /// <summary>Makes the GL context current, on the owner thread only.</summary>
    void MakeContextCurrent();

    float GetScaleFactor();
}

/// <summary>
/// The names ModelView uses for IViewportHost calls, each forwarding to the interface member.
/// </summary>
public static class ViewportHostExtensions
{
    public static int GetWidth(this IViewportHost host) => host.GetViewWidth();

    public static void SetWidth(this IViewportHost host, int width) => host.SetViewWidth(width);

    public static int GetHeight(this IViewportHost host) => host.GetViewHeight();

    public static void SetHeight(this IViewportHost host, int height) => host.SetViewHeight(height);

    public static void SetCursor(this IViewportHost host, CursorShape shape) => host.SetCursorShape(shape);

    public static void AddPaintHandler(this IViewportHost host, EventHandler handler) => host.AddRedrawHandler(handler);

    public static void AddLoadHandler(this IViewportHost host, EventHandler handler) => host.AddLoadedHandler(handler);

    public static void AddResizeHandler(this IViewportHost host, EventHandler handler) => host.AddResizedHandler(handler);

    public static void AddMouseDownHandler(this IViewportHost host, EventHandler<ValueChangedArgs> handler) => host.AddButtonPressedHandler(handler);

    public static void AddMouseMoveHandler(this IViewportHost host, EventHandler<ValueChangedArgs> handler) => host.AddPointerMovedHandler(handler);

    public static void AddMouseUpHandler(this IViewportHost host, EventHandler<ValueChangedArgs> handler) => host.AddButtonReleasedHandler(handler);

    public static void AddMouseWheelHandler(this IViewportHost host, EventHandler<ValueChangedArgs> handler) => host.AddWheelTurnedHandler(handler);

    public static void Invalidate(this IViewportHost host) => host.RequestRedraw();

    public static void MakeCurrent(this IViewportHost host) => host.MakeContextCurrent();

    public static void SwapBuffers(this IViewportHost host) => host.Present();
}
