public sealed partial class Segment2
{
    public float Width;
    public float Center;
    public int Index;
    public float Margin;
    public float MinWidth;
    public float Extra;

    public Segment2(float width, float center, int index)
    {
        this.Width = width;
        this.Center = center;
        this.Index = index;
        this.MinWidth = width;
    }

    /// <summary>
    /// Scales the width by 1000 and rounds to the nearest integer, with halves going to the even
    /// neighbour.
    /// </summary>
    public int ToMicrons()
    {
        return (int)System.Math.Round(this.Width * 1000f);
    }

    public float GetBottom()
    {
        return this.Center - 0.5f * this.Width;
    }

    public float GetTop()
    {
        return this.Center + 0.5f * this.Width;
    }

    public Segment2 Clone()
    {
        return (Segment2)this.MemberwiseClone();
    }

    /// <summary>
    /// Grows this segment upward by the other's width while keeping its bottom fixed. A segment
    /// with center 1 and width 2 (0 to 2), merged with one of width 1, ends with width 3 and center
    /// 1.5, covering 0 to 3. The other segment's Center is not read.
    /// </summary>
    public void Merge(Segment2 other)
    {
        this.Width += other.Width;
        this.Center += 0.5f * other.Width;
        this.MinWidth = System.Math.Min(val1: other.MinWidth, val2: this.MinWidth);
    }
}
