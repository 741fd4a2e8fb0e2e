/// <summary>
/// Which geometry the 3D view shows (SceneState.displayMode): the normal model, its points, points and lines,
/// or the intersection view. The values are those of SelectionMode (AppSettings.Selection) for the same modes:
/// Normal is None, Points is Load, PointLine is Default, IntersectMode is Stress (Bendable's drawing).
/// </summary>
public enum DisplayMode2
{
    Normal = 1,
    Points = 2,
    PointLine = 0,
    IntersectMode = 3,
    /// <summary>Point mode under the name the support drawing reads it by (SupportLattice.GetDisplayMode: contact lines).</summary>
    Wireframe = Points,
    /// <summary>Intersection mode under the name the support drawing reads it by (SupportLattice.GetDisplayMode).</summary>
    SeeThrough = IntersectMode,
    /// <summary>The normal view mode's name for it (ViewMode, as its twin NormalViewMode sets SelectionMode.None).</summary>
    Model = Normal,

    Default = Normal,

    /// <summary>Everything shown: what the intersection view returns to.</summary>
    AllInclusive = Normal,
}
