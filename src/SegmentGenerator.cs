using System;
using System.Collections.Generic;

/// <summary>
/// Fills a rectangle from Start to End with rows spaced Step apart along X, each
/// row spanning from start to end on Y.
/// </summary>
internal sealed class SegmentGenerator
{

    public Guid Id;

    public Point2D Start;

    public Point2D End;

    public double Step;

    public List<SampleTable> Segments;

    public SegmentGenerator(Guid id, Point2D src, Point2D des, double step, double width, double offset, int sn)
    {
        Id = id;
        Start = src;
        End = des;
        Step = step;
        Segments = new List<SampleTable>();

        // The end bound is extended by one step, so the last row can lie just past End. For
        // example, from 0 to 1 with step 0.4 gives rows at 0, 0.4, 0.8 and 1.2. A step of zero or
        // less never ends.
        for (double y = src.X; y < des.X + step; y += step)
        {
            double x = src.Y;

            // When offset is non-zero, every second row (1, 3, 5, ...) has its start shifted by
            // offset, giving a staggered pattern.
            if (offset != 0.0 && Segments.Count % 2 != 0)
                x += offset;

            Segments.Add(new SampleTable(y, x, des.Y, width, sn));
        }
    }
}
