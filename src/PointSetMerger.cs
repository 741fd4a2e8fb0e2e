/*
 * Holds a group of spans and joins groups at their closest endpoints. MinDistanceTo and MergeFrom
 * run the same search over every endpoint pairing between two groups. MinDistanceTo only reports
 * the smallest distance, while MergeFrom keeps the winning pair of points and absorbs the other
 * group.
 */
using FCore.geometry;
using FCore.mesh;
using System.Collections.Generic;

internal sealed class PointSetMerger
{
    public List<Span2> Points = new List<Span2>();

    /// <summary>
    /// Checks four endpoint pairings (start/start, start/end, end/start, end/end) for every pair of
    /// spans, so the cost grows with the product of the two list sizes. If either list is empty the
    /// loops never run and float.MaxValue is returned. For example, spans (0,0)-(1,0) and
    /// (3,0)-(4,0) give 2, measured from (1,0) to (3,0).
    /// </summary>
    public float MinDistanceTo(PointSetMerger other)
    {
        float minDistance = float.MaxValue;
        foreach (Span2 outline in other.Points)
        {
            foreach (Span2 span in Points)
            {
                float distance1 = (outline.Start - span.Start).Length();
                if (distance1 < minDistance)
                    minDistance = distance1;
                float distance2 = (outline.Start - span.End).Length();
                if (distance2 < minDistance)
                    minDistance = distance2;
                float distance3 = (outline.End - span.Start).Length();
                if (distance3 < minDistance)
                    minDistance = distance3;
                float distance4 = (outline.End - span.End).Length();
                if (distance4 < minDistance)
                    minDistance = distance4;
            }
        }
        return minDistance;
    }

    /// <summary>
    /// Adds one bridging span from other's nearest endpoint to this group's nearest endpoint, then
    /// appends all of other's spans. The strict comparison keeps the first pair found on ties. If
    /// either list is empty, the bridge joins two Vector33.Zero points. other is left
    /// unchanged.
    /// </summary>
    public void MergeFrom(PointSetMerger other)
    {
        // Starting at float.MaxValue lets the first finite distance win.
        float minDistance = float.MaxValue;
        Vector33 otherPoint = Vector33.Zero;
        Vector33 ownPoint = Vector33.Zero;
        foreach (Span2 outline in other.Points)
        {
            foreach (Span2 span in Points)
            {
                Vector33 difference = outline.Start - span.Start;
                float distance1 = difference.Length();
                if (distance1 < minDistance)
                {
                    minDistance = distance1;
                    otherPoint = outline.Start;
                    ownPoint = span.Start;
                }
                difference = outline.Start - span.End;
                float distance2 = difference.Length();
                if (distance2 < minDistance)
                {
                    minDistance = distance2;
                    otherPoint = outline.Start;
                    ownPoint = span.End;
                }
                difference = outline.End - span.Start;
                float distance3 = difference.Length();
                if (distance3 < minDistance)
                {
                    minDistance = distance3;
                    otherPoint = outline.End;
                    ownPoint = span.Start;
                }
                difference = outline.End - span.End;
                float distance4 = difference.Length();
                if (distance4 < minDistance)
                {
                    minDistance = distance4;
                    otherPoint = outline.End;
                    ownPoint = span.End;
                }
            }
        }
        // The bridge span is appended before other's spans, so the list becomes this group's
        // spans, then the bridge, then other's spans in their own order.
        Points.Add(new Span2(otherPoint, ownPoint));
        Points.AddRange((IEnumerable<Span2>) other.Points);
    }
}
