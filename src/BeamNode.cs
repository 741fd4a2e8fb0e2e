/*
 * Models one node that connections attach to, holding its identity, position, size, kind and the
 * mesh built for that kind. The constructor chooses the mesh from the segment kind and the anchor
 * kind. Move, Scale, SetNodeSize and Resize change the mesh together with the stored position or
 * size, and push the change to attached Connection objects through ExtendEndpoint or
 * SetEndpointWidth. LoadModel and ReadModel persist eight values in a fixed order and leave out
 * the mesh and connections. Draw and DrawPickPoint render a marker at the stored position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[CriticalFeature(FCore.io.FTypes.FNode)]
public sealed partial class BeamNode : IModelProvider
{
    private Guid id;
    /// <summary>
    /// The constructor gives every node a fresh group id, while Clone copies it, so a clone shares
    /// its source's group but gets its own id.
    /// </summary>
    private Guid groupId;
    private SegmentKind kind;
    private Vector3 position;
    private float size;
    private bool enabled;
    private int index;
    /// <summary>
    /// This constructor leaves it null; SetIndices or ReadModel fills it.
    /// </summary>
    private List<int> indices;
    /// <summary>
    /// Starts empty in this constructor; Move and Scale walk it to keep each connection's endpoint
    /// at this node in step.
    /// </summary>
    private List<Connection> connections;
    private Mesh mesh;
    /// <summary>
    /// Move sets this after any nonzero move; otherwise only SetModified changes it.
    /// </summary>
    private bool modified;

    public BeamNode(RenderContext context, SegmentKind segmentKind, Vector3 origin, float nodeSize, float secondSize = 0,
        AnchorKind anchorKind = AnchorKind.SPHERE, float length = 1)
    {
        SetId(Guid.NewGuid());
        SetGroupId(Guid.NewGuid());
        SetPosition(origin);
        SetConnections(new List<Connection>());
        SetEnabled(true);
        // For BOX nodes this value is replaced by length further down.
        SetSize(nodeSize);
        SetKind(segmentKind);

        // Every kind but cube, box and on-top-or-bottom (vertical cylinder, sphere, cylinder and the
        // support roles: tip, joint, base, contact, foot...) shares one branch: a sphere anchor gets a
        // SupportSphereMesh mesh, any other anchor gets a HollowCylinderShape built from both sizes and the length.
        if (segmentKind != SegmentKind.CUBE && segmentKind != SegmentKind.BOX && segmentKind != SegmentKind.ON_TOP_OR_BOTTOM)
        {
            if (anchorKind == AnchorKind.SPHERE) SetMesh(new SupportSphereMesh(nodeSize, origin, AppSettings.GetAppSettings().NodeColor, true, true));
            else SetMesh(new HollowCylinderShape(AppSettings.GetAppSettings().NodeColor, origin, nodeSize, secondSize, length, true, true));
        }
        else if (segmentKind == SegmentKind.CUBE)
        {
            SetMesh(new SupportSphereMesh(nodeSize, origin, AppSettings.GetAppSettings().NodeColor, true, true));
        }
        else if (segmentKind == SegmentKind.BOX)
        {
            // A box node stores length as its size, replacing nodeSize; nodeSize and secondSize go
            // to the mesh instead.
            SetSize(length);
            var height = origin.Z - context.GetBaseHeight();
            // The box spans from context.GetBaseHeight() up to twice the origin's height above it; for
            // example origin height 12 over GetBaseHeight 2 gives a height of 10 and a top at 22.
            float zOffset = height * 2;
            // The cylinder stands vertically at the origin's X and Y, with secondSize passed
            // beside the bottom point and nodeSize beside the top point.
            SetMesh(new CylinderMesh(AppSettings.GetAppSettings().NodeColor,
                new Vector3(origin.X, origin.Y, context.GetBaseHeight()),
                secondSize, new Vector3(origin.X, origin.Y, context.GetBaseHeight() + zOffset),
                nodeSize, false, true, 0, false));
        }
        else if (segmentKind == SegmentKind.ON_TOP_OR_BOTTOM)
        {
            SetMesh(new SupportSphereMesh(nodeSize, origin, AppSettings.GetAppSettings().NodeColor, true, true));
        }

        // The first branch covers every kind except the three handled after it, and each of those
        // sets a mesh too, so GetMesh() is never null here.
        GetMesh().GumballStyle.ApplyTool(segmentKind);
    }

    public Guid GetId()
    {
        return id;
    }

    public void SetId(Guid value)
    {
        id = value;
    }

    public Guid GetGroupId()
    {
        return groupId;
    }

    public void SetGroupId(Guid value)
    {
        groupId = value;
    }

    public SegmentKind GetKind()
    {
        return kind;
    }

    public void SetKind(SegmentKind value)
    {
        kind = value;
    }

    public Vector3 GetPosition()
    {
        return position;
    }

    public void SetPosition(Vector3 value)
    {
        position = value;
    }

    public float GetSize()
    {
        return size;
    }

    public void SetSize(float value)
    {
        size = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public List<int> GetIndices()
    {
        return indices;
    }

    public void SetIndices(List<int> value)
    {
        indices = value;
    }

    /// <summary>
    /// Must equal the number of values LoadModel writes after the depth marker: id, group id, kind,
    /// position, size, enabled, index and indices, eight in all, in the order ReadModel reads them
    /// back.
    /// </summary>
    public short PropertyCount => 8;

    public void LoadModel(IValueSetter writer)
    {
        SerializationHelper.WriteDepthMarker(writer, PropertyCount);
        writer.Assign(GetId());
        writer.Assign(GetGroupId());
        // Kind is stored as its int value and cast back on read, so renumbering SegmentKind
        // changes what stored data reads as.
        writer.Assign((int)GetKind());
        writer.Assign(GetPosition());
        writer.Assign(GetSize());
        writer.Assign(IsEnabled());
        writer.Assign(GetIndex());
        writer.Assign(GetIndices());
    }

    public void ReadModel(IValueReader reader)
    {
        // Only the stored fields change here; the mesh is not rebuilt, so GetMesh() keeps whatever
        // mesh the node already had.
        SerializationHelper.ReadDepthMarker(reader);
        SetId(reader.ReadGuidValue());
        SetGroupId(reader.ReadGuidValue());
        SetKind((SegmentKind)reader.ReadInt());
        SetPosition(reader.ReadProfileValue());
        SetSize(reader.ReadSingle());
        SetEnabled(reader.ReadBoolean());
        SetIndex(reader.ReadInt());
        SetIndices(reader.ReadInt32List());
    }

    public List<Connection> GetConnections()
    {
        return connections;
    }

    public void SetConnections(List<Connection> value)
    {
        connections = value;
    }

    public Mesh GetMesh()
    {
        return mesh;
    }

    public void SetMesh(Mesh value)
    {
        mesh = value;
    }

    public bool IsModified()
    {
        return modified;
    }

    public void SetModified(bool value)
    {
        modified = value;
    }

    /// <summary>
    /// Gives the copy a new id but the same group id, a new list holding the same connection
    /// entries, and the very mesh object GetMesh() returns. Index and indices are left as the
    /// parameterless constructor sets them.
    /// </summary>
    public BeamNode Clone()
    {
        var copy = new BeamNode();
        copy.SetId(Guid.NewGuid());
        copy.SetGroupId(GetGroupId());
        copy.SetPosition(GetPosition());
        copy.SetEnabled(IsEnabled());
        copy.SetConnections(GetConnections().ToList());
        copy.SetMesh(GetMesh());
        copy.SetSize(GetSize());
        copy.SetKind(GetKind());
        return copy;
    }

    public void Move(Vector3 offset, Guid sourceId, bool onlyUnselected)
    {
        // A zero-length offset returns before anything changes, so the modified flag stays as it
        // was.
        if (offset.Length() == 0) return;
        GetMesh().Translate(offset.X, offset.Y, offset.Z);
        // With onlyUnselected, connections whose GetShape() mesh is selected are skipped; otherwise
        // only the connection identified by sourceId is skipped.
        if (onlyUnselected)
        {
            foreach (var connection in GetConnections().Where(c => !c.GetShape().IsHighlighted()))
            {
                connection.ExtendEndpoint(this, offset);
            }
        }
        else
        {
            foreach (var connection in GetConnections().Where(c => c.GetId() != sourceId))
            {
                connection.ExtendEndpoint(this, offset);
            }
        }

        // The position is updated only after the mesh and connections have moved, so
        // ExtendEndpoint runs while GetPosition() still returns the old location.
        SetPosition(GetPosition() + offset);
        SetModified(true);
    }

    /// <summary>
    /// scaleMesh only decides whether a sphere mesh is rescaled about the node position;
    /// updateConnections is passed on to each connection's SetEndpointWidth.
    /// </summary>
    public void Scale(float factor, bool scaleMesh, bool updateConnections)
    {
        // Only a SupportSphereMesh mesh changes the stored size; other meshes keep their size but still update
        // their connections.
        if (factor == 1) return;
        if (GetMesh() is SupportSphereMesh sphere)
        {
            if (scaleMesh) sphere.ScaleAbout(factor, factor, factor, GetPosition());
            // Example: size 2 and factor 1.5 give size 3, which is then sent to the connections.
            SetSize(GetSize() * factor);
        }

        // Box nodes skip the connection update whatever their mesh type.
        if (GetKind() != SegmentKind.BOX)
        {
            foreach (Connection connection in GetConnections())
            {
                connection.SetEndpointWidth(this, GetSize(), false, updateConnections);
            }
        }
    }

    /// <summary>
    /// Turns an absolute size into a ratio for Scale: current size 2 and newSize 3 give factor 1.5.
    /// The division is float, so a current size of zero yields an infinite or NaN factor instead of
    /// throwing.
    /// </summary>
    public void SetNodeSize(float newSize, bool updateConnections)
    {
        Scale(newSize / GetSize(), true, updateConnections);
    }

    /// <summary>
    /// Acts only on box nodes whose mesh is a CylinderMesh. Width and depth become half-lengths, so
    /// width 4 gives SetStartLength(2), and height 15 on an axis length of 10 scales Z by 1.5.
    /// </summary>
    public void Resize(float width, float depth, float height)
    {
        if (GetKind() != SegmentKind.BOX) return;
        if (GetMesh() is CylinderMesh box)
        {
            box.SetStartLength(width / 2f);
            box.SetEndLength(depth / 2f);
            // Height is applied as a scale relative to the current box height, anchored at
            // box.FirstPoint().
            box.ScaleBy(1f, 1f, height / box.AxisLength(), box.FirstPoint());
        }
    }

    /// <summary>
    /// Renders the pick marker with the mesh's base index value at the same offset position Draw
    /// uses.
    /// </summary>
    public void DrawPickPoint()
    {
        var offset = Vector3.Zero2;
        // Top/bottom and cube nodes lift their marker by a tenth of AppSettings.EyeOffsetAbs, the same as
        // in Draw, so picking and drawing line up.
        if (GetKind() == SegmentKind.ON_TOP_OR_BOTTOM || GetKind() == SegmentKind.CUBE) offset += AppSettings.EyeOffsetAbs * 0.1f;
        PointRenderer.RenderStaticIndices(GetPosition() + offset, GetMesh().GetBaseIndexValue());
    }

    public void Draw()
    {
        var offset = Vector3.Zero2;
        if (GetKind() == SegmentKind.ON_TOP_OR_BOTTOM || GetKind() == SegmentKind.CUBE) offset += AppSettings.EyeOffsetAbs * 0.1f;
        // A highlighted mesh draws in the selection color, any other in the node color.
        var color = GetMesh().IsHighlighted() ? AppSettings.GetAppSettings().SelectionColor : AppSettings.GetAppSettings().NodeColor;
        PointRenderer.RenderStatic(GetPosition() + offset, BitmapHelpers.ToNormalizedColor(color), 15f);

        if (GetKind() == SegmentKind.BOX)
        {
            // Box nodes also draw a ground mark just above z = 0 and four lines from the node down
            // to diagonal points at z = 0; scale stays 1 when the mesh is not a CylinderMesh.
            // Example: a first segment length of 2 gives radius 1.414, so the lines end at X and Y
            // offsets of plus or minus 1.414.
            float scale = 1.0f;
            if (GetMesh() is CylinderMesh box) scale = box.FirstSegmentLength();
            float radius = scale * 0.707f;
            WireMesh.DrawPoint(new Vector3(GetPosition().X, GetPosition().Y, 0.01f), Vector3.UnitZ, scale, BitmapHelpers.ToNormalizedColor(AppSettings.GetAppSettings().NodeColor), 2);
            WireMesh.DrawLine(GetPosition(), new Vector3(GetPosition().X + radius, GetPosition().Y + radius, 0), BitmapHelpers.ToNormalizedColor(AppSettings.GetAppSettings().NodeColor), 2);
            WireMesh.DrawLine(GetPosition(), new Vector3(GetPosition().X - radius, GetPosition().Y + radius, 0), BitmapHelpers.ToNormalizedColor(AppSettings.GetAppSettings().NodeColor), 2);
            WireMesh.DrawLine(GetPosition(), new Vector3(GetPosition().X - radius, GetPosition().Y - radius, 0), BitmapHelpers.ToNormalizedColor(AppSettings.GetAppSettings().NodeColor), 2);
            WireMesh.DrawLine(GetPosition(), new Vector3(GetPosition().X + radius, GetPosition().Y - radius, 0), BitmapHelpers.ToNormalizedColor(AppSettings.GetAppSettings().NodeColor), 2);
        }
    }
}
