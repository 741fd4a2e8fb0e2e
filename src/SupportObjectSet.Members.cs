using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of the support set's members (SupportObjectSet.cs), in the order they are declared
/// there (GetObjects = afvc, GetOperations = afvi, GetSupportSettings = afvm).
/// </summary>
public sealed partial class SupportObjectSet
{
   public List<Node> GetNodes() => GetObjects();
}
