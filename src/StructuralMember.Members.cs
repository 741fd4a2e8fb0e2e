using System;
using System.Collections.Generic;

/// <summary>
/// The support node's position and base radius (StructuralMember.cs) under other names. Size and Yaw are the base size the charts and the
/// undo command read (TransformUndoCommand keeps TopRadius beside it as the other value).
/// </summary>
public sealed partial class StructuralMember
{
    public Vector33 NodePosition { get => Position; set => Position = value; }

    public float BottomRadius { get => BaseRadius; set => BaseRadius = value; }

    public float Size { get => BaseRadius; set => BaseRadius = value; }

    public float Yaw { get => BaseRadius; set => BaseRadius = value; }
}
