using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A large cross-section region: the contours (over several layers) that are connected to each
/// other and each reach the large area or circumference limit.
/// </summary>
public sealed class LargePart
{
    public List<Contour> Contours = new List<Contour>();

    /// <summary>
    /// True when the parts share a contour or a contour of one touches a contour of the other.
    /// </summary>
    public bool Overlaps(LargePart other)
    {
        HashSet<Contour> own = new HashSet<Contour>(Contours);
        foreach (Contour contour in other.Contours)
        {
            if (own.Contains(contour))
                return true;
            if (contour.Neighbours().Any(own.Contains))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Takes over the other part's contours (each contour once).
    /// </summary>
    public void Merge(LargePart other)
    {
        HashSet<Contour> own = new HashSet<Contour>(Contours);
        foreach (Contour contour in other.Contours)
        {
            if (own.Add(contour))
                Contours.Add(contour);
        }
    }
}
