using System;
using System.Collections.Generic;

/// <summary>
/// Names callers use for the connection's mesh and its linked state.
/// </summary>
public sealed partial class Connection
{
    public Mesh GetMesh() => GetShape();

    /// <summary>Active links are the linked ones.</summary>
    public bool IsLinked() => GetActive();
}
