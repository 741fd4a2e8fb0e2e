/// <summary>
/// Which geometry the 3D view shows (SceneState.displayMode): the normal model, its points, points and lines,
/// the intersection view, wireframe or see-through.
/// </summary>
public enum DisplayMode2
{
    Normal = 0,
    Points = 1,
    PointLine = 2,
    IntersectMode = 3,
    Wireframe = 4,
    SeeThrough = 5,
    Model = 6,

    Default = Normal,

    /// <summary>Everything shown: what the intersection view returns to.</summary>
    AllInclusive = Normal,
}
