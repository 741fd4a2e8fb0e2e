using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of EulerRotation's members, in the order they are declared (X = AngleX, Y = AngleY,
/// Z = AngleZ, Zero = Identity, IsZero = IsZero).
/// </summary>
partial struct EulerRotation
{
    public float AngleX { get => X; set => X = value; }

    public float AngleY { get => Y; set => Y = value; }

    public float AngleZ { get => Z; set => Z = value; }

    public static EulerRotation Identity => Zero;
}
