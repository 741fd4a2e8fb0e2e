/// <summary>
/// A 2D segment with color, layer, cached length and an arrowhead point computed in the
/// constructor. The arrow size clamps a tenth of the length between two equal bounds of about 0.05,
/// so any finite length yields that constant. ArrowTip sits that size back from End and half of it
/// to the side. Translate rebuilds the segment through the constructor, so ArrowTip follows the
/// moved points. IsSameAs compares endpoints in order, so a reversed segment does not match.
/// </summary>
internal struct Segment
{
    public DoublePoint Start;
    public DoublePoint End;
    public DoublePoint ArrowTip;
    private SkiaSharp.SKColor color;
    private double length;
    public int layer;

    public Segment(DoublePoint start, DoublePoint end, SkiaSharp.SKColor segmentColor, int segmentLayer) : this()
    {
        Start = start;
        End = end;
        color = segmentColor;
        length = (end - start).Length();
        layer = segmentLayer;
        DoublePoint back = (start - end).Normalized();
        double size = System.Math.Min(0.05000000074505806, System.Math.Max(0.05000000074505806, 0.10000000149011612 * length));
        ArrowTip = end + size * back + 0.5 * size * new DoublePoint(back.Y, -back.X);
    }

    public double GetLength()
    {
        return (End - Start).Length();
    }

    public DoublePoint Midpoint()
    {
        return (Start + End) / 2;
    }

    public Segment Translate(DoublePoint offset)
    {
        return new Segment(Start + offset, End + offset, color, layer);
    }

    public float Project(InverseRay ray)
    {
        return -1;
    }

    public DoublePoint Direction()
    {
        return End - Start;
    }

    public bool IsSameAs(Segment other)
    {
        if (MathUtil.AreClose(other.Start, Start))
            return MathUtil.AreClose(other.End, End);
        return false;
    }
}
