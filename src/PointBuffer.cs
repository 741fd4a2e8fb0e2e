using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// Points of the viewport (nodes and node highlights) drawn in one colour: the points are kept
/// here and handed to a ColorMesh in the colour of the Draw call, again only when points were
/// added or the colour changed.
/// </summary>
internal sealed class PointBuffer
{
    private readonly ColorMesh mesh;

    private readonly List<Vector33> points;

    private SKColor drawnColor;

    private bool changed = true;

    public PointBuffer(int capacity, string name)
    {
        mesh = new ColorMesh(capacity, name);
        points = new List<Vector33>(capacity);
    }

    public void AddPoint(Vector33 point)
    {
        points.Add(point);
        changed = true;
    }

    /// <summary>Drops every point; the mesh is refilled at the next Draw.</summary>
    public void Clear()
    {
        points.Clear();
        changed = true;
    }

    /// <summary>Draws every point in the colour color (RGBA, 0 to 1) at the given point size.</summary>
    public void Draw(Matrix42 transform, Vector4 color, float size)
    {
        SKColor pointColor = new SKColor(ToByte(color.X), ToByte(color.Y), ToByte(color.Z), ToByte(color.W));
        if (changed || pointColor != drawnColor)
        {
            mesh.Clear();
            foreach (Vector33 point in points)
            {
                mesh.Add(point, pointColor);
            }
            drawnColor = pointColor;
            changed = false;
        }
        mesh.Draw(transform, color, size);
    }

    private static byte ToByte(float value)
    {
        return (byte)(System.Math.Max(0f, System.Math.Min(1f, value)) * 255f + 0.5f);
    }
}
