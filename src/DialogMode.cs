/// <summary>
/// Selection mode of a selection tool (how faces are picked: SelectionTool's branches). The
/// select-mode commands set the modes under their own names, each the mode whose title
/// (SelectionTool.BuildTitle) is the command's tag.
/// </summary>
public enum DialogMode
{
    Click,
    Brush,
    Plane,
    Region,
    Connected,
    Angle,
    Lasso,
    px,
    Confirm,
    OkCancel,
    /// <summary>Click selection under the name StartupPage sets (its triangle icon; Click has the tool's own title).</summary>
    None = Click,
    /// <summary>Brush selection under the name SelectionTool2 sets (tag 3022, the brush title).</summary>
    Select = Brush,
    /// <summary>Coplanar selection under the name SelectionCommand sets (tag 3062, the plane title).</summary>
    Polygon = Plane,
    /// <summary>Region selection (up to crease edges) under the name SupportModeTool sets (tag 3042, the region title).</summary>
    Support = Region,
    /// <summary>Connected selection under the name ImportToolDescriptor sets (tag 3072, the connected title).</summary>
    API = Connected,
    /// <summary>Angle selection under the name StartupTaskPage sets (tag 3032, the angle title).</summary>
    ArcCirclePattern = Angle,
    /// <summary>Lasso selection under the name ModeSwitchTool sets (tag 3052, the lasso title; its red stroke icon).</summary>
    FaceOrNode = Lasso
}
