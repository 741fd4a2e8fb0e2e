/// <summary>
/// Which geometry the 3D view shows (SceneState.displayMode): the normal model, its points, points and lines,
/// or the intersection view.
/// </summary>
public enum DisplayMode2
{
    Normal = 0,
    Points = 1,
    PointLine = 2,
    IntersectMode = 3,
    /// <summary>Point mode under the name the support drawing reads it by (SupportLattice.GetDisplayMode: contact lines).</summary>
    Wireframe = Points,
    /// <summary>Intersection mode under the name the support drawing reads it by (SupportLattice.GetDisplayMode).</summary>
    SeeThrough = IntersectMode,
    Model = 6,

    Default = Normal,

    /// <summary>Everything shown: what the intersection view returns to.</summary>
    AllInclusive = Normal,
}
