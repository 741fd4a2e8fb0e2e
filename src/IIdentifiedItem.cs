using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A support point picked or generated on a part (surface, edge or snap point). It keeps the
/// owner, the point and normal in model space, its kind, the generator (group) it belongs to, its
/// index and the faces it sits on. The lattice splitter also uses it as a pillar and keeps its
/// pillar data here (top/bottom points, partners, joints and tips).
/// </summary>
public class IIdentifiedItem
{
    private static uint nextPickId = 1;

    private RenderContext owner;
    private Mesh target;

    public IIdentifiedItem(RenderContext owner, Vector3 position, Vector3 normal, StrandKind kind, Guid groupId, int index, List<int> faces)
    {
        this.owner = owner;
        Position = position;
        Normal = normal;
        Kind = kind;
        GroupId = groupId;
        Index = index;
        Faces = faces ?? new List<int>();
        PickId = nextPickId++;
        IsVisible = true;
        TopPoint = position;
        BottomPoint = new Vector3(position.X, position.Y, 0f);
        TopHeight = position.Z;
        BottomHeight = 0f;
    }

    // ----- identity -----

    /// <summary>
    /// Kind of point (surface, edge, snap).
    /// </summary>
    public StrandKind Kind;

    /// <summary>
    /// Id of the generator (overlay element) the point belongs to.
    /// </summary>
    public Guid GroupId;

    /// <summary>
    /// Index of the point in its list.
    /// </summary>
    public int Index;

    /// <summary>
    /// Position used for ordering (set by the edge sampler).
    /// </summary>
    public int SampleIndex;

    public List<int> Faces;

    public uint PickId;

    public bool IsVisible;

    public Guid Id => GroupId;

    public Guid ItemId => GroupId;

    public Guid OwnerId => GroupId;

    public RenderContext GetOwner() => owner;

    public bool MatchesId(uint id) => PickId == id;

    // ----- point -----

    /// <summary>
    /// Point on the part (model space).
    /// </summary>
    public Vector3 Position;

    /// <summary>
    /// Surface normal at the point.
    /// </summary>
    public Vector3 Normal;

    /// <summary>
    /// Highest point of the pillar (its top).
    /// </summary>
    public Vector3 Max => TopPoint;

    /// <summary>
    /// Lowest point of the pillar (its foot).
    /// </summary>
    public Vector3 Min => BottomPoint;

    public void SetTarget(Mesh mesh) => target = mesh;

    public Mesh GetTarget() => target;

    /// <summary>
    /// Takes the normal again from the faces the point sits on (their mean normal).
    /// </summary>
    public void UpdateNormal(Mesh mesh)
    {
        if (mesh == null || Faces.Count == 0)
            return;
        float x = 0f, y = 0f, z = 0f;
        foreach (int face in Faces)
        {
            Vector3 n = mesh.GetTriangles()[face].Normal;
            x += n.X;
            y += n.Y;
            z += n.Z;
        }
        float length = (float)Math.Sqrt(x * x + y * y + z * z);
        if (length > 0f)
            Normal = new Vector3(x / length, y / length, z / length);
    }

    /// <summary>
    /// Brings the point up to date with the mesh it is drawn on.
    /// </summary>
    public void Refresh()
    {
        if (target != null)
            UpdateNormal(target);
    }

    // ----- pillar data used by the lattice splitter -----

    /// <summary>Pillar has a tip on the part.</summary>
    public bool HasTip = true;

    /// <summary>Pillar is active (takes part in the lattice).</summary>
    public bool IsActive = true;

    /// <summary>Pillar was visited in the current pass.</summary>
    public bool Visited;

    /// <summary>Pillar is split onto two partners.</summary>
    public bool IsSplit;

    /// <summary>Pillar already has its braces.</summary>
    public bool HasBraces;

    /// <summary>Pillar got its beam segments.</summary>
    public bool HasBeamSegments;

    /// <summary>Pillar was merged into a neighbour.</summary>
    public bool IsMerged;

    /// <summary>Split depth (1 or 2 for split pillars).</summary>
    public int SplitDepth;

    /// <summary>First and second partner of a split pillar.</summary>
    public IIdentifiedItem FirstPartner;
    public IIdentifiedItem SecondPartner;

    public List<ValueBand> NeighbourBands = new List<ValueBand>();

    public List<CurveEdge> BraceEdges = new List<CurveEdge>();

    /// <summary>Points the pillar passes through.</summary>
    public HashSet<Vector3> PathPoints = new HashSet<Vector3>();

    /// <summary>Tip points on the part.</summary>
    public List<Vector3> TipPoints = new List<Vector3>();

    /// <summary>Highest and lowest height of the pillar.</summary>
    public float TopHeight;
    public float BottomHeight;

    public List<BraceLink> Braces = new List<BraceLink>();

    /// <summary>Top point of the pillar.</summary>
    public Vector3 TopPoint;

    /// <summary>Split point (where the pillar leaves its partners).</summary>
    public Vector3 SplitPoint;

    /// <summary>Bottom point of the pillar.</summary>
    public Vector3 BottomPoint;

    /// <summary>Points on the first and second partner.</summary>
    public Vector3 FirstPartnerPoint;
    public Vector3 SecondPartnerPoint;

    /// <summary>Neighbour pillars and the pillars merged into this one.</summary>
    public List<IIdentifiedItem> Neighbours = new List<IIdentifiedItem>();
    public List<IIdentifiedItem> MergedPillars = new List<IIdentifiedItem>();

    /// <summary>Joints (and the foot) of the pillar, top to bottom.</summary>
    public List<BeamNode> Joints = new List<BeamNode>();

    /// <summary>Tips of the pillar.</summary>
    public List<BeamNode> Tips = new List<BeamNode>();

    /// <summary>Foot of the pillar.</summary>
    public BeamNode Foot;

    /// <summary>
    /// Heights where braces may join the pillar: from the top point down to the lower end.
    /// </summary>
    public IEnumerable<PointPair> GetBraceRanges(FSupportLatticeSplitSettings settings)
    {
        yield return new PointPair(TopPoint, GetLowerEnd(settings));
    }

    /// <summary>
    /// Lower end of the pillar: its bottom, or the split point when it stands on partners.
    /// </summary>
    public Vector3 GetLowerEnd(FSupportLatticeSplitSettings settings)
    {
        return IsSplit ? SplitPoint : BottomPoint;
    }

    /// <summary>
    /// Clears what the lattice generation built for the pillar, before it is built again.
    /// </summary>
    public void ClearLattice()
    {
        Joints.Clear();
        Tips.Clear();
        Braces.Clear();
        Foot = null;
    }
}
