/// <summary>
/// Selection mode of a selection tool (how faces, nodes or regions are picked) and the button set
/// of its confirmation.
/// </summary>
public enum DialogMode
{
    None,
    Select,
    Click,
    FaceOrNode,
    Connected,
    Plane,
    Angle,
    Region,
    Polygon,
    Lasso,
    Brush,
    Support,
    ArcCirclePattern,
    API,
    px,
    Confirm,
    OkCancel
}
