using System.Collections.Generic;

public partial class Chunk
{
    /// <summary>Z of the layer the outline lies in.</summary>
    public double Z => Height;

    /// <summary>
    /// Makes the outline implicitly closed: a last point that repeats the first is dropped, since
    /// the last point always joins the first.
    /// </summary>
    public void Close()
    {
        List<DoublePoint> points = Points;
        if (points.Count > 1 && points[0].X == points[points.Count - 1].X && points[0].Y == points[points.Count - 1].Y)
        {
            points.RemoveAt(points.Count - 1);
            Points = points;
        }
    }
}
