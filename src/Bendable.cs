/*
 * Keeps a graph of BeamNode points and Connection segments for one child object. Each node's mesh
 * and each segment's shape sit in the object's children, and nodes and segments point at each
 * other through GetConnections() and GetPoints(). The Add and Remove helpers differ in how much of
 * this two-way linking they keep up to date. AddSegmentBetween and CreateNodeAt do not touch the
 * lists; they stage their changes in a BeamEditUndoStep. Move, Translate, Transform and the
 * ApplyTransform overloads shift meshes and node positions, while Prepare applies a stored scale
 * before it refreshes intersection colors and clears the dirty and modified flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[CriticalFeature(FCore.io.FTypes.FAttachedLineObject)]
internal partial class Bendable : ChildItem, IModelProvider
{
    /// <summary>
    /// Read only by Translate: when set, a purely horizontal move with no selection shifts just the
    /// Tip and Sphere nodes.
    /// </summary>
    private bool showAllSupports;
    /// <summary>
    /// Chooses in both ApplyTransform overloads between rotating every mesh and node, and moving
    /// only the Tip and Sphere nodes.
    /// </summary>
    private bool restrained;
    /// <summary>
    /// Each node's GetConnections() should list the segments in `segments` whose GetPoints()
    /// contain it; the linking helpers below keep both sides in step.
    /// </summary>
    private List<BeamNode> nodes;
    private List<Connection> segments;
    /// <summary>
    /// Scale factor collected by Transform while parts are selected. Prepare applies it to the
    /// highlighted nodes, then resets it to 1, which is its neutral value.
    /// </summary>
    private float pendingScale = 1f;
    /// <summary>
    /// Starts with empty node and segment lists, so the add helpers can be used right away.
    /// </summary>
    public Bendable(RenderContext stl, FAttachedObjectSettings settings, string path, bool showAll)
        : base(stl, settings, path)
    {
        SetShowAll(showAll);
        SetNodes(new List<BeamNode>());
        SetSegments(new List<Connection>());
    }
    /// <summary>
    /// Leaves `nodes` and `segments` null until SetNodes/SetSegments or ReadModel assigns them.
    /// LoadModel checks for null, but the other members call Nodes() and Segments() directly.
    /// </summary>
    public Bendable() { }

    private bool GetShowAll()
    {
        return showAllSupports;
    }
    private void SetShowAll(bool value)
    {
        showAllSupports = value;
    }
    protected bool GetRestrained()
    {
        return restrained;
    }
    protected void SetRestrained(bool value)
    {
        restrained = value;
    }
    public List<BeamNode> Nodes()
    {
        return nodes;
    }
    public List<BeamNode> GetNodes() => Nodes();

    public List<Connection> GetSegments() => Segments();

    public void SetNodes(List<BeamNode> value)
    {
        nodes = value;
    }
    public List<Connection> Segments()
    {
        return segments;
    }
    public void SetSegments(List<Connection> value)
    {
        segments = value;
    }
    /// <summary>
    /// Matches the four writer.Assign calls at the end of LoadModel and is passed to ApplyDepth.
    /// Change it if that write list changes.
    /// </summary>
    public virtual short PropertyCount { get { return 4; } }
    /// <summary>
    /// References can't be written directly, so they are first turned into index fields. For
    /// example, a node whose mesh is child 3 and which connects to Segments()[0] and Segments()[2]
    /// gets index 3 and indices [0, 2]. ReadModel turns these back into references.
    /// </summary>
    public virtual void LoadModel(IValueSetter writer)
    {
        // During a symmetry check the base object's fields are skipped, and only this class's four
        // values are written.
        if (!SerializationHelper.IsSymmetryCheck) base.LoadModel(writer);
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        if (Nodes() != null)
        {
            foreach (var node in Nodes())
            {
                // List.IndexOf returns -1 when the mesh is not among the children. ReadModel then
                // gets null for it from ElementAtOrDefault.
                node.SetIndex(GetChildren().IndexOf(node.GetMesh()));
                node.SetIndices(new List<int>());
                foreach (var line in node.GetConnections())
                {
                    node.GetIndices().Add(Segments().IndexOf(line));
                }
            }
        }
        if (Segments() != null)
        {
            foreach (var line in Segments())
            {
                // The segment's shape position among the children is stored in its Z-order field,
                // and ReadModel reads that field back as the child index.
                line.SetZOrder(GetChildren().IndexOf(line.GetShape()));
                line.SetIndices(new List<int>());
                foreach (var node in line.GetPoints())
                {
                    line.GetIndices().Add(Nodes().IndexOf(node));
                }
            }
        }
        // The write order here (show-all flag, restrained flag, nodes, segments) must match the
        // reads in ReadModel exactly.
        writer.Assign(GetShowAll());
        writer.Assign(GetRestrained()); 
        writer.Assign<BeamNode>(Nodes());
        writer.Assign<Connection>(Segments());
    }
    /// <summary>
    /// Reads what LoadModel writes, then links through the saved indexes again: each node gets its
    /// mesh and segments, each segment its mesh and nodes. An index of -1 links nothing.
    /// </summary>
    public override void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.IsSymmetryCheck) base.ReadModel(reader);
        SerializationHelper.LoadDepth(reader);
        SetShowAll(reader.ReadBool());
        SetRestrained(reader.ReadBool());
        // A null list from the reader becomes an empty list, so the relinking loops below and
        // later callers never see null.
        SetNodes(reader.ReadList<BeamNode>() ?? new List<BeamNode>());
        SetSegments(reader.ReadList<Connection>() ?? new List<Connection>());
        // Both lists must be fully read before this loop runs, because node indices point into
        // Segments() and segment indices point into Nodes().
        foreach (var node in Nodes())
        {
            node.SetMesh(GetChildren().ElementAtOrDefault(node.GetIndex()));
            node.SetConnections(node.GetIndices().Where(i => i >= 0).Select(i => Segments()[i]).ToList());
        }
        foreach (var line in Segments())
        {
            line.SetShape(GetChildren().ElementAtOrDefault(line.GetZOrder()));
            line.SetPoints(line.GetIndices().Where(i => i >= 0).Select(i => Nodes()[i]).ToList());
        }
    }
    public Bendable CreateCopy()
    {
        return (Bendable)CloneCore();
    }
    /// <summary>
    /// The base clone copies the child meshes. The node and segment copies still point at the
    /// source object's meshes and nodes, so the passes below re-link them. Meshes are matched by
    /// GetSourceId, segment endpoints by GetGroupId(), and each node's segment list is then rebuilt. Any
    /// reference with no match becomes null through FirstOrDefault.
    /// </summary>
    protected override EditableObject CloneCore()
    {
        Bendable copy = (Bendable)base.CloneCore();
        copy.SetShowAll(GetShowAll());
        copy.SetRestrained(GetRestrained());
        copy.SetNodes(Nodes().Select(a => a.Clone()).ToList());
        copy.SetSegments(Segments().Select(a => a.Clone()).ToList());

        foreach (BeamNode node in copy.Nodes())
        {
            node.SetMesh(copy.GetChildren().Where(a => a.GetSourceId().Equals(node.GetMesh().GetSourceId())).FirstOrDefault());
        }
        foreach (Connection line in copy.Segments())
        {
            line.SetShape(copy.GetChildren().Where(a => a.GetSourceId().Equals(line.GetShape().GetSourceId())).FirstOrDefault());
            List<BeamNode> points = new List<BeamNode>();
            foreach (BeamNode point in line.GetPoints())
            {
                // If two source nodes share a GetGroupId() value, every endpoint maps to the first copy.
                BeamNode copiedPoint = copy.Nodes().Where(a => a.GetGroupId() == point.GetGroupId()).FirstOrDefault();
                points.Add(copiedPoint);
            }
            line.SetPoints(points);
        }
        // This runs last because the membership test compares references: it only finds segments
        // whose GetPoints() already hold the copied nodes set in the loop above.
        foreach (BeamNode node in copy.Nodes())
        {
            node.SetConnections(new List<Connection>());
            foreach (Connection line in copy.Segments())
            {
                if (line.GetPoints().Contains(node))
                {
                    node.GetConnections().Add(line);
                }
            }
        }
        return copy;
    }
    public override void Translate(float deltaX, float deltaY, float deltaZ)
    {
        // A zero selection mask moves the whole object. Otherwise only highlighted nodes and
        // segments move, together with the endpoints of highlighted segments.
        if (GetSelectionMask() == 0)
        {
            // With showAll set, a purely horizontal move shifts only Tip and Sphere nodes through
            // Move and then returns. The meshes and the other nodes stay where they are.
            if (deltaZ == 0 && (deltaX != 0 || deltaY != 0))
            {
                if (GetShowAll())
                {
                    foreach (var point in Nodes().Where(a => a.GetKind() == SegmentKind.Tip || a.GetKind() == SegmentKind.Sphere))
                    {
                        point.Move(new Vector3(deltaX, deltaY, deltaZ), Guid.Empty, false);
                    }
                    return;
                }
            }
            // Meshes are translated and node positions are offset separately, so both stay in step
            // for the later index and position lookups.
            foreach (Mesh supportGeometry in GetChildren())
            {
                supportGeometry.Translate(deltaX, deltaY, deltaZ);
            }
            foreach (BeamNode point in Nodes())
            {
                point.SetPosition(point.GetPosition() + new Vector3(deltaX, deltaY, deltaZ));
            }
        }
        else
        {
            // Nodes whose own mesh is highlighted. The loop below adds endpoints of highlighted
            // segments, each only once.
            var points = Nodes().Where(o => o.GetMesh().IsHighlighted()).ToList();
            // These segments are moved with MoveBy after all their points have moved.
            var interestingObjects = Segments().Where(a => a.GetShape().IsHighlighted()).ToList();
            foreach (Connection line in interestingObjects)
            {
                foreach (BeamNode linePoint in line.GetPoints())
                {
                    if (!linePoint.GetMesh().IsHighlighted() && !points.Contains(linePoint))
                    {
                        points.Add(linePoint);
                    }
                }
            }
            foreach (var point in points)
            {
                // This is read before Move is called, so the column match below compares against
                // the value from before the move.
                Vector3 oldPosition = point.GetPosition();
                // Node-kind points move only when deltaZ is 0. A move with a vertical part leaves
                // them and their column where they are.
                if (point.GetKind() == SegmentKind.Node)
                {
                    if (deltaZ == 0)
                    {
                        point.Move(new Vector3(deltaX, deltaY, deltaZ), Guid.Empty, true);
                        // Carries along the other nodes whose X and
                        // Y are exactly equal to the old ones, so a stacked column
                        // stays together. Height is not compared. Tip nodes and highlighted nodes
                        // are left out, because they are handled on their own.
                        foreach (var node in Nodes().Where(o => o.GetId() != point.GetId() && o.GetPosition().X == oldPosition.X && o.GetPosition().Y == oldPosition.Y && !o.GetMesh().IsHighlighted() && o.GetKind() != SegmentKind.Tip).ToList())
                        {
                            node.Move(new Vector3(deltaX, deltaY, deltaZ), Guid.Empty, true);
                        }
                    }
                }
                else if (point.GetKind() == SegmentKind.Tip || point.GetKind() == SegmentKind.Sphere)
                {
                    // Moves by the requested offset first, then snaps back onto the model. The Ray
                    // starts at the new position, set back by pwm() × 10 times the vector
                    // AppHost.ajpy().pdd.aadc.abbi, and uses that same vector as its direction.
                    point.Move(new Vector3(deltaX, deltaY, deltaZ), Guid.Empty, true);
                    Vector3? newPoint = null;
                    // The scale pwm() × 10 ties how far back the ray starts to the node's own
                    // pwm() value.
                    Ray ray = new Ray(point.GetPosition() - point.pwm() * 10f * AppHost.ajpy().pdd.aadc.abbi, AppHost.ajpy().pdd.aadc.abbi);
                    newPoint = GetModel().GetNearestPoint(ray);
                    if (!newPoint.HasValue)
                    {
                        newPoint = GetModel().GetChildren().First().FindClosestPoint(point.GetPosition());
                    }
                    // If GetNearestPoint finds no hit, the closest point on the model's first
                    // child is used. Either way the node ends exactly on that point.
                    point.Move(newPoint.Value - point.GetPosition(), Guid.Empty, false);
                }
                else
                {
                    point.Move(new Vector3(deltaX, deltaY, deltaZ), Guid.Empty, true);
                }
            }
            // Segments are moved after their endpoints, so MoveBy sees points that have already
            // been updated.
            foreach (var line in interestingObjects)
            {
                line.MoveBy(new Vector3(deltaX, deltaY, deltaZ), true);
            }
        }
    }
    /// <summary>
    /// Applies one matrix to every mesh (ChildItem's) and every node value.
    /// </summary>
    public override void ApplyLocalForce(Matrix4 blockModel)
    {
        base.ApplyLocalForce(blockModel);
        foreach (BeamNode point in Nodes())
        {
            point.SetPosition(Vector3.Rotate(point.GetPosition(), blockModel));
        }
    }
    /// <summary>
    /// Unlike Translate, this ignores selection, showAll and kinds. Every child mesh and every node
    /// position is shifted by the same offset.
    /// </summary>
    public override void Move(float deltaX, float deltaY, float deltaZ)
    {
        foreach (Mesh supportGeometry in GetChildren())
        {
            supportGeometry.Translate(deltaX, deltaY, deltaZ);
        }
        foreach (BeamNode node in Nodes())
        {
            node.SetPosition(node.GetPosition() + new Vector3(deltaX, deltaY, deltaZ));
        }
    }
    /// <summary>
    /// Only the meshes are scaled here; node positions are left alone. With a selection, the factor
    /// is also stored so that Prepare can scale the highlighted nodes later.
    /// </summary>
    public override void Transform(float deltaX, float deltaY, float deltaZ, Vector3 rotationPoint)
    {
        if (GetSelectionMask() == 0)
        {
            foreach (Mesh supportGeometry in GetChildren())
            {
                supportGeometry.ScaleBy(deltaX, deltaY, deltaZ, rotationPoint);
            }
        }
        else
        {
            foreach (Mesh supportGeometry in GetChildren().Where(o => o.IsHighlighted()))
            {
                supportGeometry.ScaleBy(deltaX, deltaY, deltaZ, rotationPoint);
            }
            // pendingScale is multiplied by deltaX once per call. For example, one
            // mesh scaled by 1.2 and then by 1.5 leaves 1.8.
            pendingScale *= deltaX;
        }
    }
    /// <summary>
    /// There are three cases. A nonzero deltaZ rotates everything. An X/Y-only rotation rotates
    /// everything when restrained is set, or else moves only the Tip and Sphere nodes. All three
    /// values at 0 change nothing.
    /// </summary>
    public override void ApplyTransform(float deltaX, float deltaY, float deltaZ, Vector3 rotationPoint)
    {
        var modelVector = MatrixFactory.RotateAroundAxis(deltaX, deltaY, deltaZ, rotationPoint);
        // Any Z rotation is applied to all meshes and nodes, whatever the restrained flag says.
        if (deltaZ != 0)
        {
            foreach (Mesh supportGeometry in GetChildren())
            {
                supportGeometry.ApplyTransform(deltaX, deltaY, deltaZ, rotationPoint, false);
            }
            foreach (BeamNode point in Nodes())
            {
                // GetPosition() + (R·GetPosition() − GetPosition()) equals R·GetPosition(). It is written as an offset to match
                // the Move calls below.
                point.SetPosition(point.GetPosition() + (Vector3.Rotate(point.GetPosition(), modelVector) - point.GetPosition()));
            }
        }
        else if (deltaX != 0 || deltaY != 0)
        {
            // When restrained is set, this path does the same as the deltaZ branch above.
            if (GetRestrained())
            {
                foreach (Mesh supportGeometry in GetChildren())
                {
                    supportGeometry.ApplyTransform(deltaX, deltaY, deltaZ, rotationPoint, false);
                }
                foreach (BeamNode point in Nodes())
                {
                    point.SetPosition(point.GetPosition() + (Vector3.Rotate(point.GetPosition(), modelVector) - point.GetPosition()));
                }
            }
            else
            {
                // Here the child meshes are not transformed. Each Tip and Sphere node is moved by
                // the offset from its position to its rotated position, using Move rather than
                // SetPosition.
                foreach (var point in Nodes().Where(o => o.GetKind() == SegmentKind.Tip || o.GetKind() == SegmentKind.Sphere))
                {
                    point.Move(Vector3.Rotate(point.GetPosition(), modelVector) - point.GetPosition(), Guid.Empty, false);
                }
            }
        }
    }
    /// <summary>
    /// Builds one rotation from the three vectors, then uses the same restrained split as the float
    /// overload, but without a deltaZ case.
    /// </summary>
    public override void ApplyTransform(Vector3 deltaX, Vector3 deltaY, Vector3 deltaZ)
    {
        var modelVector = MatrixFactory.AlignVectorsRotation(deltaX, deltaY, deltaZ);
        // When restrained is not set, meshes and nodes of other kinds stay put, as in the float
        // overload.
        if (GetRestrained())
        {
            foreach (Mesh supportGeometry in GetChildren())
            {
                supportGeometry.ApplyTransform(deltaX, deltaY, deltaZ, false);
            }
            foreach (BeamNode point in Nodes())
            {
                point.SetPosition(point.GetPosition() + (Vector3.Rotate(point.GetPosition(), modelVector) - point.GetPosition()));
            }
        }
        else
        {
            foreach (var point in Nodes().Where(o => o.GetKind() == SegmentKind.Tip || o.GetKind() == SegmentKind.Sphere))
            {
                point.Move(Vector3.Rotate(point.GetPosition(), modelVector) - point.GetPosition(), Guid.Empty, false);
            }
        }
    }
    /// <summary>
    /// The stored scale is applied once to the highlighted nodes and then reset to 1, so the next
    /// Prepare does not apply it again.
    /// </summary>
    /// <summary>UndoRedoHistory's pending update at the end of a step: Prepare.</summary>
    public void ApplyUpdate() => Prepare();
    /// <summary>
    /// Order matters. Intersections are checked while the segments' dirty flags are still set,
    /// because UpdateIntersections(false, …) only looks at dirty segments. The flags are cleared
    /// only afterwards.
    /// </summary>
    public override void Prepare()
    {
        // An exact comparison with 1 is used, so any collected factor, even one very close to 1,
        // is applied.
        if (pendingScale != 1)
        {
            foreach (var point in Nodes().Where(o => o.GetMesh().IsHighlighted()))
            {
                point.Scale(pendingScale, false, false);
            }
            pendingScale = 1;
        }
        // Passes drawNoObjects = false, so only dirty segments are rechecked, and setColor =
        // false, so none are deselected.
        UpdateIntersections(false, false);
        foreach (Connection line in Segments())
        {
            line.SetDirty(false);
        }
        foreach (var point in Nodes())
        {
            point.SetModified(false);
        }
        base.Prepare();
    }
    /// <summary>
    /// Returns false without doing anything when the CalculateIntersectionsSupports setting is off.
    /// </summary>
    public bool UpdateIntersections(bool drawNoObjects, bool setColor)
    {
        if (!AppSettings.GetSettings().CalculateIntersectionsSupports)
        {
            return false;
        }
        return UpdateIntersectionsCore(drawNoObjects, setColor);
    }
    /// <summary>
    /// Returns true if at least one checked segment hits the model. It returns false when there is
    /// no model or tracer, or when no candidate hits.
    /// </summary>
    public bool UpdateIntersectionsCore(bool drawNoObjects, bool setColor)
    {
        if (GetModel() == null)
        {
            return false;
        }
        if (GetModel().GetTracer() == null)
        {
            return false;
        }
        bool intersectionfound = false;
        List<Connection> candidates = Segments();
        // With drawNoObjects true every segment is rechecked; with it false only the segments
        // marked dirty are.
        if (!drawNoObjects)
        {
            candidates = Segments().Where(o => o.GetDirty()).ToList();
        }
        foreach (var item in candidates)
        {
            item.BuildMarkers();
            // Markers are rebuilt before each test, so they follow the segment's current geometry.
            // The test is against the model's first mesh only.
            if (item.IntersectsMarkers(GetModel().GetTracer(), GetModel().GetMeshes().First()))
            {
                intersectionfound = true;
                item.GetShape().SetColorSafe(AppSettings.GetSettings().IntersectingSupportColor);
                if (setColor)
                {
                    // With setColor set, an intersecting segment is also deselected through its
                    // shape's base index, which deactivates it. DeselectById may also disable
                    // endpoints that have no other active segment.
                    DeselectById(item.GetShape().GetBaseIndexValue());
                }
            }
            else
            {
                item.GetShape().SetColorSafe(AppSettings.GetSettings().NodeLineColor);
            }
        }
        return intersectionfound;
    }
    /// <summary>
    /// Only Beam-owned segments whose higher endpoint is not a Tip are checked. Each one is tested
    /// as a capsule against the signed distance grid and recolored either way.
    /// </summary>
    public void ColorIntersections(SignedDistanceGrid intersector, bool considerMesh)
    {
        // When considerMesh is true, the candidates are further limited to segments still marked
        // dirty.
        List<Connection> candidates = Segments().Where(o => o.GetOwner() == LinkKind.Beam && o.GetHigherEndpoint().GetKind() != SegmentKind.Tip).ToList();
        if (considerMesh)
        {
            candidates = candidates.Where(o => o.GetDirty()).ToList();
        }
        foreach (var item in candidates)
        {
            // The radius is half the larger pwm() of the two ends. For example, pwm() values of
            // 0.8 and 1.2 give a clip radius of 0.6.
            float diameter = Math.Max(item.GetPoints().First().pwm(), item.GetPoints().Last().pwm());
            if (intersector.ClipSegment(item.GetPoints().First().GetPosition(), item.GetPoints().Last().GetPosition(), diameter / 2, null))
            {
                item.GetShape().SetColorSafe(AppSettings.GetSettings().IntersectingSupportColor);
            }
            else
            {
                item.GetShape().SetColorSafe(AppSettings.GetSettings().NodeLineColor);
            }
        }
    }
    /// <summary>
    /// Restores the normal line color on every segment currently shown in the intersecting color.
    /// Returns true if at least one segment was recolored.
    /// </summary>
    public bool ClearIntersectionColors()
    {
        bool intersectionfound = false;
        foreach (var item in Segments())
        {
            if (item.GetShape().GetColor().Equals(AppSettings.GetSettings().IntersectingSupportColor))
            {
                item.GetShape().SetColorSafe(AppSettings.GetSettings().NodeLineColor);
                intersectionfound = true;
            }
        }
        return intersectionfound;
    }
    /// <summary>
    /// Only clears the modified and dirty flags. Highlighting, enabled and active state are not
    /// touched.
    /// </summary>
    public void ClearSelection()
    {
        foreach (BeamNode point in Nodes())
        {
            point.SetModified(false);
        }
        foreach (Connection line in Segments())
        {
            line.SetDirty(false);
        }
    }
    /// <summary>
    /// AppSettings.Selection picks what to draw. Default draws outlines and nodes, and Load draws
    /// only Tip and Sphere nodes. Stress renders intersecting segments, and nodes touching one, in
    /// full and draws the rest as outlines. Any other mode renders every mesh.
    /// </summary>
    public override void RenderItem()
    {
        if (AppSettings.Selection == SelectionMode.Default)
        {
            foreach (var line in Segments().Where(a => a.GetActive()))
            {
                line.DrawOutline();
            }
            foreach (var p in Nodes().Where(a => a.IsEnabled()))
            {
                p.Draw();
            }
        }
        else if (AppSettings.Selection == SelectionMode.Load)
        {
            foreach (var p in Nodes().Where(a => (a.GetKind() == SegmentKind.Tip || a.GetKind() == SegmentKind.Sphere) && a.IsEnabled()))
            {
                p.Draw();
            }
        }
        else if (AppSettings.Selection == SelectionMode.Stress)
        {
            // In Stress mode a segment's color decides how it is drawn, so ColorIntersections or
            // UpdateIntersections must have run first for this to mean anything.
            foreach (var line in Segments().Where(a => a.GetActive()))
            {
                if (line.GetShape().GetColor().Equals(AppSettings.GetSettings().IntersectingSupportColor))
                {
                    line.GetShape().Render(default(SliceHeader?), null);
                }
                else
                {
                    line.DrawOutline();
                }
            }
            foreach (var p in Nodes().Where(a => a.IsEnabled()))
            {
                // A node is rendered in full when at least one of its connections has the
                // intersecting color.
                if (p.GetConnections().Where(a => a.GetShape().GetColor().Equals(AppSettings.GetSettings().IntersectingSupportColor)).Count() > 0)
                {
                    p.GetMesh().Render(default(SliceHeader?), null);
                }
                else
                {
                    p.Draw();
                }
            }
        }
        else
        {
            foreach (var p in Nodes().Where(a => a.IsEnabled()))
            {
                p.GetMesh().Render(default(SliceHeader?), null);
            }
            foreach (var line in Segments().Where(a => a.GetActive()))
            {
                line.GetShape().Render(default(SliceHeader?), null);
            }
        }
    }
    /// <summary>
    /// Uses the same four-way branch on AppSettings.Selection and the same filters as RenderItem.
    /// It calls DrawMeasure, DrawPickPoint and RenderPicks where RenderItem calls DrawOutline, Draw
    /// and Render, so the two should be changed together.
    /// </summary>
    public override void ReleaseResources()
    {
        if (AppSettings.Selection == SelectionMode.Default)
        {
            foreach (var line in Segments().Where(a => a.GetActive()))
            {
                line.DrawMeasure();
            }
            foreach (var p in Nodes().Where(a => a.IsEnabled()))
            {
                p.DrawPickPoint();
            }
        }
        else if (AppSettings.Selection == SelectionMode.Load)
        {
            foreach (var p in Nodes().Where(a => (a.GetKind() == SegmentKind.Tip || a.GetKind() == SegmentKind.Sphere) && a.IsEnabled()))
            {
                p.DrawPickPoint();
            }
        }
        else if (AppSettings.Selection == SelectionMode.Stress)
        {
            foreach (var line in Segments().Where(a => a.GetActive()))
            {
                if (line.GetShape().GetColor().Equals(AppSettings.GetSettings().IntersectingSupportColor))
                {
                    line.GetShape().RenderPicks();
                }
                else
                {
                    line.DrawMeasure();
                }
            }
            foreach (var p in Nodes().Where(a => a.IsEnabled()))
            {
                if (p.GetConnections().Where(a => a.GetShape().GetColor().Equals(AppSettings.GetSettings().IntersectingSupportColor)).Count() > 0)
                {
                    p.GetMesh().RenderPicks();
                }
                else
                {
                    p.DrawPickPoint();
                }
            }
        }
        else
        {
            foreach (var p in Nodes().Where(a => a.IsEnabled()))
            {
                p.GetMesh().RenderPicks();
            }
            foreach (var line in Segments().Where(a => a.GetActive()))
            {
                line.GetShape().RenderPicks();
            }
        }
    }
    /// <summary>
    /// Collects enabled node meshes and then active segment shapes. A mesh is included only if it
    /// is non-null, has triangles and is still among the children. The result is a new list and the
    /// children are left unchanged.
    /// </summary>
    public override List<Mesh> CopyChildren()
    {
        List<Mesh> connectedGeometries = new List<Mesh>();
        foreach (var node in Nodes().Where(a => a.IsEnabled()))
        {
            if (node.GetMesh() != null)
            {
                if (node.GetMesh().GetTriangles() != null)
                {
                    if (GetChildren().Contains(node.GetMesh()))
                    {
                        connectedGeometries.Add(node.GetMesh());
                    }
                }
            }
        }
        foreach (var line in Segments().Where(a => a.GetActive()))
        {
            if (line.GetShape() != null)
            {
                if (line.GetShape().GetTriangles() != null)
                {
                    if (GetChildren().Contains(line.GetShape()))
                    {
                        connectedGeometries.Add(line.GetShape());
                    }
                }
            }
        }
        return connectedGeometries;
    }
    /// <summary>
    /// A null type means any kind. Returns null when there are no candidates, and the first node
    /// wins a tie on Length().
    /// </summary>
    public BeamNode FindNearestNode(Vector3 point, SegmentKind? type)
    {
        // With no type, the live Nodes() list is searched as is. With a type, a filtered copy is
        // searched.
        List<BeamNode> candidates = Nodes();
        if (type != null)
        {
            candidates = Nodes().Where(o => o.GetKind() == type.Value).ToList();
        }
        BeamNode closest = null;
        float minimalDistance = float.MaxValue;
        foreach (BeamNode node in candidates)
        {
            Vector3 delta = node.GetPosition() - point;
            float distance = delta.Length();
            if (distance < minimalDistance)
            {
                closest = node;
                minimalDistance = distance;
            }
        }
        return closest;
    }
    /// <summary>
    /// Picks nodes within 0.01 on both dje_ components that have a smaller Height. They are ordered
    /// by descending Height, so the nearest comes first. The node itself is excluded by GetId().
    /// </summary>
    public List<BeamNode> FindNodesAbove(BeamNode node)
    {
        List<BeamNode> upperNodes = new List<BeamNode>();
        foreach (var anode in Nodes().Where(o => o.GetId() != node.GetId()))
        {
            if (Math.Abs(anode.GetPosition().X - node.GetPosition().X) < 0.01f && Math.Abs(anode.GetPosition().Y - node.GetPosition().Y) < 0.01f && anode.GetPosition().Height < node.GetPosition().Height)
            {
                upperNodes.Add(anode);
            }
        }
        upperNodes = upperNodes.OrderByDescending(o => o.GetPosition().Height).ToList();
        return upperNodes;
    }
    /// <summary>
    /// Mirrors FindNodesAbove. It selects nodes within 0.01 in X and Y that have a larger Height,
    /// sorted by ascending Height so the nearest comes first.
    /// </summary>
    public List<BeamNode> FindNodesBelow(BeamNode node)
    {
        List<BeamNode> lowerNodes = new List<BeamNode>();
        foreach (var anode in Nodes().Where(o => o.GetId() != node.GetId()))
        {
            if (Math.Abs(anode.GetPosition().X - node.GetPosition().X) < 0.01f && Math.Abs(anode.GetPosition().Y - node.GetPosition().Y) < 0.01f && anode.GetPosition().Height > node.GetPosition().Height)
            {
                lowerNodes.Add(anode);
            }
        }
        // For example, for a node at Height 2 with column neighbours at 5 and 3, the result is [3,
        // 5].
        lowerNodes = lowerNodes.OrderBy(o => o.GetPosition().Height).ToList();
        return lowerNodes;
    }
    /// <summary>
    /// Collects the other endpoint of each connection. A node reached through two segments appears
    /// twice, and the node itself is excluded by reference.
    /// </summary>
    public List<BeamNode> FindNeighbourNodes(BeamNode node)
    {
        List<BeamNode> connectedNode = new List<BeamNode>();
        foreach (var line in node.GetConnections())
        {
            foreach (var anode in line.GetPoints())
            {
                if (anode != node)
                {
                    connectedNode.Add(anode);
                }
            }
        }
        return connectedNode;
    }
    /// <summary>
    /// Clears the lists in place, so any caller still holding the list from Nodes() or Segments()
    /// sees them empty.
    /// </summary>
    protected void ResetCollections()
    {
        ClearChildren();
        Nodes().Clear();
        Segments().Clear();
    }
    /// <summary>
    /// Can be called twice for the same segment: the segment, its shape, each endpoint and each
    /// back-link are added only if missing. Endpoint meshes join the children only when the node
    /// itself is new.
    /// </summary>
    public void AddSegment(Connection line)
    {
        // A segment with no point list is ignored entirely; not even its shape is added.
        if (line.GetPoints() == null) return;
        if (!Segments().Contains(line))
        {
            Segments().Add(line);
            if (line.GetShape() != null)
            {
                GetChildren().Add(line.GetShape());
            }
        }
        foreach (BeamNode nd in line.GetPoints())
        {
            if (!Nodes().Contains(nd))
            {
                Nodes().Add(nd);
                if (nd.GetMesh() != null)
                {
                    GetChildren().Add(nd.GetMesh());
                }
            }
            // Keeps the node-to-segment link in step with Segments(), which ReadModel, CloneCore
            // and the Find helpers depend on.
            if (!nd.GetConnections().Contains(line))
            {
                nd.GetConnections().Add(line);
            }
        }
    }
    public void AppendSegment(Connection line) => AddSegment(line);

    /// <summary>
    /// Does no duplicate or null checks. Calling it twice adds the segment, its shape and every
    /// back-link twice. Endpoint nodes are not added to Nodes().
    /// </summary>
    public void AddSegmentRaw(Connection line)
    {
        Segments().Add(line);
        if (line.GetShape() != null)
        {
            GetChildren().Add(line.GetShape());
        }
        foreach (BeamNode node in line.GetPoints())
        {
            node.GetConnections().Add(line);
        }
    }
    public void AppendSegmentRaw(Connection line) => AddSegmentRaw(line);

    /// <summary>
    /// Does not check for duplicates, and touches neither Segments() nor the node's connections.
    /// </summary>
    public void AddNode(BeamNode node)
    {
        Nodes().Add(node);
        if (node.GetMesh() != null)
        {
            GetChildren().Add(node.GetMesh());
        }
    }
    /// <summary>
    /// The node is added only if missing, and its mesh is added only if not already a child.
    /// </summary>
    public void AppendNode(BeamNode node) => AddNode(node);

    public void AddNodeIfMissing(BeamNode node)
    {
        if (!Nodes().Contains(node))
        {
            Nodes().Add(node);
        }
        if (node.GetMesh() != null && !GetChildren().Contains(node.GetMesh()))
        {
            GetChildren().Add(node.GetMesh());
        }
    }
    /// <summary>
    /// Does not add endpoint nodes to Nodes(). Endpoints whose GetConnections() is null are skipped.
    /// </summary>
    public void AddSegmentLinks(Connection line)
    {
        if (!Segments().Contains(line))
        {
            Segments().Add(line);
            if (line.GetShape() != null)
            {
                GetChildren().Add(line.GetShape());
            }
        }
        foreach (BeamNode nd in line.GetPoints())
        {
            if (nd.GetConnections() == null) continue;
            if (!nd.GetConnections().Contains(line))
            {
                nd.GetConnections().Add(line);
            }
        }
    }
    /// <summary>
    /// Removes the node and its mesh but leaves every segment that lists it unchanged. Any
    /// connections must be removed separately.
    /// </summary>
    public void RemoveNode(BeamNode node)
    {
        bool result = Nodes().Remove(node);
        if (node.GetMesh() != null)
        {
            GetChildren().Remove(node.GetMesh());
        }
    }
    /// <summary>
    /// The reverse of AddSegmentLinks: it drops the segment, its shape and the back-links from its
    /// endpoints. The endpoint nodes stay in Nodes().
    /// </summary>
    public void RemoveSegmentLinks(Connection line)
    {
        if (line.GetPoints() == null) return;
        if (Segments().Contains(line))
        {
            Segments().Remove(line);
            if (line.GetShape() != null)
            {
                GetChildren().Remove(line.GetShape());
            }
        }
        // Endpoints whose connection list is null are skipped, just as in AddSegmentLinks.
        foreach (BeamNode nd in line.GetPoints())
        {
            if (nd.GetConnections() == null) continue;
            if (nd.GetConnections().Contains(line))
            {
                nd.GetConnections().Remove(line);
            }
        }
    }
    /// <summary>
    /// Also removes both endpoint nodes and their meshes, even if other segments still use them.
    /// The endpoints' GetConnections() lists are not touched. Use RemoveSegmentLinks to keep the nodes.
    /// </summary>
    public void RemoveSegment(Connection line)
    {
        if (line.GetPoints() == null) return;
        if (Segments().Contains(line))
        {
            Segments().Remove(line);
            if (line.GetShape() != null)
            {
                GetChildren().Remove(line.GetShape());
            }
        }
        foreach (BeamNode nd in line.GetPoints())
        {
            if (!Nodes().Contains(nd)) continue;
            else
            {
                Nodes().Remove(nd);
                if (nd.GetMesh() != null)
                {
                    GetChildren().Remove(nd.GetMesh());
                }
            }
        }
    }
    /// <summary>
    /// Segments are searched first, so an id contained in both a segment shape and a node mesh
    /// deactivates the segment. With no match at all, nothing changes.
    /// </summary>
    public void DeselectById(uint id)
    {
        Connection line = Segments().Where(o => o.GetShape().ContainsIndex(id)).FirstOrDefault();
        if (line != null)
        {
            line.SetActive(false);
            foreach (var eline in line.GetPoints())
            {
                // An endpoint is disabled only when none of its connections are still active. For
                // example, a node shared with another active segment stays enabled.
                if (eline.GetConnections().Where(o => o.GetActive()).Count() == 0)
                {
                    eline.SetEnabled(false);
                }
            }
        }
        else
        {
            // Disabling a node deactivates all its segments, but their other endpoints keep their
            // enabled state.
            BeamNode node = Nodes().Where(o => o.GetMesh().ContainsIndex(id)).FirstOrDefault();
            if (node != null)
            {
                node.SetEnabled(false);
                foreach (var eline in node.GetConnections())
                {
                    eline.SetActive(false);

                }
            }
        }
    }
    /// <summary>
    /// Mirrors DeselectById with the same segment-first lookup. Selecting a segment re-enables both
    /// endpoints with no condition.
    /// </summary>
    public void SelectById(uint id)
    {
        Connection line = Segments().Where(o => o.GetShape().ContainsIndex(id)).FirstOrDefault();
        if (line != null)
        {
            line.SetActive(true);
            foreach (var eline in line.GetPoints())
            {
                eline.SetEnabled(true);
            }
        }
        else
        {
            BeamNode node = Nodes().Where(o => o.GetMesh().ContainsIndex(id)).FirstOrDefault();
            if (node != null)
            {
                node.SetEnabled(true);
                foreach (var eline in node.GetConnections())
                {
                    eline.SetActive(true);
                }
            }
        }
    }
    /// <summary>Same as ToGeometryKind.</summary>
    public static LinkMode GetConnectionStyle(FSupportGeometryType type)
    {
        return ToGeometryKind(type);
    }

    /// <summary>Same as ToGeometryKind.</summary>
    public static LinkMode GetLinkMode(FSupportGeometryType type)
    {
        return ToGeometryKind(type);
    }

    /// <summary>
    /// Types with no explicit case fall to NormalNode, as NormalNode itself does.
    /// </summary>
    public static LinkMode ToGeometryKind(FSupportGeometryType type)
    {
        switch (type)
        {
            case FSupportGeometryType.NormalNode:
                return LinkMode.NormalNode;
            case FSupportGeometryType.Flange3:
                return LinkMode.Flange3;
            case FSupportGeometryType.Flange4:
                return LinkMode.Flange4;
            case FSupportGeometryType.Flange5:
                return LinkMode.Flange5;
            case FSupportGeometryType.Flange6:
                return LinkMode.Flange6;
            default:
                return LinkMode.NormalNode;
        }
    }
    /// <summary>
    /// For a segment, returns its shape's base id followed by both endpoint mesh ids. For a node,
    /// returns its mesh id followed by each connection's shape id. Returns an empty list when the
    /// id matches nothing.
    /// </summary>
    public List<uint> GetIdsAround(uint id)
    {
        List<uint> ids = new List<uint>();
        Connection line = Segments().Where(o => o.GetShape().ContainsIndex(id)).FirstOrDefault();
        if (line != null)
        {
            ids.Add(line.GetShape().GetBaseIndexValue());
            foreach (var enode in line.GetPoints())
            {
                ids.Add(enode.GetMesh().GetBaseIndexValue());
            }
        }
        else
        {
            BeamNode node = Nodes().Where(a => a.GetMesh().ContainsIndex(id)).FirstOrDefault();
            if (node != null)
            {
                ids.Add(node.GetMesh().GetBaseIndexValue());
                foreach (var eline in node.GetConnections())
                {
                    ids.Add(eline.GetShape().GetBaseIndexValue());
                }
            }
        }
        return ids;
    }
    /// <summary>
    /// True when every enabled node's mesh id and every active segment's shape id is in `ids`.
    /// Extra ids are ignored, and with no enabled or active parts it returns true.
    /// </summary>
    public bool AllIdsIncluded(List<uint> ids)
    {
        foreach (BeamNode node in Nodes())
        {
            if (node.IsEnabled())
            {
                if (!ids.Contains(node.GetMesh().GetBaseIndexValue()))
                {
                    return false;
                }
            }
        }
        foreach (Connection line in Segments())
        {
            if (line.GetActive())
            {
                if (!ids.Contains(line.GetShape().GetBaseIndexValue()))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns false when both ends are on the same mesh. Changes are collected in BeamEditUndoStep and pushed
    /// through UndoStack.AddStep; nothing is added to Nodes() or Segments() here.
    /// </summary>
    public bool AddSegmentBetween(Vector3 startpoint, Vector3 endpoint, Mesh startelement, Mesh endelement)
    {
        if (endelement.GetId() == startelement.GetId())
        {
            return false;
        }
        BeamEditUndoStep sgu = new BeamEditUndoStep(this);
        BeamNode startnode = CreateNodeAt(sgu, startpoint, startelement);
        BeamNode endnode = CreateNodeAt(sgu, endpoint, endelement);
        Connection item = new Connection(LinkKind.Beam, startnode, endnode);
        sgu.GetAddedConnections().Add(item);
        AppSettings.UndoStack.AddStep(sgu, false);
        return true;
    }
    /// <summary>
    /// The start is resolved against the model's first mesh, so CreateNodeAt's first case makes it
    /// a new Tip node. The segment is created as LinkKind.Tip with the profile's TipBeamDiameter,
    /// and the step is queued on the undo stack, not added here.
    /// </summary>
    internal void AddBeamSegment(Vector3 startpoint, Vector3 endpoint, Mesh startelement)
    {
        BeamEditUndoStep sgu = new BeamEditUndoStep(this);
        BeamNode startnode = CreateNodeAt(sgu, startpoint, GetModel().GetMeshes().FirstOrDefault());
        BeamNode endnode = CreateNodeAt(sgu, endpoint, startelement);
        Connection item = new Connection(LinkKind.Tip, startnode, endnode, AppSettings.GetSupportProfile().TipBeamDiameter);
        sgu.GetAddedConnections().Add(item);
        AppSettings.UndoStack.AddStep(sgu, false);
    }
    /// <summary>
    /// There are three cases. A point on the model's first child gets a new Tip node. A mesh owned
    /// by exactly one node reuses that node. Any other mesh is taken as a segment mesh, which is
    /// split into a new Joint plus two Branch segments, with the old segment queued in GetRemovedConnections.
    /// </summary>
    protected BeamNode CreateNodeAt(BeamEditUndoStep sgu, Vector3 point, Mesh element)
    {
        // A point on the model's first mesh always creates a new node, even when an existing Tip
        // node sits at the same spot.
        if (GetModel().GetMeshes().First().GetId() == element.GetId())
        {
            BeamNode anode = new BeamNode(GetModel(), SegmentKind.Tip, point, AppSettings.GetSupportProfile().TipDiameter);
            sgu.GetAddedNodes().Add(anode);
            return anode;
        }
        else if (Nodes().Count(o => o.GetMesh().GetId().Equals(element.GetId())) == 1)
        {
            // This case needs exactly one node owning the mesh; a mesh shared by two nodes falls
            // through to the segment case.
            return Nodes().FirstOrDefault(o => o.GetMesh().GetId().Equals(element.GetId()));
        }
        else
        {
            // The lookup is by shape id. A mesh that is neither the model's nor any node's or
            // segment's gives null here.
            Connection line = Segments().Where(o => o.GetShape().GetId() == element.GetId()).FirstOrDefault();
            Tuple<Vector3, float> pointdia = ProjectOntoSegment(line, point);
            BeamNode anode = new BeamNode(GetModel(), SegmentKind.Joint, pointdia.Item1, pointdia.Item2);
            sgu.GetAddedNodes().Add(anode);
            float distanceStart = line.GetEndpointWidth(line.GetPoints().First());
            float distanceEnd = line.GetEndpointWidth(line.GetPoints().Last());
            Connection lstart = new Connection(LinkKind.Branch, anode, line.GetPoints().First(), distanceStart);
            Connection lend = new Connection(LinkKind.Branch, anode, line.GetPoints().Last(), distanceEnd);
            // The old segment stays in Segments() for now; it is only queued for removal, and
            // applying the undo step swaps it for the two Branch segments.
            sgu.GetRemovedConnections().Add(line);
            sgu.GetAddedConnections().Add(lstart);
            sgu.GetAddedConnections().Add(lend);
            return anode;
        }
    }
    /// <summary>
    /// Returns the closest point on the segment axis and a width there, interpolated linearly
    /// between the two end widths. By default the ends are the endpoint positions and their pwm()
    /// values.
    /// </summary>
    public Tuple<Vector3, float> ProjectOntoSegment(Connection line, Vector3 point)
    {
        Vector3 startPoint = line.GetPoints().First().GetPosition();
        Vector3 endPoint = line.GetPoints().Last().GetPosition();
        float startDiameter = line.GetPoints().First().pwm();
        float endDiameter = line.GetPoints().Last().pwm();
        // For a CylinderMesh, the axis runs from FirstPoint to MiddlePoint, and the end widths are
        // twice FirstSegmentLength and SecondSegmentLength.
        if (line.GetShape() is CylinderMesh)
        {
            CylinderMesh support = (CylinderMesh)line.GetShape();
            startPoint = support.FirstPoint();
            endPoint = support.MiddlePoint();
            // A CylinderCrossSupport keeps the node positions but takes its end widths from twice
            // its X and Y side lengths.
            startDiameter = support.FirstSegmentLength() * 2;
            endDiameter = support.SecondSegmentLength() * 2;
        }
        else if (line.GetShape() is CylinderCrossSupport)
        {
            CylinderCrossSupport support = (CylinderCrossSupport)line.GetShape();
            startDiameter = support.GetSideLengthX() * 2;
            endDiameter = support.GetSideLengthY() * 2;
        }
        Vector3 lineintersection = GeometryIntersection.SegmentTangentPoint(point, startPoint, endPoint);
        // Two endpoints with the same GetPosition() make this a division by zero.
        float deltaToStart = (startPoint - lineintersection).Length() / (startPoint - endPoint).Length();
        // For example, start (0,0,0) and end (0,0,10) with a tangent point at (0,0,4) give
        // deltaToStart 0.4. With start width 2 and end width 1, the result is 1 × 0.4 + 2 × 0.6 =
        // 1.6.
        float diameter = endDiameter * deltaToStart + startDiameter * (1 - deltaToStart);
        return new Tuple<Vector3, float>(lineintersection, diameter);
    }
    /// <summary>
    /// Tip and Sphere nodes report the profile's TipBeamDiameter instead of their own pwm() value.
    /// </summary>
    public float GetNodeDiameter(BeamNode point)
    {
        float diameter = point.pwm();
        if (point.GetKind() == SegmentKind.Tip || point.GetKind() == SegmentKind.Sphere)
        {
            diameter = AppSettings.GetSupportProfile().TipBeamDiameter;
        }
        return diameter;
    }
    /// <summary>
    /// Adds up ComputeVolume over enabled node meshes and active segment shapes; returns 0 when
    /// none qualify.
    /// </summary>
    public override float GetTotalWidth()
    {
        float stressValue = 0;
        foreach (var point in Nodes().Where(o => o.IsEnabled()))
        {
            stressValue += point.GetMesh().ComputeVolume();
        }
        foreach (var line in Segments().Where(o => o.GetActive()))
        {
            stressValue += line.GetShape().ComputeVolume();
        }
        return stressValue;
    }
    public void ReleaseSegmentParts()
    {
        foreach (var item in Segments())
        {
            if (item.GetMarkers() == null)
            {
                item.BuildMarkers();
            }
            foreach (VisitorBase part in item.GetMarkers())
            {
                _ = (Sphere)part;
            }
        }
    }
    /// <summary>
    /// Sets each node's position to the center of its mesh bounds, passed through the mesh's
    /// TransformPoint. A node whose mesh was moved directly is brought back into line with it this
    /// way.
    /// </summary>
    public void RefreshNodeLoads()
    {
        foreach (BeamNode node in Nodes())
        {
            node.SetPosition(node.GetMesh().TransformPoint(node.GetMesh().GetBounds().Center()));
        }
    }
    /// <summary>
    /// Node meshes are styled by node kind and segment shapes by segment owner; null meshes are
    /// skipped.
    /// </summary>
    public override void ResetStyles()
    {
        foreach (BeamNode apoint in Nodes())
        {
            Mesh apl = apoint.GetMesh();
            if (apl == null) continue;
            apl.Style.ApplyTool(apoint.GetKind());
        }
        foreach (var line in Segments())
        {
            Mesh apl = line.GetShape();
            if (apl == null) continue;
            apl.Style.ApplyMode(line.GetOwner());
        }
    }
    /// <summary>
    /// A value of -1 or less means "leave unchanged" for the clamp, cone, sphere, node size and
    /// line-width parameters. tipDiameter and tipLineWidth are always applied to Tip nodes and
    /// their segments.
    /// </summary>
    public void ApplyOffsets(float tipDiameter, float tipLineWidth, float nodeValue1, float nodeValue2, float nodeValue3, float nodeLineWidth, float clampDiameter, float coneDiameter, float sphereDiameter, float sphereLineWidth)
    {
        // Each Tip node's segments get the new width, and IsTwoPointLine tells ApplyWidth how the
        // segment relates to this node.
        foreach (var item in Nodes().Where(n => n.GetKind() == SegmentKind.Tip))
        {
            BeamNode node = item;
            node.ChangeDiameter(tipDiameter, false);
            foreach (var line in node.GetConnections())
            {
                line.ApplyWidth(line.IsTwoPointLine(node), tipLineWidth);
            }
        }
        if (clampDiameter > -1)
        {
            var clampList = Nodes().Where(n => n.GetKind() == SegmentKind.Clamp);
            foreach (var item in clampList)
            {
                item.ChangeDiameter(clampDiameter, false);
            }
        }
        if (coneDiameter > -1)
        {
            var coneList = Nodes().Where(n => n.GetKind() == SegmentKind.Cone);
            foreach (var item in coneList)
            {
                item.ChangeDiameter(coneDiameter, false);
            }
        }
        // Resize is gated only on nodeValue1, so nodeValue2 and nodeValue3 are passed as given
        // whenever nodeValue1 is above -1.
        foreach (var item in Nodes().Where(n => n.GetKind() == SegmentKind.Node))
        {
            if (nodeValue1 > -1)
            {
                item.Resize(nodeValue1, nodeValue2, nodeValue3);
            }
            foreach (var line in item.GetConnections())
            {
                if (nodeLineWidth > -1)
                {
                    line.ApplyWidth(line.IsTwoPointLine(item), nodeLineWidth);
                }
            }
        }
        // Sphere line widths are applied only inside this branch. For example, sphereDiameter -1
        // with sphereLineWidth 0.5 changes nothing on spheres or their segments.
        if (sphereDiameter > -1)
        {
            var sphereList = Nodes().Where(n => n.GetKind() == SegmentKind.Sphere);
            foreach (var item in sphereList)
            {
                item.ChangeDiameter(sphereDiameter, false);
                foreach (var line in item.GetConnections())
                {
                    if (sphereLineWidth > -1)
                    {
                        line.ApplyWidth(line.IsTwoPointLine(item), sphereLineWidth);
                    }
                }
            }
        }
    }
}
