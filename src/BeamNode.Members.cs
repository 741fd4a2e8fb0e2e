using System;
using System.Collections.Generic;

/// <summary>
/// The names other parts of the program use for the members of <see cref="BeamNode"/>.
/// </summary>
public sealed partial class BeamNode
{
    public Vector3 Position() => GetPosition();

    public float pwm() => GetSize();
    public float Diameter() => GetSize();
    /// <summary>The node width is its size (diameter); the mesh is not rescaled.</summary>
    public float GetWidth() => GetSize();
    public void SetWidth(float value) => SetSize(value);
    public void ChangeDiameter(float diameter, bool updateConnections) => SetNodeSize(diameter, updateConnections);
    public void SetDiameter(float diameter, bool updateConnections) => SetNodeSize(diameter, updateConnections);
    public bool IsFilled() => IsEnabled();
    public Mesh GetShape() => GetMesh();
    public void MoveBy(Vector3 offset, Guid sourceId, bool onlyUnselected) => Move(offset, sourceId, onlyUnselected);
}
