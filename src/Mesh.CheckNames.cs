using System.Collections.Generic;

/// <summary>
/// The mesh-check results under the names the check panel (so...) and FaceMesh's checks use; the
/// lists themselves are Mesh's fields, in the same order.
/// </summary>
public partial class Mesh
{
    /// <summary>Edges shared by more than two faces.</summary>
    public HashSet<IndexPair> NonManifoldEdges { get => SeamEdges; set => SeamEdges = value; }

    /// <summary>Naked (boundary) edges, used by one face only.</summary>
    public HashSet<IndexPair> NakedEdges { get => CreaseEdges; set => CreaseEdges = value; }

    /// <summary>Holes whose boundary lies in a plane.</summary>
    public List<List<IndexPair>> PlanarHoles { get => ChainGroups; set => ChainGroups = value; }

    /// <summary>Holes whose boundary is not planar.</summary>
    public List<List<IndexPair>> NonPlanarHoles { get => GapChains; set => GapChains = value; }

    /// <summary>Pairs of faces that intersect.</summary>
    public List<PairIndex> IntersectingFaces { get => PairedFaces; set => PairedFaces = value; }

    /// <summary>The lines where intersecting faces cross.</summary>
    public List<ArrowLine> IntersectionLines { get => MarkedLines; set => MarkedLines = value; }

    /// <summary>Faces that duplicate another face.</summary>
    public List<int> DuplicateFaces { get => SelectedFaces; set => SelectedFaces = value; }

    /// <summary>Degenerate faces (their vertex indices).</summary>
    public List<int[]> DegenerateFaces { get => FaceTriples; set => FaceTriples = value; }

    /// <summary>Faces whose normal is inverted.</summary>
    public HashSet<int> InvertedNormals { get => FlaggedFaces; set => FlaggedFaces = value; }

    /// <summary>The number of disjoint parts, once counted.</summary>
    public int? DisjointPartCount { get => ActiveIndex; set => ActiveIndex = value; }
}

public partial class FaceMesh
{
    protected HashSet<IndexPair> nonManifoldEdges { get => SeamEdges; set => SeamEdges = value; }
    protected HashSet<IndexPair> boundaryEdges { get => CreaseEdges; set => CreaseEdges = value; }
    protected List<List<IndexPair>> planarHoles { get => ChainGroups; set => ChainGroups = value; }
    protected List<List<IndexPair>> nonPlanarHoles { get => GapChains; set => GapChains = value; }
    protected List<PairIndex> intersectingPairs { get => PairedFaces; set => PairedFaces = value; }
    protected List<ArrowLine> intersectionLines { get => MarkedLines; set => MarkedLines = value; }
    protected List<int> duplicateFaces { get => SelectedFaces; set => SelectedFaces = value; }
    protected List<int[]> degenerateFaces { get => FaceTriples; set => FaceTriples = value; }
    protected HashSet<int> flippedFaces { get => FlaggedFaces; set => FlaggedFaces = value; }
}
