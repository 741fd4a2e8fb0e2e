using System;
using System.Collections.Generic;

/// <summary>
/// ViewState2 (bad.cs) is used only as the result of GeometryUtil.IntersectSegments: a point, two
/// segment parameters and seven flags, the same shape as its fields. These are the names that
/// caller gives them.
/// </summary>
internal partial struct ViewState2
{
    /// <summary>The intersection (or first shared endpoint of overlapping segments).</summary>
    public Point2D Point { readonly get => Position; set => Position = value; }

    /// <summary>The segments cross within both their lengths.</summary>
    public bool Intersects { readonly get => HasPosition; set => HasPosition = value; }

    /// <summary>Where along segment A (0 at its start, 1 at its end) the lines cross.</summary>
    public double ParameterA { readonly get => Left; set => Left = value; }

    /// <summary>Where along segment B the lines cross.</summary>
    public double ParameterB { readonly get => Top; set => Top = value; }

    public bool AtStartA { readonly get => LeftButton; set => LeftButton = value; }

    public bool AtEndA { readonly get => MiddleButton; set => MiddleButton = value; }

    public bool AtStartB { readonly get => RightButton; set => RightButton = value; }

    public bool AtEndB { readonly get => ShiftKey; set => ShiftKey = value; }

    /// <summary>The segments are collinear and overlap.</summary>
    public bool Overlapping { readonly get => ControlKey; set => ControlKey = value; }
}
