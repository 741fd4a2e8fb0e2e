using System;
/// <summary>
/// A 2D curve at a fixed height, picked from slice curves and drawn by a <see cref="ShapeRenderer"/>.
/// Obfuscated members: points = Points, akjc = Elevation, akjb = Part (the picked part), Renderer = the renderer.
/// </summary>
internal sealed class Polyline
{
    /// <summary>The 2D points of the curve.</summary>
    public Vector2[] points = new Vector2[0];
    /// <summary>Height (Z) of the curve.</summary>
    public float elevation;
    /// <summary>The part whose slice curves the curve was picked from.</summary>
    public FCore.objects.ObjectGroup part;
    /// <summary>Renderer that draws this curve.</summary>
    public ShapeRenderer Renderer;

    public Vector2[] Points { get { return points; } set { points = value; } }
    public float Elevation { get { return elevation; } set { elevation = value; } }
    public float Z { get { return elevation; } set { elevation = value; } }
    public FCore.objects.ObjectGroup Part { get { return part; } set { part = value; } }
    /// <summary>True when the curve is closed (the last point joins the first).</summary>
    public bool Closed { get; set; }
}
