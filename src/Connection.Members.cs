using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of the connection's members (Connection.cs), in the order they are declared
/// there (GetId = aihw, GetOwner = aiia, GetPoints = aiii, GetShape = aiik, ... GetHigherEndpoint = aija).
/// </summary>
public sealed partial class Connection
{
    public Mesh GetMesh() => GetShape();

    /// <summary>Active links are the linked ones.</summary>
    public bool IsLinked() => GetActive();
}
