using System;
using System.Collections.Generic;

/// <summary>
/// The names other parts of the program use for the members of <see cref="BeamNode"/>.
/// </summary>
public sealed partial class BeamNode
{
    public Guid pwe() => GetId();
    /// <summary>Group id, kept by <see cref="Clone"/>, so a copied node can be matched to its source.</summary>
    public Guid pwg() => GetGroupId();
    public SegmentKind pwi() => GetKind();

    public Vector3 pwk() => GetPosition();
    public Vector3 Position() => GetPosition();
    public void pwl(Vector3 value) => SetPosition(value);

    public float pwm() => GetSize();
    public float Diameter() => GetSize();
    public void pwn(float value) => SetSize(value);
    /// <summary>The node width is its size (diameter); the mesh is not rescaled.</summary>
    public float GetWidth() => GetSize();
    public void SetWidth(float value) => SetSize(value);
    public void pxd(float diameter, bool updateConnections) => SetNodeSize(diameter, updateConnections);
    public void SetDiameter(float diameter, bool updateConnections) => SetNodeSize(diameter, updateConnections);
    public void pxe(float width, float depth, float height) => Resize(width, depth, height);
    public void pxc(float factor, bool scaleMesh, bool updateConnections) => Scale(factor, scaleMesh, updateConnections);

    public bool pwo() => IsEnabled();
    public bool IsFilled() => IsEnabled();
    public void pwp(bool value) => SetEnabled(value);
    public void pwz(bool value) => SetModified(value);

    public void pwr(int value) => SetIndex(value);
    public List<int> pws() => GetIndices();
    public void pwt(List<int> value) => SetIndices(value);
    public List<Connection> pwu() => GetConnections();
    public void pwv(List<Connection> value) => SetConnections(value);
    public Mesh pww() => GetMesh();
    public Mesh GetShape() => GetMesh();
    public void pwx(Mesh value) => SetMesh(value);

    public BeamNode pxa() => Clone();
    public void pxb(Vector3 offset, Guid sourceId, bool onlyUnselected) => Move(offset, sourceId, onlyUnselected);
    public void MoveBy(Vector3 offset, Guid sourceId, bool onlyUnselected) => Move(offset, sourceId, onlyUnselected);

    public void pxg() => Draw();
    public void pxf() => DrawPickPoint();
}
