/// <summary>
/// Cursor and view-host modes: the mouse cursors a view shows, the on/off state of a mode and the
/// host modes (HMI, screen protector edit, status).
/// </summary>
public enum CursorKind
{
    Default,
    Off,
    On,
    /// <summary>The view's cursor over a hovered panel (the panels' hover sets it, GlView's CursorFor shows On as the hand): On.</summary>
    Hand = On,
    HandPan,
    Pan,
    Crosshair,
    Cross,
    CursorMove,
    Rotate,
    ZoomIn,
    ZoomOut,
    SlideX,
    Fall,
    Wait,
    VIEW_FROM_ABOVE,
    VIEW_FROM_FRONT,
    HMI_MODE,
    SCREEN_PROTECTOR_EDIT,
    STATUS_NORMAL,
    STATUS_HOVER = On
}
