/*
 * Groups contours and compares groups by object identity. Two groups share a stroke when they hold
 * the same Contour instance. Merging copies the other group's contours in without duplicates. A
 * group counts as large only when it has at least two contours and its longest ink reaches the
 * CupMinimumSize setting.
 */
using System.Collections.Generic;
using System.Linq;

public sealed class LayerGroup
{
    public List<Contour> Contours = new List<Contour>();

    public LayerGroup()
    {
    }

    public bool SharesStrokeWith(LayerGroup other)
    {
        foreach (Contour contour in Contours)
        {
            foreach (Contour otherContour in other.Contours)
            {
                // Reference identity: two separate contours with equal geometry do not count as
                // shared.
                if (ReferenceEquals(contour, otherContour))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void RemoveStrokes(LayerGroup other)
    {
        foreach (Contour contour in other.Contours)
        {
            // AddIfAbsent keeps a contour already in this group from being added twice; the other
            // group's list is only read.
            GeometryExtensions.AddIfAbsent(Contours, contour);
        }
    }

    public bool HasLargeStroke()
    {
        if (Contours.Count <= 1)
        {
            return false;
        }
        // Example: inks of 3 and 8 with a minimum of 10 give false, while a longest ink of exactly
        // 10 gives true.
        if (Contours.Max(c => c.GetInkLength()) < AppSettings.GetSettings().CupMinimumSize)
        {
            return false;
        }
        return true;
    }
}
