using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of the connection's members (Connection.cs), in the order they are declared
/// there (GetId = GetId, GetOwner = GetOwner, GetPoints = GetPoints, GetShape = GetShape, ... GetHigherEndpoint = GetHigherEndpoint).
/// </summary>
public sealed partial class Connection
{
    public Mesh GetMesh() => GetShape();

    /// <summary>Active links are the linked ones.</summary>
    public bool IsLinked() => GetActive();
}
