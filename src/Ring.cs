using System;
using System.Collections.Generic;

/// <summary>A closed loop of 2D points (an outline or a hole of a region).</summary>
public sealed class Ring
{
    private List<Vector2> points;

    public Ring()
    {
        points = new List<Vector2>();
    }

    public Ring(List<Vector2> points)
    {
        this.points = points ?? new List<Vector2>();
    }

    public List<Vector2> GetPoints() { return points; }
    public void SetPoints(List<Vector2> value) { points = value; }
}
