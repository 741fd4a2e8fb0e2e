using System;
/// <summary>
/// A 2D curve at a fixed height, picked from slice curves and drawn by a <see cref="ShapeRenderer"/>.
/// Obfuscated members: akjd = Points, akjc = Elevation, akjb = Part (the picked part), akje = the renderer.
/// </summary>
internal sealed class Polyline
{
    /// <summary>The 2D points of the curve.</summary>
    public Vector2[] akjd = new Vector2[0];
    /// <summary>Height (Z) of the curve.</summary>
    public float akjc;
    /// <summary>The part whose slice curves the curve was picked from.</summary>
    public FCore.objects.ObjectGroup akjb;
    /// <summary>Renderer that draws this curve.</summary>
    public ShapeRenderer akje;

    public Vector2[] Points { get { return akjd; } set { akjd = value; } }
    public float Elevation { get { return akjc; } set { akjc = value; } }
    public float Z { get { return akjc; } set { akjc = value; } }
    public FCore.objects.ObjectGroup Part { get { return akjb; } set { akjb = value; } }
    /// <summary>True when the curve is closed (the last point joins the first).</summary>
    public bool Closed { get; set; }
}
