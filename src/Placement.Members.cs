using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of the nesting rectangle's members (Placement.cs), in the order they are declared
/// there (Corners = CornerPoints, EdgeMidpoints = MidPoints, Center = CenterPoint, Translate = Translate ... Inflate = Inflate).
/// </summary>
public sealed partial class Placement
{
    public List<Vector2> CornerPoints { get => Corners; set => Corners = value; }

    public List<Vector2> MidPoints { get => EdgeMidpoints; set => EdgeMidpoints = value; }

    public Vector2 CenterPoint { get => Center; set => Center = value; }
}
