/// <summary>
/// The camera view of the 3D view (SceneState.viewMode, AppSettings.ViewMode): perspective, the six axis views,
/// isometric and orthographic, plus the other modes callers test for. ShadingMode is the same enum.
/// Perspective is 0: OrientToFaceTool treats mode 0 as the perspective view. Perspective and the free
/// orthographic view (the isometric command's) are the two free-camera modes: EnumExtensions2.IsValid
/// (None, Hidden) and the label/grid scalers (PerspectiveFar, Orbit, TopDown) name them so; all other
/// modes are the fixed axis views.
/// </summary>
public enum LayoutMode
{
    Perspective = 0,
    Top = 1,
    Bottom = 2,
    Left = 3,
    Right = 4,
    Front = 5,
    Back = 6,
    Orthographic = 8,
    Isometric = Orthographic,
    PerspectiveFar = Orthographic,
    User = 10,
    Orbit = Orthographic,
    Wireframe = 12,
    Slices = 13,
    Pixels = 14,
    GDIFloat = 15,
    GraytScaleByte = 16,
    ConstructingTrimmingSurfaces = 17,
    peo = 18,
    peq = 19,
    None = Perspective,
    Hidden = Orthographic,

    /// <summary>
    /// The start-up view: the fixed plate view from above, which needs no eye position (nothing in the start sets a
    /// camera; the perspective view would look from the zero eye at the zero target).
    /// </summary>
    Default = Top,

    /// <summary>The isometric view command sets this.</summary>
    KonturOnly = Isometric,

    /// <summary>Top view (the camera looks down the Z axis).</summary>
    DisplayCameraViewTop = Top,

    /// <summary>A camera looking straight down, as the raster snapshot uses.</summary>
    Flat = Top,

    /// <summary>The zoom-by-scale (orthographic) view.</summary>
    TopDown = Orthographic,

    /// <summary>Perspective-like view whose label size follows the camera distance.</summary>
    XY = Perspective,
    MticsColor = PerspectiveFar,

    // View directions of the exported side-view pictures.
    TOP_TO_BOTTOM = Top,
    BOTTOM_TO_TOP = Bottom,
    RIGHT_TO_LEFT = Left,
    LEFT_TO_RIGHT = Right,
    FRONT_TO_BACK = Front,
    BACK_TO_FRONT = Back,
}
