using System.Collections.Generic;

/// <summary>
/// A closed region of a slice: its outer contour and the holes inside it.
/// </summary>
public class Shell
{
    public List<Vector2F> Outer = new List<Vector2F>();

    public List<List<Vector2F>> Holes = new List<List<Vector2F>>();
}
