/*
 * Adapts an OpenTK GL control to IPrinterControl, filling its parent with vertical sync off.
 * WinForms paint and mouse events are forwarded to private events that callers join through the
 * Add/Remove handler pairs, with each mouse event repackaged as MouseEventData. Getter/setter
 * pairs read and write the control's size and the pointer position, while Start, Pause and Stop
 * repaint, swap buffers and make the GL context current.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;

public sealed class GlView : GLControl, IPrinterControl
{
    /// <summary>
    /// Raised from Paint; AddErrorHandler and RemoveErrorHandler manage its subscribers.
    /// </summary>
    private event EventHandler paintRequested;
    private event EventHandler<MouseEventData> mousePressed;
    private event EventHandler<MouseEventData> mouseMoved;
    private event EventHandler<MouseEventData> mouseReleased;
    private event EventHandler<MouseEventData> mouseWheeled;

    public GlView(GraphicsMode a)
        : base(a)
    {
        VSync = false;
        Dock = DockStyle.Fill;
        // Each WinForms paint is passed on with the view as sender, so subscribers do the drawing;
        // with none attached, nothing is drawn here.
        Paint += (s, e) =>
        {
            paintRequested?.Invoke(this, EventArgs.Empty);
        };
        MouseDown += HandleMouseDown;
        MouseMove += HandleMouseMove;
        MouseUp += HandleMouseUp;
        MouseWheel += HandleMouseWheel;
    }

    void IPrinterControl.SetMode(CursorKind a)
    {
        Cursor = MainForm.CursorFor(a);
    }

    /// <summary>
    /// Returns the control's width in pixels, the same property SetLayerCount writes.
    /// </summary>
    public int GetLayerCount()
    {
        return Width;
    }

    public void SetLayerCount(int a)
    {
        Width = a;
    }

    /// <summary>
    /// Returns the control's height in pixels, the same property SetCurrentLayer writes.
    /// </summary>
    public int GetCurrentLayer()
    {
        return Height;
    }

    public void SetCurrentLayer(int a)
    {
        Height = a;
    }

    /// <summary>
    /// Uses the pointer's screen coordinates, not coordinates relative to this control.
    /// </summary>
    public ScreenPoint GetSettings()
    {
        return new ScreenPoint(Cursor.Position.X, Cursor.Position.Y);
    }

    public void SetSettings(ScreenPoint a)
    {
        // TriangleRef becomes screen X and PointRef screen Y, matching how GetSettings fills them.
        Cursor.Position = new Point(a.TriangleRef, a.PointRef);
    }

    /// <summary>
    /// Only exact single-button values match, so a combined value such as Left | Right, or no
    /// button during a move, maps to None.
    /// </summary>
    public static MouseButtonKind ConvertButtons(MouseButtons a)
    {
        if (a == MouseButtons.Left)
            return MouseButtonKind.Left;
        if (a == MouseButtons.Right)
            return MouseButtonKind.Right;
        if (a == MouseButtons.Middle)
            return MouseButtonKind.Middle;
        return MouseButtonKind.None;
    }

    public void AddErrorHandler(EventHandler a)
    {
        paintRequested += a;
    }

    public void RemoveErrorHandler(EventHandler a)
    {
        paintRequested -= a;
    }

    public void AddProgressHandler(EventHandler<MouseEventData> a)
    {
        mousePressed += a;
    }

    public void RemoveProgressHandler(EventHandler<MouseEventData> a)
    {
        mousePressed -= a;
    }

    public void AddStatusHandler(EventHandler<MouseEventData> a)
    {
        mouseMoved += a;
    }

    public void RemoveStatusHandler(EventHandler<MouseEventData> a)
    {
        mouseMoved -= a;
    }

    public void AddLayerHandler(EventHandler<MouseEventData> a)
    {
        mouseReleased += a;
    }

    public void RemoveLayerHandler(EventHandler<MouseEventData> a)
    {
        mouseReleased -= a;
    }

    public void AddWarningHandler(EventHandler<MouseEventData> a)
    {
        mouseWheeled += a;
    }

    public void RemoveWarningHandler(EventHandler<MouseEventData> a)
    {
        mouseWheeled -= a;
    }

    /// <summary>
    /// Load and Resize are the base control's own events, so these handlers receive its standard
    /// arguments.
    /// </summary>
    public void AddStartedHandler(EventHandler a)
    {
        Load += a;
    }

    public void RemoveStartedHandler(EventHandler a)
    {
        Load -= a;
    }

    public void AddFinishedHandler(EventHandler a)
    {
        Resize += a;
    }

    public void RemoveFinishedHandler(EventHandler a)
    {
        Resize -= a;
    }

    public void Start()
    {
        // Refresh repaints at once, which raises Paint and so paintRequested.
        Refresh();
    }

    public void Pause()
    {
        // Presents whatever was rendered into the back buffer.
        SwapBuffers();
    }

    public void Resume()
    {
    }

    public void Stop()
    {
        // Returns early when the context is already current, so MakeCurrent runs only when
        // switching contexts and only if AppHost.IsGlReady() returns true.
        if (Context.IsCurrent)
            return;
        if (!AppHost.IsGlReady())
            return;
        MakeCurrent();
    }

    public float GetProgress()
    {
        return 1.0F;
    }

    private void HandleMouseDown(object a, MouseEventArgs d)
    {
        mousePressed?.Invoke(this, new MouseEventData(d.X, d.Y, d.Delta, ConvertButtons(d.Button)));
    }

    private void HandleMouseMove(object a, MouseEventArgs d)
    {
        mouseMoved?.Invoke(this, new MouseEventData(d.X, d.Y, d.Delta, ConvertButtons(d.Button)));
    }

    private void HandleMouseUp(object a, MouseEventArgs d)
    {
        mouseReleased?.Invoke(this, new MouseEventData(d.X, d.Y, d.Delta, ConvertButtons(d.Button)));
    }

    private void HandleMouseWheel(object a, MouseEventArgs d)
    {
        // Delta carries the wheel movement, in multiples of 120 per notch on standard mice.
        mouseWheeled?.Invoke(this, new MouseEventData(d.X, d.Y, d.Delta, ConvertButtons(d.Button)));
    }
}
