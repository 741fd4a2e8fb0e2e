/*
 * Holds a 3D line segment with its colour and thickness and, when built with alarm set, an
 * arrowhead at End. Both constructors compute the head the same way; the PointFloat one first
 * converts its points to Vector33. The head's size follows SceneState.zoomStep as it was at
 * construction time.
 */
using SkiaSharp;

public partial struct ArrowSegment
{
    public Vector33 Start;
    public Vector33 End;

    public SKColor Color;
    public float Thickness;

    public bool HasArrow;
    public float LabelOffset;
    public SKColor LabelColor;
    public Vector33 HeadLeft;
    public Vector33 HeadRight;
    /// <summary>
    /// Cross product of two head edges, so it is perpendicular to the head triangle; it is not
    /// normalized.
    /// </summary>
    public Vector33 HeadNormal;

    public ArrowSegment(Vector33 begin, Vector33 end, SKColor color, string name = null, float width = 1f, bool alarm = false, bool isSymbol = false)
    {
        Start = begin;
        End = end;

        Color = color;
        Thickness = width;

        HasArrow = alarm;
        LabelOffset = 0f;
        LabelColor = SKColors.Black;

        if (alarm)
        {
            // After normalizing, this is the unit vector pointing from End back toward Start.
            Vector33 dir = begin - end;
            var perp = dir.normal();

            // Crossing a random direction with the segment direction gives a sideways axis, so the
            // plane of the head varies from one construction to the next.
            dir = Vector33.Cross(ArrayUtil2.RandomDirection(), perp);

            var NormalukS = dir.normal();

            // Example: zoomStep 1 and a segment from (0,0,0) to (10,0,0) with sideways axis
            // (0,1,0) give corners (9,0.4,0) and (9,-0.4,0).
            HeadLeft = end + (SceneState.zoomStep * perp) + (0.4f * SceneState.zoomStep * NormalukS);
            HeadRight = end + (SceneState.zoomStep * perp) + (-0.4f * SceneState.zoomStep * NormalukS);

            HeadNormal = 1.0f * Vector33.Cross(HeadRight - HeadLeft, end - HeadLeft);
        }
        else
        {
            HeadLeft = Vector33.Zero;
            HeadRight = Vector33.Zero;
            HeadNormal = Vector33.Zero;
            HasArrow = false;
        }
    }

    public ArrowSegment(PointFloat begin, PointFloat end, SKColor color, string name = null, float width = 1f, bool alarm = false, bool isSymbol = false)
    {
        Start = new Vector33(begin);
        End = new Vector33(end);

        Color = color;
        Thickness = width;

        HasArrow = alarm;
        LabelOffset = 0f;
        LabelColor = SKColors.Black;

        if (alarm)
        {
            Vector33 dir = Start - End;
            var perp = dir.normal();

            dir = Vector33.Cross(ArrayUtil2.RandomDirection(), perp);

            var NormalukS = dir.normal();

            HeadLeft = End + (SceneState.zoomStep * perp) + (0.4f * SceneState.zoomStep * NormalukS);
            HeadRight = End + (SceneState.zoomStep * perp) + (-0.4f * SceneState.zoomStep * NormalukS);

            HeadNormal = 1.0f * Vector33.Cross(HeadRight - HeadLeft, End - HeadLeft);
        }
        else
        {
            HeadLeft = Vector33.Zero;
            HeadRight = Vector33.Zero;
            HeadNormal = Vector33.Zero;
            HasArrow = false;
        }
    }

    /// <summary>
    /// Projects point onto the line as a fraction t of the segment and clamps t to [0,1]. For
    /// example, Start at the origin, End (10,0,0) and point (12,3,0) give t = 1.2, which is clamped
    /// to 1, so End is returned. Start must differ from End.
    /// </summary>
    public Vector33 ClosestPointOn(Vector33 point)
    {
        Vector33 dir = End - Start;
        float t = Vector33.Dot(point - Start, dir) / Vector33.Dot(dir, dir);
        t = System.Math.Max(t, 0f);
        t = System.Math.Min(t, 1f);
        return Start + dir * t;
    }

    /// <summary>
    /// Uses the same unclamped t as ClosestPointOn, and both endpoints count as inside.
    /// </summary>
    public bool ProjectsOntoSegment(Vector33 point)
    {
        Vector33 dir = End - Start;
        float t = Vector33.Dot(point - Start, dir) / Vector33.Dot(dir, dir);
        return t >= 0f && t <= 1f;
    }

    public void Translate(Vector33 offset)
    {
        // Start, End and the head corners move; HeadNormal is a direction and keeps its value.
        Start += offset;
        End += offset;
        // The head corners move only when an arrow exists.
        if (HasArrow)
        {
            HeadLeft += offset;
            HeadRight += offset;
        }
    }
}
