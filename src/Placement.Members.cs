using System;
using System.Collections.Generic;

/// <summary>
/// The names callers use for the nesting rectangle's corners, edge midpoints and centre (Placement.cs).
/// </summary>
public sealed partial class Placement
{
    public List<Vector2> CornerPoints { get => Corners; set => Corners = value; }

    public List<Vector2> MidPoints { get => EdgeMidpoints; set => EdgeMidpoints = value; }

    public Vector2 CenterPoint { get => Center; set => Center = value; }
}
