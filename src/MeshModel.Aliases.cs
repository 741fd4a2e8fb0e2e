using System.Collections.Generic;

/// <summary>The triangle-soup build steps under the names ObjectGroup.ApplyPoints calls.</summary>
public partial class MeshModel
{
    /// <summary>Welds three corners per triangle into shared vertices (see BuildFromTriangleSoup).</summary>
    public void UpdateVertices(Vector33[] corners, int progressStart, int progressRange, bool report, IEqualityComparer<Vector33> comparer)
        => BuildFromTriangleSoup(corners, progressStart, progressRange, report, comparer);

    /// <summary>Rebuilds adjacency, neighbour links and bounds (see FinishBuild).</summary>
    public void Refine(int progressStart, int progressRange, bool report) => FinishBuild(progressStart, progressRange, report);
}
