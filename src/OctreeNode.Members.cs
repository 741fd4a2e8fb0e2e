using System;
using System.Collections.Generic;

/// <summary>
/// Intersect is the name AddTextCommand uses for casting a world ray into the model's octree.
/// </summary>
public sealed partial class OctreeNode
{
    public List<Entity> Intersect(Ray ray, Mesh mesh) => CastRay(ray, mesh);
}
