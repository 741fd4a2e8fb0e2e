using System;
/// <summary>
/// An integer clip rectangle in pixel coordinates (y grows downward: top is the smaller y).
/// </summary>
public sealed class Bounds2D
{
    public int left;
    public int top;
    public int right;
    public int bottom;

    public Bounds2D(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public int Left { get { return left; } set { left = value; } }
    public int Top { get { return top; } set { top = value; } }
    public int Right { get { return right; } set { right = value; } }
    public int Bottom { get { return bottom; } set { bottom = value; } }

    public int Width { get { return right - left; } }
    public int Height { get { return bottom - top; } }

    /// <summary>Orders the edges so that left &lt;= right and top &lt;= bottom.</summary>
    public void Normalize()
    {
        if (left > right)
        {
            int t = left;
            left = right;
            right = t;
        }
        if (top > bottom)
        {
            int t = top;
            top = bottom;
            bottom = t;
        }
    }

    public bool Contains(int x, int y) { return x >= left && x <= right && y >= top && y <= bottom; }
}
