/*
 * Models an axis-aligned rectangle by Min, Max, Size and Center, with corner and edge-midpoint
 * lists derived from them. The constructor and Inflate rebuild both lists. Translate shifts the
 * existing corners and rebuilds the midpoints. GetAnchor moves the rectangle so one chosen corner
 * lands on a point, and OverlapsWithMargin and Contains test it against another rectangle.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

public sealed partial class Placement
{
    /// <summary>
    /// Index order 0 to 3 is (Min.X,Min.Y), (Max.X,Min.Y), Max, (Min.X,Max.Y); GetAnchor's corner
    /// argument uses the same order.
    /// </summary>
    public List<Vector2> Corners;
    /// <summary>
    /// Order is the min-Y edge, the max-Y edge, the min-X edge and then the max-X edge.
    /// </summary>
    public List<Vector2> EdgeMidpoints;
    public Vector2 Size;
    public Vector2 Center;
    public Vector2 Min;
    public Vector2 Max;
    public Guid Id;

    /// <summary>
    /// Example: min (0,0) and max (4,2) give Size (4,2) and Center (2,1).
    /// </summary>
    public Placement(Vector2 min, Vector2 max)
    {
        Min = min;
        Max = max;
        Size = max - min;
        Center = (max + min) / 2f;
        UpdateCorners();
    }

    public Placement(Vector2 min, Vector2 max, Guid id) : this(min, max)
    {
        Id = id;
    }

    private void UpdateCorners()
    {
        Corners = new List<Vector2>
        {
            new Vector2(Min.X, Min.Y),
            new Vector2(Max.X, Min.Y),
            new Vector2(Max.X, Max.Y),
            new Vector2(Min.X, Max.Y),
        };
        UpdateEdgeMidpoints();
    }

    private void UpdateEdgeMidpoints()
    {
        EdgeMidpoints = new List<Vector2>
        {
            new Vector2(Center.X, Min.Y),
            new Vector2(Center.X, Max.Y),
            new Vector2(Min.X, Center.Y),
            new Vector2(Max.X, Center.Y),
        };
    }

    public void Translate(Vector2 offset)
    {
        var moved = new List<Vector2>();
        foreach (var corner in Corners)
        {
            moved.Add(corner + offset);
        }
        Corners = moved;
        Center += offset;
        Min += offset;
        Max += offset;
        UpdateEdgeMidpoints();
    }

    public Vector2 MoveCenterTo(Vector2 target)
    {
        Vector2 offset = target - Center;
        Translate(offset);
        return offset;
    }

    /// <summary>
    /// Example: with Size (4,2), corner 1 puts Center at point + (-2,1), so (Max.X,Min.Y) equals
    /// point. Any index other than 0 to 2 acts as 3. The method returns the offset the rectangle
    /// was moved by.
    /// </summary>
    public Vector2 GetAnchor(Vector2 point, int corner)
    {
        switch (corner)
        {
            case 0:
                return MoveCenterTo(point + new Vector2(Size.X / 2f, Size.Y / 2f));
            case 1:
                return MoveCenterTo(point + new Vector2(-Size.X / 2f, Size.Y / 2f));
            case 2:
                return MoveCenterTo(point + new Vector2(-Size.X / 2f, -Size.Y / 2f));
            default:
                return MoveCenterTo(point + new Vector2(Size.X / 2f, -Size.Y / 2f));
        }
    }

    /// <summary>
    /// The margin trims this rectangle's extent. With this X 0..10, other X 9..20 and margin 2, the
    /// test 9 &gt;= 8 reports no overlap. With margin 0, edges that only touch also report no
    /// overlap.
    /// </summary>
    public bool OverlapsWithMargin(Placement other, float margin)
    {
        if (Contains(other))
        {
            return true;
        }
        if (other.Contains(this))
        {
            return true;
        }
        if (other.Min.X >= Max.X - margin || other.Max.X <= Min.X + margin)
        {
            return false;
        }
        if (other.Min.Y >= Max.Y - margin || other.Max.Y <= Min.Y + margin)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when this rectangle lies inside other, with bounds inclusive.
    /// </summary>
    public bool Contains(Placement other)
    {
        return Min.X >= other.Min.X
            && Min.Y >= other.Min.Y
            && Max.Y <= other.Max.Y
            && Max.X <= other.Max.X;
    }

    /// <summary>
    /// Grows Size by amount on both axes, half on each side, leaving Center unchanged.
    /// </summary>
    public void Inflate(float amount)
    {
        Size += new Vector2(amount);
        Min -= new Vector2(amount / 2f);
        Max += new Vector2(amount / 2f);
        UpdateCorners();
    }

    public void DrawOutline(SKColor color)
    {
        for (int i = 0; i < 4; i++)
        {
            int next = i + 1;
            if (i == 3)
            {
                next = 0;
            }
            var start = new Vector3(Corners[i].X, Corners[i].Y, 0.1f);
            var end = new Vector3(Corners[next].X, Corners[next].Y, 0.1f);
            DebugDrawing.AddLine(new ArrowLine(start, end, color, null, 2f, false, false));
        }
    }
}
