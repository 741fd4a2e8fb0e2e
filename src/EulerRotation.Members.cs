using System;
using System.Collections.Generic;

/// <summary>
/// Names callers use for EulerRotation's three angles and its zero rotation.
/// </summary>
partial struct EulerRotation
{
    public float AngleX { get => X; set => X = value; }

    public float AngleY { get => Y; set => Y = value; }

    public float AngleZ { get => Z; set => Z = value; }

    public static EulerRotation Identity => Zero;
}
