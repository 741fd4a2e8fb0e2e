using System;
/// <summary>A rectangle at any angle, given by its four corners in order.</summary>
public struct OrientedBox
{
    public Point2D Corner1;
    public Point2D Corner2;
    public Point2D Corner3;
    public Point2D Corner4;

    public OrientedBox(Point2D corner1, Point2D corner2, Point2D corner3, Point2D corner4)
    {
        Corner1 = corner1;
        Corner2 = corner2;
        Corner3 = corner3;
        Corner4 = corner4;
    }

    public Point2D[] GetCorners() { return new[] { Corner1, Corner2, Corner3, Corner4 }; }
    public double Width() { return (Corner2 - Corner1).Length(); }
    public double Height() { return (Corner3 - Corner2).Length(); }
    public Point2D Center() { return (Corner1 + Corner2 + Corner3 + Corner4) * 0.25; }
}
