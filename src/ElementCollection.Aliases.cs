using System.Collections.Generic;

/// <summary>
/// The names the slice analysis overlay and the support generator use for the contour list.
/// </summary>
public sealed partial class ElementCollection
{
    public List<Contour> Elements => List;

    public List<Contour> Contours => List;
}
