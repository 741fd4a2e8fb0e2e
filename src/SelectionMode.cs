/// <summary>
/// Selection modes: which view of the supports is shown (also called SelectionMode, SupportViewMode and,
/// at NormalViewMode, SelectionKind).
/// </summary>
public enum SelectionMode
{
    Default,
    None,
    Load,
    Stress,
    Intersection,
    Points,
    /// <summary>Leaving the intersection view returns to the plain view.</summary>
    Normal = None,
    /// <summary>Leaving the support view returns to the plain view.</summary>
    Classed_Style = None,
    /// <summary>The support view (segments and nodes drawn).</summary>
    Compact_Style = Default,
}
