/*
 * Collects contours under a random Guid and keeps a running bounding box around all of them,
 * widened by each contour passed through AddItem.
 */
using System;
using System.Collections.Generic;

internal sealed class BoundedItemList
{
    public Guid Id;

    private List<Contour> items;

    public Point2D MinExtent;

    public Point2D MaxExtent;

    public BoundedItemList()
    {
        Id = Guid.NewGuid();
        items = new List<Contour>();
        // The extents start inverted, so the first contour's own min and max replace them; an
        // empty list keeps these sentinels.
        MinExtent = new Point2D(double.MaxValue);
        MaxExtent = new Point2D(double.MinValue);
    }

    public List<Contour> GetItems()
    {
        return items;
    }

    public void AddItem(Contour contour)
    {
        MinExtent = Point2D.Min(MinExtent, contour.MinPoint);
        MaxExtent = Point2D.Max(MaxExtent, contour.MaxPoint);
        items.Add(contour);
    }

    public void AddItems(List<Contour> contours)
    {
        foreach (Contour item in contours)
        {
            AddItem(item);
        }
    }

    /// <summary>
    /// Sums the point counts of all contours, not the number of contours.
    /// </summary>
    public int TotalCount()
    {
        int count = 0;
        foreach (Contour item in items)
        {
            count += item.Points.Count;
        }
        return count;
    }
}
