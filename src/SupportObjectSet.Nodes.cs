using System.Collections.Generic;

/// <summary>The name the child link (ChildLink.cs) uses for the support nodes.</summary>
public sealed partial class SupportObjectSet
{
    public List<Node> ArrayLinesAndPointsDrawer() => GetObjects();
}
