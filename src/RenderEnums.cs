/// <summary>
/// The pass an object is drawn in; its number goes to the pick/collision shader as the item kind.
/// </summary>
public enum RenderLayer
{
    Model = 0,
    Highlight = 1,
    Picking = 2,
    Overlay = 3,
    LinkedCopy = 4,

    /// <summary>The pick pass under its other name.</summary>
    Pick = Picking,
}

/// <summary>
/// How the flat quad/mesh shader fills: plain colour, textured, or with rounded corners. The number goes to the
/// shader's mode input.
/// </summary>
public enum MeshDrawMode
{
    Solid = 0,
    Textured = 1,
    Rounded = 2,
}

/// <summary>
/// How far the printer's light engine is switched on for a test exposure.
/// </summary>
public enum LightMode
{
    Off = 0,
    Full = 1,
}

/// <summary>
/// The colour a support point shows in the 3D view. The generator's reasons (Invalid, TooClose ...) are names for
/// the colours they show as.
/// </summary>
public enum ColorIndex
{
    Default = 0,
    Red,
    Magenta,
    LightPink,
    Purple,
    Brown,
    LightBlue,
    DarkBlue,
    DarkOliveGreen,
    Yellow,
    YellowGreen,
    Orange,
    Aqua,
    GreenYellow,
    White,
    Indigo,

    None = Default,
    Invalid = Red,
    Masked = Magenta,
    TooClose = LightPink,
    SameGroup = Purple,
    NearPinned = Brown,
    PinnedNeighbor = LightBlue,
    EdgeAnchor = DarkBlue,
    EdgeNeighbor = DarkOliveGreen,
    HigherAnchor = Yellow,
    HigherNeighbor = YellowGreen,
    Hollow = Orange,
    Round = Aqua,
    Menu = GreenYellow,
}

/// <summary>
/// Progress of a drawing that is begun, drawn into and closed.
/// </summary>
public enum DrawState
{
    Initial = 0,
    Started = 1,
    Drawing = 2,
    Closed = 3,
}

/// <summary>
/// Primitive kinds of the pick and point renderers, with GL's primitive values (GL_POINTS, GL_LINES, GL_TRIANGLES).
/// </summary>
public enum PrimitiveKind
{
    Points = 0x0000,
    Lines = 0x0001,
    Triangles = 0x0004,

    /// <summary>Line picking (the name the curve pick pass uses).</summary>
    CheckGLError = Lines,
}

/// <summary>
/// Which parts of an object a pick tests.
/// </summary>
public enum PickTarget
{
    Faces = 0,
    Edges = 1,
    Vertices = 2,
}

/// <summary>
/// Shapes the pick renderer can draw.
/// </summary>
public enum DrawKind
{
    Sphere = 0,
    Cube = 1,
    Cone = 2,
}

/// <summary>
/// Passes of the overlay command list.
/// </summary>
public enum DrawPass
{
    Scene = 0,
    Overlay = 1,
}
