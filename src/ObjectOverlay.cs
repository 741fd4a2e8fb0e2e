using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

/// <summary>
/// The print-check overlay of an object group: the counts of the three kinds of issue the last
/// check of the part found, and whether it found a general issue. The check stores its results
/// with SetIssues; Update attaches the overlay to the (possibly re-created) part and makes the
/// stored results current, MarkStale marks them stale before a new support run. With the collision
/// detection setting on, Update also finds the faces of the part that meet another part's mesh;
/// DrawLabels marks them.
/// </summary>
public sealed class ObjectOverlay : System.IDisposable
{
    private ObjectGroup owner;
    private bool analysed;
    private int firstIssueCount;
    private int secondIssueCount;
    private int thirdIssueCount;
    private bool generalIssue;
    private HashSet<int> collidingFaces = new HashSet<int>();

    /// <summary>True while the results are stale (the part changed after the last Update).</summary>
    public bool IsStale;

    public ObjectOverlay(ObjectGroup owner)
    {
        this.owner = owner;
    }

    public ObjectGroup GetOwner() => owner;

    /// <summary>Stores the results of a check of the part.</summary>
    public void SetIssues(int first, int second, int third, bool general)
    {
        firstIssueCount = first;
        secondIssueCount = second;
        thirdIssueCount = third;
        generalIssue = general;
        analysed = true;
    }

    /// <summary>
    /// Attaches the overlay to the part and makes its results current. With collision detection
    /// on, the faces of the part's first mesh that cut the first mesh of another part of the
    /// scene (or of the given parts) are found (the parts' octrees, at their placed positions);
    /// off, none are.
    /// </summary>
    public void Update(ObjectGroup group, IEnumerable<ObjectGroup> parts = null)
    {
        owner = group;
        collidingFaces = new HashSet<int>();
        if (SceneState.GetSettings().CollisionDetection && owner.GetMeshes().Count > 0)
        {
            MeshModel mesh = owner.GetMeshes().First();
            foreach (ObjectGroup other in parts ?? SceneState.stlObjects)
            {
                if (other == owner || other.GetMeshes().Count == 0)
                    continue;
                // Hits come in pairs (this mesh's triangle, then the other's); only this mesh's are kept.
                foreach (MeshTriangle hit in owner.GetTriangulation().CollectEdgeAxes(mesh, other.GetMeshes().First(), other.GetTriangulation()))
                {
                    if (hit.Mesh == mesh)
                        collidingFaces.Add(hit.triangleIndex);
                }
            }
        }
        analysed = true;
        IsStale = false;
    }

    /// <summary>Marks the results stale; they are kept until the next Update.</summary>
    public void MarkStale()
    {
        IsStale = true;
    }

    /// <summary>True once the part was checked.</summary>
    public bool IsAnalysed() => analysed;

    /// <summary>True while the part was not checked.</summary>
    public bool IsEmpty => !analysed;

    public int GetFirstIssueCount() => firstIssueCount;

    public int GetSecondIssueCount() => secondIssueCount;

    public int GetThirdIssueCount() => thirdIssueCount;

    public bool HasGeneralIssue() => generalIssue;

    /// <summary>A copy of the results attached to another part (a clone of the owner).</summary>
    public ObjectOverlay CloneFor(ObjectGroup group)
    {
        ObjectOverlay copy = (ObjectOverlay)MemberwiseClone();
        copy.owner = group;
        return copy;
    }

    /// <summary>Whether the support-relevant checks are part of the analysis.</summary>
    public bool CalcSupp { get; set; }

    /// <summary>False when the last check found the part unusable (no mesh, no triangles, open mesh).</summary>
    public bool IsValid { get; private set; } = true;

    /// <summary>
    /// Takes the results of a minimum-size check for the owner: the part is valid when the job
    /// recorded no error for it. The issue counts are those stored with SetIssues.
    /// </summary>
    internal void Analyze(SupportCheckJob job)
    {
        IsValid = true;
        if (job != null && owner != null && job.Errors.TryGetValue(owner.Id, out var errors) && errors.Count > 0)
        {
            IsValid = false;
        }
        analysed = true;
        IsStale = false;
    }

    /// <summary>The names the minimum-size page uses for the three counts.</summary>
    public int CountPrimaryIssues() => GetFirstIssueCount();

    public int CountSecondaryIssues() => GetSecondIssueCount();

    public int CountTertiaryIssues() => GetThirdIssueCount();

    /// <summary>Per-face colouring of the meshes; null draws them in their own colour.</summary>
    public DrawOptions? GetFaceColors() => null;

    /// <summary>Texture marking faces; null marks none.</summary>
    public ImageHolder GetFaceMarks() => null;

    /// <summary>Draws the edges of the part's colliding faces in red, through other parts.</summary>
    public void DrawLabels(ObjectGroup group)
    {
        if (collidingFaces.Count == 0)
            return;
        MeshModel mesh = group.GetMeshes().First();
        AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
        foreach (int face in collidingFaces)
        {
            IntTriple corners = mesh.GetTriangles()[face].Indices;
            for (int i = 0; i < 3; i++)
            {
                ShapeRenderer.DrawSegment(mesh.GetTransformedVertex(corners[i]), mesh.GetTransformedVertex(corners[(i + 1) % 3]), DrawingHelpers.ToNormalizedRgba(SKColors.Red), 4f);
            }
        }
        AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
    }

    /// <summary>Forgets the results.</summary>
    public void Dispose()
    {
        analysed = false;
        IsValid = true;
        firstIssueCount = secondIssueCount = thirdIssueCount = 0;
        generalIssue = false;
        collidingFaces = new HashSet<int>();
    }
}
