using System;
using System.Collections.Generic;

/// <summary>
/// Caller names of the support set's members (SupportObjectSet.cs), in the order they are declared
/// there (GetObjects = GetObjects, GetOperations = GetOperations, GetSupportSettings = GetSupportSettings).
/// </summary>
public sealed partial class SupportObjectSet
{
   public List<Node> GetNodes() => GetObjects();
}
