using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of the connection's members (Connection.cs), in the order they are declared
/// there (GetId = aihw, GetOwner = aiia, GetPoints = aiii, GetShape = aiik, ... GetHigherEndpoint = aija).
/// </summary>
public sealed partial class Connection
{
    public Guid aihw() => GetId();

    public LinkKind aiia() => GetOwner();

    public List<BeamNode> aiii() => GetPoints();

    public Mesh aiik() => GetShape();

    public Mesh GetMesh() => GetShape();

    /// <summary>Active links are the linked ones.</summary>
    public bool IsLinked() => GetActive();

    public void aiis(BeamNode node, Vector3 offset) => ExtendEndpoint(node, offset);

    public bool aiit(BeamNode node) => IsTwoPointLine(node);

    public void aiiv(BeamNode node, float val, bool directMode, bool lineSlover3dOptions) => SetEndpointWidth(node, val, directMode, lineSlover3dOptions);

    public void aiiw(bool isFirst, float val) => ApplyWidth(isFirst, val);

    public BeamNode aiiy(BeamNode node) => GetOppositePoint(node);

    public BeamNode aiiz() => GetLowerEndpoint();

    public BeamNode aija() => GetHigherEndpoint();
}
