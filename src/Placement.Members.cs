using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of the nesting rectangle's members (Placement.cs), in the order they are declared
/// there (Corners = jyt, EdgeMidpoints = jyu, Center = jyw, Translate = jzc ... Inflate = jzh).
/// </summary>
public sealed partial class Placement
{
    public List<Vector2> jyt { get => Corners; set => Corners = value; }

    public List<Vector2> jyu { get => EdgeMidpoints; set => EdgeMidpoints = value; }

    public Vector2 jyw { get => Center; set => Center = value; }

    public void jzc(Vector2 offset) => Translate(offset);

    public Vector2 jzd(Vector2 target) => MoveCenterTo(target);

    public Vector2 jze(Vector2 point, int corner) => GetAnchor(point, corner);

    public bool jzf(Placement other, float margin) => OverlapsWithMargin(other, margin);

    public bool jzg(Placement other) => Contains(other);

    public void jzh(float amount) => Inflate(amount);
}
