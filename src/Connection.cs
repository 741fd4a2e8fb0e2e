/*
 * Connection links beam nodes, normally two, and owns the mesh that renders the link. The mesh is
 * a cylinder, a 3- to 6-sided prism or an arc curve built from the first and last node, or a ring
 * at a given center that ignores the nodes. Id, group id, kind, active flag, z-order and index
 * list round-trip through LoadModel and ReadModel in one fixed order. Points, mesh, dirty flag and
 * markers are not written. Move, extend and width calls edit the mesh in place, and the marker
 * spheres used for octree hit tests are built lazily from node positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FNodeLine)]
public sealed partial class Connection : IModelProvider
{
    /// <summary>
    /// A new Guid is drawn by the constructor and again by Clone, so no two connections made here
    /// share an Id.
    /// </summary>
    private Guid Id;

    /// <summary>
    /// Clone copies this value, so a clone and its source share one group id even though their Ids
    /// differ.
    /// </summary>
    private Guid GroupId;

    private LinkKind owner;

    private bool active;

    private int zOrder;

    /// <summary>
    /// The constructor and Clone never set this list, so it stays null until SetIndices or
    /// ReadModel supplies one; LoadModel writes it as it is.
    /// </summary>
    private List<int> indices;

    /// <summary>
    /// The caller's list is stored as given, and Clone hands the same list to the copy, so adding
    /// to or removing from it affects every connection holding it.
    /// </summary>
    private List<BeamNode> points;

    /// <summary>
    /// Clone shares this reference, so a translate or matrix applied through a clone also moves the
    /// source's mesh.
    /// </summary>
    private Mesh shape;

    /// <summary>
    /// MoveBy and ExtendEndpoint set this to true, and nothing in this class resets it to false.
    /// </summary>
    private bool dirty;

    /// <summary>
    /// Null means the spheres are not built yet; IntersectsMarkers builds them on first use, and
    /// the constructor and Clone start with null.
    /// </summary>
    private List<VisitorBase> markers;

    /// <summary>
    /// Every mode except SprueRing reads nodes.First() and nodes.Last(), so the list must hold at
    /// least one node. A width of -1 means none was given, and center is read only by SprueRing.
    /// </summary>
    public Connection(LinkKind kind, List<BeamNode> nodes, float width = -1f, LinkMode mode = LinkMode.Cylinder, Vector3 center = default)
    {
        SetOwner(kind);
        SetId(Guid.NewGuid());
        SetGroupId(Guid.NewGuid());
        SetPoints(nodes);
        SetActive(true);
        SetMarkers(null);
        float val = 0.001f;
        if (mode == LinkMode.Cylinder)
        {
            BeamNode first = nodes.First();
            BeamNode last = nodes.Last();
            float firstWidth = first.GetWidth();
            float lastWidth = last.GetWidth();
            // The width override applies only to an endpoint of kind Contact or ModelContact. With
            // width 0.6, a Contact first node of width 0.4 and a plain last node of 0.3, the
            // cylinder gets 0.6 and 0.3.
            if (width != -1f && (first.GetKind() == SegmentKind.Contact || first.GetKind() == SegmentKind.ModelContact))
            {
                firstWidth = width;
            }

            if (width != -1f && (last.GetKind() == SegmentKind.Contact || last.GetKind() == SegmentKind.ModelContact))
            {
                lastWidth = width;
            }

            SetShape(new CylinderMesh(AppSettings.GetSettings().NodeLineColor, first.GetPosition(), firstWidth, last.GetPosition(), lastWidth, false, false, val, false));
        }
        else if (mode == LinkMode.Triangular)
        {
            BeamNode first = nodes.First();
            BeamNode last = nodes.Last();
            // The prism modes ignore the width override and map Triangular, Square, Pentagonal and
            // Hexagonal to 3, 4, 5 and 6 sides.
            SetShape(new CylinderCrossSupport(AppSettings.GetSettings().NodeLineColor, first.GetPosition(), first.GetWidth(), last.GetPosition(), last.GetWidth(), 3, false, false, val));
        }
        else if (mode == LinkMode.Square)
        {
            BeamNode first = nodes.First();
            BeamNode last = nodes.Last();
            SetShape(new CylinderCrossSupport(AppSettings.GetSettings().NodeLineColor, first.GetPosition(), first.GetWidth(), last.GetPosition(), last.GetWidth(), 4, false, false, val));
        }
        else if (mode == LinkMode.Pentagonal)
        {
            BeamNode first = nodes.First();
            BeamNode last = nodes.Last();
            SetShape(new CylinderCrossSupport(AppSettings.GetSettings().NodeLineColor, first.GetPosition(), first.GetWidth(), last.GetPosition(), last.GetWidth(), 5, false, false, val));
        }
        else if (mode == LinkMode.Hexagonal)
        {
            BeamNode first = nodes.First();
            BeamNode last = nodes.Last();
            SetShape(new CylinderCrossSupport(AppSettings.GetSettings().NodeLineColor, first.GetPosition(), first.GetWidth(), last.GetPosition(), last.GetWidth(), 6, false, false, val));
        }
        else if (mode == LinkMode.Arc)
        {
            BeamNode first = nodes.First();
            BeamNode last = nodes.Last();
            // The arc is the only other mode that receives width, and it receives it unchanged,
            // including the -1 sentinel.
            SetShape(new CurveShape3(AppSettings.GetSettings().NodeLineColor, first.GetPosition(), first.GetWidth(), last.GetPosition(), last.GetWidth(), width, false, false));
        }
        else if (mode == LinkMode.SprueRing)
        {
            // All ring dimensions come from the current settings, so two rings built with the same
            // center match unless the settings change in between.
            SetShape(new HollowCylinderShape(AppSettings.GetSettings().NodeLineColor, center, AppSettings.GetSettings().SprueRingSettings.RingInnerDiameter, AppSettings.GetSettings().SprueRingSettings.RingOuterDiameter, AppSettings.GetSettings().SprueRingSettings.Height, false, false));
        }

        // The link kind reaches the mesh style only after a mode branch has assigned the shape.
        GetShape().Style.SetLinkKind(kind);
    }

    /// <summary>A connection between two nodes; see the list constructor.</summary>
    public Connection(LinkKind kind, BeamNode start, BeamNode end, float width = -1f, LinkMode mode = LinkMode.Cylinder)
        : this(kind, new List<BeamNode> { start, end }, width, mode)
    {
    }

    public Guid GetId()
    {
        return Id;
    }

    public void SetId(Guid id)
    {
        Id = id;
    }

    public Guid GetGroupId()
    {
        return GroupId;
    }

    public void SetGroupId(Guid groupId)
    {
        GroupId = groupId;
    }

    public LinkKind GetOwner()
    {
        return owner;
    }

    public void SetOwner(LinkKind kind)
    {
        owner = kind;
    }

    public bool GetActive()
    {
        return active;
    }

    public void SetActive(bool val)
    {
        active = val;
    }

    public int GetZOrder()
    {
        return zOrder;
    }

    public void SetZOrder(int index)
    {
        zOrder = index;
    }

    public List<int> GetIndices()
    {
        return indices;
    }

    public void SetIndices(List<int> nodeIndexe)
    {
        indices = nodeIndexe;
    }

    /// <summary>
    /// This count must match the six Assign calls in LoadModel, and the two must change together.
    /// </summary>
    public short PropertyCount => 6;

    /// <summary>
    /// Despite its name, this method writes the fields out. ReadModel must read them back in
    /// exactly this order: two Guids, kind as an int, active, z-order, then the index list.
    /// </summary>
    public void LoadModel(IValueSetter writer)
    {
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.Assign(GetId());
        writer.Assign(GetGroupId());
        writer.Assign((int)GetOwner());
        writer.Assign(GetActive());
        writer.Assign(GetZOrder());
        writer.Assign(GetIndices());
    }

    public void ReadModel(IValueReader reader)
    {
        // This pairs with ApplyDepth on the write side and is called before the first field is
        // read.
        SerializationHelper.CaptureDepth(reader);
        SetId(reader.ReadGuid());
        SetGroupId(reader.ReadGuid());
        // The kind is stored as its integer value, so renumbering LinkKind changes the meaning of
        // stored data.
        SetOwner((LinkKind)reader.ReadInt());
        SetActive(reader.ReadBool());
        SetZOrder(reader.ReadInt());
        SetIndices(reader.ReadIntList());
    }

    public List<BeamNode> GetPoints()
    {
        return points;
    }

    public void SetPoints(List<BeamNode> nodes)
    {
        points = nodes;
    }

    public Mesh GetShape()
    {
        return shape;
    }

    public void SetShape(Mesh ti)
    {
        shape = ti;
    }

    public bool GetDirty()
    {
        return dirty;
    }

    public void SetDirty(bool val)
    {
        dirty = val;
    }

    public List<VisitorBase> GetMarkers()
    {
        return markers;
    }

    public void SetMarkers(List<VisitorBase> highlightAreas)
    {
        markers = highlightAreas;
    }

    /// <summary>
    /// The copy gets a fresh Id but shares the group id, the point list and the mesh. Markers are
    /// reset, and z-order and indices are not copied.
    /// </summary>
    public Connection Clone()
    {
        Connection @class = new Connection();
        @class.SetId(Guid.NewGuid());
        @class.SetGroupId(GetGroupId());
        @class.SetPoints(GetPoints());
        @class.SetShape(GetShape());
        @class.SetDirty(GetDirty());
        @class.SetActive(GetActive());
        @class.SetOwner(GetOwner());
        @class.SetMarkers(null);
        return @class;
    }

    /// <summary>
    /// A zero offset returns before anything is marked dirty. With runInCallback true only the mesh
    /// moves; otherwise each point is moved as well and is passed this connection's Id.
    /// </summary>
    public void MoveBy(Vector3 offset, bool runInCallback)
    {
        if (offset.Equals(Vector3.Zero2))
        {
            return;
        }

        SetDirty(val: true);
        GetShape().Translate(offset.X, offset.Y, offset.Height);
        if (runInCallback)
        {
            return;
        }

        foreach (BeamNode item in GetPoints())
        {
            item.MoveBy(offset, GetId(), false);
        }
    }

    /// <summary>
    /// Only the mesh changes, and node positions stay as they are. A node whose Id does not match
    /// the first point is treated as the last, and the opposite end stays fixed as the pivot.
    /// Moving target (0,0,10) from origin (0,0,0) by (0,0,5) scales by 15/10 = 1.5 along the
    /// current axis, and the rotation is then identity.
    /// </summary>
    public void ExtendEndpoint(BeamNode node, Vector3 offset)
    {
        if (GetPoints().Count > 2)
        {
            return;
        }

        if (offset.Equals(Vector3.Zero2))
        {
            return;
        }

        SetDirty(val: true);
        Vector3 origin = Vector3.Zero2;
        Vector3 target = Vector3.Zero2;
        if (node.GetId() == GetPoints().First().GetId())
        {
            origin = GetPoints().Last().GetPosition();
            target = GetPoints().First().GetPosition();
        }
        else
        {
            origin = GetPoints().First().GetPosition();
            target = GetPoints().Last().GetPosition();
        }

        Vector3 current = target - origin;
        Vector3 extended = target + offset - origin;
        // Scaling comes first because it is taken along the current direction. After the rotation
        // the mesh would no longer lie on that axis.
        Matrix4 scale = MatrixFactory.PivotTransform(extended.Length() / current.Length(), current, origin);
        GetShape().ApplyMatrix(scale);
        Matrix4 rotation = MatrixFactory.AlignVectorsRotation(current, extended, origin);
        GetShape().ApplyMatrix(rotation);
    }

    /// <summary>
    /// The result is true only when there are exactly two points and node is the first, so the
    /// second endpoint yields false.
    /// </summary>
    public bool IsTwoPointLine(BeamNode node)
    {
        if (GetPoints() == null)
        {
            return false;
        }

        if (GetPoints().Count != 2)
        {
            return false;
        }

        return node.GetId().Equals(GetPoints()[0].GetId());
    }

    /// <summary>
    /// Cylinder and prism sizes are stored halved, so they are doubled back here. A curve reports
    /// the node's own width, and any other shape returns the first node's width whatever node is
    /// passed.
    /// </summary>
    public float GetEndpointWidth(BeamNode node)
    {
        BeamNode first = GetPoints().First();
        if (GetShape() is CylinderMesh)
        {
            CylinderMesh cylinder = (CylinderMesh)GetShape();
            if (first.GetId().Equals(node.GetId()))
            {
                return cylinder.FirstSegmentLength() * 2f;
            }

            return cylinder.SecondSegmentLength() * 2f;
        }

        if (GetShape() is CurveShape3)
        {
            return node.GetWidth();
        }

        if (GetShape() is CylinderCrossSupport)
        {
            CylinderCrossSupport prism = (CylinderCrossSupport)GetShape();
            if (first.GetId().Equals(node.GetId()))
            {
                return prism.GetSideLengthX() * 2f;
            }

            return prism.GetSideLengthY() * 2f;
        }

        return first.GetWidth();
    }

    /// <summary>
    /// Contact endpoints keep their mesh width unless the shape is a curve or lineSlover3dOptions
    /// is true. The value is halved before it reaches the mesh, so 0.8 becomes 0.4. Only directMode
    /// also stores val on the node.
    /// </summary>
    public void SetEndpointWidth(BeamNode node, float val, bool directMode, bool lineSlover3dOptions)
    {
        if ((node.GetKind() == SegmentKind.Contact || node.GetKind() == SegmentKind.ModelContact) && GetShape() is not CurveShape3 && !lineSlover3dOptions)
        {
            return;
        }

        float num = val / 2f;
        if (GetPoints().Count > 2)
        {
            return;
        }

        BeamNode first = GetPoints().First();
        if (GetShape() is CylinderMesh)
        {
            CylinderMesh cylinder = (CylinderMesh)GetShape();
            if (first.GetId().Equals(node.GetId()))
            {
                cylinder.SetStartLength(num);
            }
            else
            {
                cylinder.SetEndLength(num);
            }
        }
        else if (GetShape() is CurveShape3)
        {
            CurveShape3 curve = (CurveShape3)GetShape();
            if (first.GetId().Equals(node.GetId()))
            {
                curve.SetStartRadius(num);
            }
            else
            {
                curve.SetEndRadius(num);
            }
        }
        else if (GetShape() is CylinderCrossSupport)
        {
            CylinderCrossSupport prism = (CylinderCrossSupport)GetShape();
            if (first.GetId().Equals(node.GetId()))
            {
                prism.ScaleX(num);
            }
            else
            {
                prism.ScaleY(num);
            }
        }

        if (directMode)
        {
            node.SetWidth(val);
        }
    }

    /// <summary>
    /// This matches SetEndpointWidth but picks the end by a flag and has no contact or point-count
    /// check. It also never updates the node, and only the cylinder branch logs.
    /// </summary>
    public void ApplyWidth(bool isFirst, float val)
    {
        float num = val / 2f;
        if (GetShape() is CylinderMesh)
        {
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582396863) + val);
            CylinderMesh cylinder = (CylinderMesh)GetShape();
            if (isFirst)
            {
                cylinder.SetStartLength(num);
            }
            else
            {
                cylinder.SetEndLength(num);
            }
        }
        else if (GetShape() is CurveShape3)
        {
            CurveShape3 curve = (CurveShape3)GetShape();
            if (isFirst)
            {
                curve.SetStartRadius(num);
            }
            else
            {
                curve.SetEndRadius(num);
            }
        }
        else if (GetShape() is CylinderCrossSupport)
        {
            CylinderCrossSupport prism = (CylinderCrossSupport)GetShape();
            if (isFirst)
            {
                prism.ScaleX(num);
            }
            else
            {
                prism.ScaleY(num);
            }
        }
    }

    /// <summary>
    /// Shapes other than a curve ignore the angle.
    /// </summary>
    public void UpdateArc(float angle)
    {
        if (GetShape() is CurveShape3)
        {
            ((CurveShape3)GetShape()).SetArcAngle(angle);
        }
    }

    /// <summary>
    /// The result is null unless there are exactly two points. A node that matches neither point
    /// still gets the first point back.
    /// </summary>
    public BeamNode GetOppositePoint(BeamNode node)
    {
        if (GetPoints().Count != 2)
        {
            return null;
        }

        if (GetPoints()[0].GetId() == node.GetId())
        {
            return GetPoints()[1];
        }

        return GetPoints()[0];
    }

    /// <summary>
    /// On equal heights this returns the last point, as GetHigherEndpoint does, so both can return
    /// the same node.
    /// </summary>
    public BeamNode GetLowerEndpoint()
    {
        if (GetPoints().First().GetPosition().Height < GetPoints().Last().GetPosition().Height)
        {
            return GetPoints().First();
        }

        return GetPoints().Last();
    }

    public BeamNode GetHigherEndpoint()
    {
        if (GetPoints().First().GetPosition().Height > GetPoints().Last().GetPosition().Height)
        {
            return GetPoints().First();
        }

        return GetPoints().Last();
    }

    /// <summary>
    /// Spheres are spaced one first-node width apart from first to last, with diameters
    /// interpolated linearly. With length 10 and widths 1 and 2 and no contacts, centers run 0.5,
    /// 1.5 … 8.5, giving nine spheres, and the first has diameter 1.05. A contact endpoint pushes
    /// its limit in to 1.5 widths. With more than two points markers stay null, and every call
    /// tries again.
    /// </summary>
    public void BuildMarkers()
    {
        if (GetPoints().Count > 2)
        {
            return;
        }

        BeamNode first = GetPoints().First();
        BeamNode last = GetPoints().Last();
        float startWidth = first.GetWidth();
        float num = (first.GetPosition() - last.GetPosition()).Length();
        Vector3 direction = (last.GetPosition() - first.GetPosition()).Normalized();
        SetMarkers(new List<VisitorBase>());
        float num2 = 0.5f * startWidth;
        float num3 = num - 0.5f * last.GetWidth();
        if (first.GetKind() == SegmentKind.Contact || first.GetKind() == SegmentKind.ModelContact)
        {
            num2 = 1.5f * startWidth;
        }

        if (last.GetKind() == SegmentKind.Contact || last.GetKind() == SegmentKind.ModelContact)
        {
            num3 = num - 1.5f * last.GetWidth();
        }

        for (float num4 = num2; num4 < num3; num4 += startWidth)
        {
            Vector3 center = first.GetPosition() + num4 * direction;
            float num5 = startWidth + (last.GetWidth() - startWidth) * (num4 / num);
            VisitorBase item = new Sphere(center, num5 / 2f);
            GetMarkers().Add(item);
        }
    }

    /// <summary>
    /// The method returns true on the first marker whose octree query finds anything. Markers stay
    /// as first built until SetMarkers(null), even after MoveBy or ExtendEndpoint.
    /// </summary>
    public bool IntersectsMarkers(OctreeNode octree, Mesh simMeshedPart)
    {
        VisitorBase marker = default(VisitorBase);
        if (octree == null)
        {
            return false;
        }

        if (GetMarkers() == null)
        {
            BuildMarkers();
        }

        if (GetMarkers() != null)
        {
            foreach (VisitorBase item in GetMarkers())
            {
                marker = item;
                if (octree.QueryShape(marker, simMeshedPart).Count > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The line runs straight between first and last node, so an arc is measured by its chord.
    /// </summary>
    public void DrawMeasure()
    {
        BeamNode first = GetPoints().First();
        BeamNode last = GetPoints().Last();
        Vector3 start = first.GetPosition();
        Vector3 end = last.GetPosition();
        uint side = GetShape().GetBaseIndexValue();
        WireMesh.DrawLineIndexed(start, end, side);
    }

    /// <summary>
    /// A highlighted mesh switches the line to the selection color; the line is drawn 2 wide.
    /// </summary>
    public void DrawOutline()
    {
        SKColor next = AppSettings.GetSettings().NodeLineColor;
        if (GetShape().IsHighlighted())
        {
            next = AppSettings.GetSettings().SelectionColor;
        }

        BeamNode first = GetPoints().First();
        BeamNode last = GetPoints().Last();
        Vector4 color = BitmapHelpers.ToNormalizedColor(next);
        WireMesh.DrawLine(first.GetPosition(), last.GetPosition(), color, 2f);
    }
}
