using System;
using System.Collections.Generic;

/// <summary>
/// The support set's objects (SupportObjectSet.cs) as a list of nodes.
/// </summary>
public sealed partial class SupportObjectSet
{
   public List<Node> GetNodes() => GetObjects();
}
